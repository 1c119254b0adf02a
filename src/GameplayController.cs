/*
 * Holds a level's pause and death state and exposes it through a static singleton set in Awake,
 * which also resets the score and loads enemy textures. Escape toggles pause unless the player has
 * died. The static DoButtonAction routes GUI button strings to resume, return to the menu or
 * reload, and each of these first restores time through TimeScaler.
 */
using UnityEngine;
using System.Collections;

public class GameplayController : MonoBehaviour
{
	public bool paused;
	private bool playerDead;
	
	public static GameplayController singleton;
	
	public GameObject guiControllerObject;
	private GameGUIController guiController;
	
	void Awake()
	{
		singleton = this;
		
		Score.ResetScore();
        EnemySpawner.LoadEnemyTextures();
		
		guiController = guiControllerObject.GetComponent<GameGUIController>();
		
		if(guiController == null)
			Debug.LogError("Gameplay Controller: GUI Controller not set.");
	}
	
	void Update()
	{
		// The playerDead check keeps Escape from resuming the game behind the death screen.
		if(Input.GetKeyDown(KeyCode.Escape) && !playerDead)
		{
			if(paused)
				Resume();
			else
				Pause();
		}
	}
	
	public static void DoButtonAction(string action)
	{
		if(singleton == null)
		{
			Debug.LogWarning("Singleton of GameplayController is null.");
			return;
		}
		
		// Unknown action strings match no case and do nothing.
		switch(action)
		{
			case "continue":
				TimeScaler.Resume();
				singleton.Resume();
				break;
			
			case "quittomenu":		
				TimeScaler.Resume();
				Application.LoadLevel("MainMenu");
				break;
			
			case "restart":
				TimeScaler.Resume();
				Application.LoadLevel(Application.loadedLevel);
				break;
		}
	}
	
	private void Resume()
	{
		TimeScaler.Resume();
		guiController.Disable();
		paused = false;
	}
	
	private void Pause()
	{
		paused = true;
		TimeScaler.Pause();
		guiController.Enable_Pause();
	}
	
	public void PlayerDied()
	{
		StartCoroutine(PlayerDiedRoutine());
	}
	
	IEnumerator PlayerDiedRoutine()
	{
		// playerDead is set at once so pause input stops immediately, while the death screen and
		// time pause wait three seconds.
		playerDead = true;
		yield return new WaitForSeconds(3);
		guiController.Enable_PlayerDeath();
		TimeScaler.Pause();
	}
}
