/*
 * Previews the clips on an Animation component. Right and left arrows step to the next or previous
 * clip, and L, C and P toggle looping, toggle crossfade and replay the clip. Every key sets
 * animChanged, and Update then applies the wrap mode and playback once. Because the flag starts
 * true, the first frame plays a clip without any key press.
 */
using UnityEngine;

// View animation with the left or right arrow

public class AnimationViewer : MonoBehaviour {
	
	public Animation anim;
	
	public string[] animClipNames;
	public int currentClipIdx;
	
	public float crossfadeDuration;
	public bool crossfade = true;
	public bool loop = true;
	bool animChanged = true;
	
	void Start ()
	{
		// The name table follows the order in which the Animation enumerates its states, and
		// currentClipIdx always indexes this array.
		animClipNames = new string[anim.GetClipCount()];
		int i = 0;
		foreach(AnimationState a in anim)
			animClipNames[i++] = a.clip.name;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			// The index is clamped, not wrapped. With 4 clips, pressing right at index 3 gives
			// Min(3, 4) = 3, so the same clip plays again.
			anim.clip = anim.GetClip(animClipNames[currentClipIdx = Mathf.Min(anim.GetClipCount() - 1, currentClipIdx + 1)]);
			animChanged = true;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			anim.clip = anim.GetClip(animClipNames[currentClipIdx = Mathf.Max(0, currentClipIdx - 1)]);
			animChanged = true;
		}
		if (Input.GetKeyDown(KeyCode.L))
		{
			loop = !loop;
			animChanged = true;
		}
		if (Input.GetKeyDown(KeyCode.C))
		{
			crossfade = !crossfade;
			animChanged = true;
		}
		if (Input.GetKeyDown(KeyCode.P))
		{
			animChanged = true;
		}
		
		if (animChanged)
		{
			if (loop)
				anim[animClipNames[currentClipIdx]].wrapMode = WrapMode.Loop;
			else
				anim[animClipNames[currentClipIdx]].wrapMode = WrapMode.Once;
			
			if (crossfade)
				anim.CrossFade(anim.clip.name, crossfadeDuration);
			else
				anim.Play(anim.clip.name);
		}
		// The flag is cleared every frame, so a change is applied only on the frame it was made.
		animChanged = false;
	}
	
	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, 60, 25), "Clip: " + (currentClipIdx + 1) + "/" + anim.GetClipCount());
		if (anim[animClipNames[currentClipIdx]].wrapMode == WrapMode.Loop)
			GUI.Label(new Rect(100, 0, 140, 25), animClipNames[currentClipIdx] + ": looping");
		else
			GUI.Label(new Rect(100, 0, 140, 25), animClipNames[currentClipIdx] + ": once");
			
		if (crossfade)
			GUI.Label(new Rect(Screen.width - 100, 0, 100, 25), "crossfade");
		else
			GUI.Label(new Rect(Screen.width - 100, 0, 100, 25), "no crossfade");
	}
}
