/*
 * Drives the main menu. Button actions start the game level, open one of three panels with fade
 * animations, or open an external page. Clicks on other colliders close the open panel, change
 * quality, or pass through to Extras. currentOpenPlane tracks the single open panel. Quality is
 * kept in PlayerPrefs under "quality" and reapplied on Awake.
 */
using UnityEngine;
using System.Collections;

public class MenuController : MonoBehaviour {
	public GameObject fadePlane;
	public GameObject howToPlane;
	public GameObject settingsPlane;
	public GameObject extrasPlane;
	public Extras extras;
	public string gameLevelName;
	
	/// <summary>
	/// The panel currently shown, or null; set at the start of OpenPlane and cleared at the end of
	/// ClosePlane.
	/// </summary>
	GameObject currentOpenPlane;
	MenuGUIController menuGUI;
	
	void Awake () {
		//Get quality level from PlayerPrefs, if null, set 'orta'
		SetQuality(PlayerPrefs.GetString("quality","orta"));
		// Forces fullscreen at the display's current resolution.
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
	}
	
	void Start () {
		// Looked up in Start; SetQuality, which runs in Awake, does not use it.
		menuGUI = FindObjectOfType(typeof(MenuGUIController)) as MenuGUIController;
	}
	
	/// <summary>
	/// The action strings come from Button.action; a string not listed does nothing.
	/// </summary>
	public void DoButtonAction(string action) {
		switch (action) {
			case "oyunabasla": 
				StartGame();
				break;
			case "nasiloynanir":
				StartCoroutine(OpenPlane(howToPlane));
				break;
			case "ayarlar":
				StartCoroutine(OpenPlane(settingsPlane));
				break;
			case "ekstralar":
				StartCoroutine(OpenPlane(extrasPlane));
				break;
			case "yapim":
				Application.OpenURL("http://www.studio.example");
				break;
		}
	}
	
	void StartGame() {
		Application.LoadLevel(gameLevelName);
	}
	
	//Low quality is the 3rd, medium is 4th, high is 5th
	void SetQuality (string qualitySetting) {
		// Screen size is captured now and reapplied 0.2 s later by DelayedSetResolution, after the
		// quality level has changed; an unknown key only logs and leaves PlayerPrefs unchanged.
		int resX = Screen.width;
		int resY = Screen.height;
		if(qualitySetting=="dusuk") {
			QualitySettings.currentLevel = QualityLevel.Good;
			PlayerPrefs.SetString("quality",qualitySetting);
			StartCoroutine(DelayedSetResolution(resX, resY));
		}
		else if(qualitySetting=="orta") {
			QualitySettings.currentLevel = QualityLevel.Beautiful;
			PlayerPrefs.SetString("quality",qualitySetting);
			StartCoroutine(DelayedSetResolution(resX, resY));
		}
		else if(qualitySetting=="yuksek") {
			QualitySettings.currentLevel = QualityLevel.Fantastic;
			PlayerPrefs.SetString("quality",qualitySetting);
			StartCoroutine(DelayedSetResolution(resX, resY));
		}
		else {
			Debug.LogError("Wrong qualitySetting: "+qualitySetting);
		}
	}
	
	IEnumerator DelayedSetResolution (int width, int height) {
		yield return new WaitForSeconds(0.2f);
		Screen.SetResolution(width, height, true);
	}
	
	/// <summary>
	/// Collider names are matched directly: FadePlane closes the open panel, the three quality
	/// names set quality, and anything else goes to Extras only while the extras panel is open.
	/// </summary>
	public void DoColliderAction(Collider col) {
		string colName = col.name;
		switch (colName) {
			case "FadePlane":
				StartCoroutine(CloseCurrentPlane());
				break;
			case "dusuk":
			case "orta":
			case "yuksek":
				SetQuality(colName);
				break;
			default:
				if (currentOpenPlane==extrasPlane)
					StartCoroutine(extras.PlaneClicked(col));
				break;
		}
	}
	
	public void DoHitNothing() {
		StartCoroutine(CloseCurrentPlane());
	}
	
	/// <summary>
	/// If the extras panel still has an enlarged plane, only that plane is shrunk, with input
	/// disabled, and the panel stays open until a later click.
	/// </summary>
	IEnumerator CloseCurrentPlane() {
		if (currentOpenPlane!=null) {
			if (currentOpenPlane==extrasPlane && !extras.ReadyToClose()) {
				menuGUI.SetInputEnabled(false);
				yield return StartCoroutine(extras.PlaneClicked(extras.openPlaneT.collider));
				menuGUI.SetInputEnabled(true);
			}
			else {
				// Not awaited; ClosePlane disables and restores input itself.
				StartCoroutine(ClosePlane(currentOpenPlane));
			}
		}
		yield return null;
	}
	
	IEnumerator OpenPlane (GameObject plane) {
		if (currentOpenPlane!=null) {
			Debug.LogError("There already is an open plane - "+currentOpenPlane.name);
		}
		// Recorded before the animation runs; the menu buttons stay disabled until ClosePlane
		// re-enables them.
		currentOpenPlane = plane;
		// The fade plane and the panel animate together, but only the panel's animation is awaited
		// before input returns.
		StartCoroutine(PlayAnimation(fadePlane, 2));
		menuGUI.SetInputEnabled(false);
		menuGUI.SetButtonsEnabled(false);
		yield return StartCoroutine(PlayAnimation(plane, 2));
		menuGUI.SetInputEnabled(true);
	}
	
	IEnumerator ClosePlane (GameObject plane) {
		menuGUI.SetInputEnabled(false);
		StartCoroutine(PlayAnimation(fadePlane, -2));
		yield return StartCoroutine(PlayAnimation(plane, -2));
		menuGUI.SetInputEnabled(true);
		menuGUI.SetButtonsEnabled(true);
		if (currentOpenPlane!=plane) {
			Debug.LogError("The open plane - "+currentOpenPlane.name+" is not the same as this plane - "+plane.ToString());
		}
		currentOpenPlane = null;
	}
	
	/// <summary>
	/// direction sets speed and sign: 2 plays forward from the start and -2 backward from the end,
	/// each in half the clip length, e.g. a 1 s clip takes 0.5 s; backward play then deactivates
	/// the object.
	/// </summary>
	IEnumerator PlayAnimation (GameObject go, int direction) {
		go.SetActiveRecursively(true);
		Animation fadeAnimation = go.animation;
		// Uses the state of the Animation's default clip.
		AnimationState animState = fadeAnimation[fadeAnimation.clip.name];
		animState.speed = direction;
		animState.normalizedTime = direction>0 ? 0 : 1;
		fadeAnimation.Play();
		yield return new WaitForSeconds(animState.length/Mathf.Abs(direction));
		if (direction<0)
			go.SetActiveRecursively(false);
	}
}
