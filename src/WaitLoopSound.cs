/*
 * Replays the source's clip, leaving waitTime seconds between the end of one play and the start of
 * the next. Removes itself without an AudioSource, and stops looping once the source is destroyed.
 */
using UnityEngine;
using System.Collections;

public class WaitLoopSound : MonoBehaviour {

	public AudioSource source;
	public float waitTime;

	void Awake ()
	{
		if (source == null) {
			Debug.Log("No AudioSource referenced, destroying self");
			Destroy(this);
			return;
		}
		
		StartCoroutine(LoopAndWait());
	}
	
	IEnumerator LoopAndWait()
	{
		// Clip length is read once, so changing the clip later keeps the old spacing.
		float clipLength = source != null ? source.clip.length : 0f;
		while (source != null)
		{
			source.Play();
			yield return new WaitForSeconds(clipLength + waitTime);
		}
	}

}
