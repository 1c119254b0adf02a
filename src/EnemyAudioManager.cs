/*
 * Plays the enemy attack music at a volume and position that follow the enemies currently
 * attacking. Enemies add and remove themselves through the static methods, which use the instance
 * stored in Awake, so this must be awake before any enemy attacks or dies. Update fades the music
 * out when the list is empty and otherwise toward a level set by the list's size.
 */
using UnityEngine;

public class EnemyAudioManager : MonoBehaviour {
	
	static EnemyAudioManager singleton;

	System.Collections.Generic.List<Enemy> enemiesRequestingAttack;

	public AudioClip attackClip, deathClip;
	
	private AudioSource audioSrc;
	private float volumePerEnemy = 0.1f;
	private float maxVolume = 0.7f;

	private Transform t;
	
	void Awake ()
	{
		if (singleton != null)
		{
			Debug.Log("Another EnemyAudioManager is present in Scene. There can only be one!");
		}
		
		singleton = this;

		audioSrc = audio;

		t = transform;

		enemiesRequestingAttack = new System.Collections.Generic.List<Enemy>(10);
	}

	void Update ()
	{ 
		// Fade out music if no enemy requests attack
		if (enemiesRequestingAttack.Count == 0)
		{
			// Lowers the volume by one per second until some enemy attacks again.
			audioSrc.volume -= Time.deltaTime;
		}
		// else fade to music level depending on how many are requesting an attack
		else
		{
			// The target is 0.1 per attacking enemy capped at 0.7; for example, 3 enemies give 0.3
			// and 10 give 0.7. Each frame moves a tenth of the way there.
			audioSrc.volume = Mathf.Lerp(audioSrc.volume, Mathf.Min(volumePerEnemy * enemiesRequestingAttack.Count, maxVolume), 0.1f);

			Vector3 averagePosition = Vector3.zero;
			foreach(var e in enemiesRequestingAttack) {
				averagePosition += e.transform.position;
			}
			averagePosition /= enemiesRequestingAttack.Count;
			// Moves the source to the centre of the attacking enemies so the sound comes from the
			// group.
			t.position = averagePosition;
		}
	}

	public static void AddEnemy(Enemy e)
	{
		if (singleton.enemiesRequestingAttack.Contains(e))
			return;

		singleton.enemiesRequestingAttack.Add(e);
	}

	public static void RemoveEnemy(Enemy e)
	{
		if (singleton.enemiesRequestingAttack.Contains(e))
			singleton.enemiesRequestingAttack.Remove(e);
	}

	public static void PlayDeath(Vector3 position)
	{
		AudioSource.PlayClipAtPoint(singleton.deathClip, position);
	}
}
