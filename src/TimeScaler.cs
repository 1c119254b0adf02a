/*
 * Gives time-scale controls that only work in the editor. [ and ] step the scale by timeScaleUnit
 * within the minimum and maximum, \ restores the scale read in Awake, = jumps to the maximum, and
 * OnGUI shows the current value. ChangeTimeScale, which Pause and Resume also use, scales
 * fixedDeltaTime together with timeScale.
 */
using UnityEngine;

public class TimeScaler : MonoBehaviour {
	
	float startingTimeScale;
	public float timeScaleUnit;
	public float minTimeScale;
	public float maxTimeScale;

	static float defaultFixedDeltaTime = 0.02f;

	void Awake ()
	{
		startingTimeScale = Time.timeScale;
	}

	void Update ()
	{
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor) {
				
			if (Input.GetKeyDown(KeyCode.LeftBracket)) {
				ChangeTimeScale(Mathf.Clamp(Time.timeScale - timeScaleUnit, minTimeScale, maxTimeScale));
			}
			if (Input.GetKeyDown(KeyCode.RightBracket)) {
				ChangeTimeScale(Mathf.Clamp(Time.timeScale + timeScaleUnit, minTimeScale, maxTimeScale));
			}
			if (Input.GetKeyDown(KeyCode.Backslash)) {
				ChangeTimeScale(startingTimeScale);
			}
			if (Input.GetKeyDown(KeyCode.Equals)) {
				ChangeTimeScale(maxTimeScale);
			}
		}
	}
	
	public static void ChangeTimeScale(float newTimeScale) {
		// Near-zero values count as zero and set both values to exactly 0.
		if (Mathf.Approximately(newTimeScale, 0f)) {
			Time.timeScale = 0;
			Time.fixedDeltaTime = 0;
		} else {
			Time.timeScale = newTimeScale;
			// Keeps physics steps proportional to game time. At scale 0.5 this gives 0.02 / 2 =
			// 0.01.
			Time.fixedDeltaTime = defaultFixedDeltaTime / (1f / Time.timeScale);
		}
	}
	
	void OnGUI ()
	{
		if (Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.WindowsEditor) {
			GUI.Label(new Rect(Screen.width - 50, Screen.height - 20, 50, 20), Time.timeScale.ToString());
		}
	}
	public static void Pause()
	{
		
		ChangeTimeScale(0);
	}

	public static void Resume()
	{
		
		ChangeTimeScale(1);
	}
	
}
