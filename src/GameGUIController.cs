/*
 * Runs the pause and death menus. Enable_Pause or Enable_PlayerDeath shows the matching buttons
 * and the fade plane and turns on input, and Disable hides them again. While input is on, Update
 * raycasts from the mouse: a Button under it is highlighted, and a click runs its action through
 * GameplayController. After death, OnGUI offers a button that starts SendScore, which reports the
 * score with a web request and records success or the error text. OnGUI also draws the texture
 * cursor and a fullscreen toggle.
 */
using UnityEngine;
using System.Collections;

public class GameGUIController : MonoBehaviour {

	public GUISkin skin;
	public Vector2 cursorSize = new Vector2(32, 32);
	public Vector2 cursorOffset = new Vector2(0, -5);
	public Texture2D cursorTexture;
	
	public Camera cam;
	public bool inputEnabled;

	ScoreCarrier sc;
	public bool buttonsEnabled = true;
	public Button mainMenuButton;
	public Button continueButton;
	public Button restartButton;
	public GUIStyle fullScreenButton;
	public GameObject fadePlane;
	public string portalAddress = "http://www.scoreportal.example/serverside/oyunOynaPanel.php?gameid=45&Score=";

	bool isDead;
	bool hasSentScore = false;
	bool sendingScore;
	bool _gotError;
	string _errorString;
	void Start () {
		
		SetButtonsToDefault();
		DisableButtons();
		
		Screen.showCursor = false;

		GameObject carrier = GameObject.Find("ScoreCarrier");
		// An existing ScoreCarrier is reused if one is found, and otherwise one is created.
		// DontDestroyOnLoad keeps it across level loads, so the score stored at death survives a
		// scene change.
		sc = carrier ? carrier.GetComponent<ScoreCarrier>() : new GameObject("ScoreCarrier").AddComponent<ScoreCarrier>();
		DontDestroyOnLoad(sc.gameObject);
	}
	
	void Update () {
		
		if (!inputEnabled)
			return;
		
		Ray r = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(r, out hit))
		{
			if (buttonsEnabled) CheckButtons(hit.collider);
			// Any hit on a collider without a Button clears the highlight, so moving the mouse off
			// a button resets it.
			if (!hit.collider.GetComponent<Button>()) SetButtonsToDefault();
		}else if (Input.GetMouseButtonDown(0) && !isDead){
			GameplayController.DoButtonAction("continue");
		}
	}
	
	public void Enable_Pause()
	{
		SetButtonsToDefault();
		
		mainMenuButton.gameObject.active = true;
		continueButton.gameObject.active = true;
		fadePlane.active = true;
		
		inputEnabled = true;
	}
	
	public void Enable_PlayerDeath()
	{
		SetButtonsToDefault();
		
		mainMenuButton.gameObject.active = true;
		restartButton.gameObject.active = true;
		fadePlane.active = true;
		
		inputEnabled = true;
		
		isDead = true;
		// Copies the score into the persistent carrier at the moment of death.
		sc.score = Score.GetScore();
	}

	public void Disable()
	{
		inputEnabled = false;
		
		fadePlane.active = false;
		
		DisableButtons();
	}

	void DisableButtons()
	{
		mainMenuButton.gameObject.active = false;
		continueButton.gameObject.active = false;
		restartButton.gameObject.active = false;
	}
	
	void SetButtonsToDefault()
	{
		mainMenuButton.SetState(Button.ButtonStates.normal);
		continueButton.SetState(Button.ButtonStates.normal);
		restartButton.SetState(Button.ButtonStates.normal);
	}
	
	void CheckButtons(Collider col)
	{
		Button hoveringButton = col.GetComponent<Button>();
		if (hoveringButton == null)
			return;
		
		// All buttons are reset first, so only the hovered one shows the pressed state.
		SetButtonsToDefault();
		
		// go into pressed state of button
		hoveringButton.SetState(Button.ButtonStates.pressed);
		
		if (Input.GetMouseButtonDown(0))
		{
			GameplayController.DoButtonAction(hoveringButton.action);
			// Reset again after the action so no button stays highlighted from this click.
			SetButtonsToDefault();
		}
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
			
		GUILayoutOption[] option = new GUILayoutOption[2];
		option [0] = GUILayout.MinWidth(300);
		option [1] = GUILayout.MinHeight(80);

		if (isDead) {
			// The send button is disabled while a request is running and after a success, so the
			// score is sent only once. After an error both flags are false again, so the button
			// can be pressed to retry.
			GUI.enabled = !hasSentScore && !sendingScore;

			// The area is centered horizontally and starts at mid-height. On a 1200x600 screen it
			// spans x 400–800 and y 300–400.
			GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 6, Screen.height / 2, Screen.width / 3, Screen.height / 6));
			if (GUILayout.Button ("SKORU YOLLA", option)) {
				StartCoroutine (SendScore ());
			}
			GUILayout.EndArea();

			GUI.enabled = true;
		}

		if (hasSentScore) {
			GUIStyle t = new GUIStyle();
			GUIContent c = new GUIContent("Puaniniz sisteme gonderildi." + "  " + Score.GetScore());
			t.fontSize = 20;
			t.normal.textColor = Color.white;

			// The text size is measured so the label sits centered at the top of the screen.
			GUI.Label(new Rect(Screen.width / 2 - t.CalcSize(c).x / 2, 0, t.CalcSize(c).x, t.CalcSize(c).y), c, t);
		}

		if (_gotError) {
			GUIStyle t = new GUIStyle();
			GUIContent c = new GUIContent("Error : " + _errorString + Score.GetScore());
			t.fontSize = 20;
			t.normal.textColor = Color.white;
			
			GUI.Label(new Rect(Screen.width / 2 - t.CalcSize(c).x / 2, 0, t.CalcSize(c).x, t.CalcSize(c).y), c, t);
		}

		// Mouse y is flipped because Input.mousePosition has its origin at the bottom left, while
		// GUI rects start at the top left.
		GUI.Label(new Rect(Input.mousePosition.x + cursorOffset.x, Screen.height - Input.mousePosition.y + cursorOffset.y, cursorSize.x, cursorSize.y), cursorTexture);
		
		// The button is sized from its style's background texture and placed 10 pixels from the
		// top-right corner, so that background must be set.
		if (GUI.Button(new Rect(Screen.width - fullScreenButton.normal.background.width - 10, 10, fullScreenButton.normal.background.width, fullScreenButton.normal.background.height), string.Empty, fullScreenButton))
		{
			Screen.fullScreen = !Screen.fullScreen;
		}
	}

	IEnumerator SendScore() {
		sendingScore = true;
		// The score is appended to portalAddress. Yielding the WWW suspends the coroutine until
		// the request finishes.
		WWW sendScore = new WWW (portalAddress + Score.GetScore());
		yield return sendScore;
		sendingScore = false;
		if (sendScore.error == null) {
			hasSentScore = true;
		}else{
			_gotError = true;
			_errorString = sendScore.error;
		}
		Debug.Log (sendScore.text);
	}
}
