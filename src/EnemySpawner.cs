/*
 * Runs one spawner object that rises out of the ground, then creates a decoy enemy every
 * waitBetweenSpawns seconds. Each decoy is handed a random size and this spawner. SpawnEnemy
 * builds the real enemy with a random texture, a scale and health matching its size, and destroys
 * the spawner after its last enemy. LoadEnemyTextures must run before SpawnEnemy, since only it
 * fills the texture array.
 */
using System.Collections;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
	static Texture2D[] enemyTextures;
	static string enemyTexturesResourcesDirectoryPath = "Enemy Textures";
	/// <summary>
	/// EnemyManager adds this offset when placing a spawner and RiseUpRoutine subtracts it, so the
	/// spawner rises 0.3 units back to the terrain point.
	/// </summary>
	public static Vector3 initialPositionOffset = new Vector3(0, -0.3f, 0);
	
	public GameObject enemyPrefab, decoyEnemyPrefab;

	public int enemiesToSpawn;
	public float waitBetweenSpawns;
	float nextSpawnTime;
	
	static float riseTime = 2;
	public GameObject spawnParticlesPrefab;
	Transform t;

	void Start()
	{
		t = transform;

		StartCoroutine(RiseUpRoutine());
	}

	IEnumerator RiseUpRoutine()
	{
		// An infinite time blocks spawning until the rise has finished.
		nextSpawnTime = float.PositiveInfinity;

		Vector3 startPos = t.position;
		Vector3 endPos = startPos - initialPositionOffset;
		
		GameObject spawnParticlesGO = Instantiate(spawnParticlesPrefab, endPos, Quaternion.identity) as GameObject;
		
		float startTime = Time.time;
		float percentage = 0;

		while (percentage < 1)
		{
			percentage = (Time.time - startTime) / riseTime;

			// Vector3.Lerp clamps its factor to [0, 1], so overshooting on the last frame still
			// ends exactly at endPos.
			t.position = Vector3.Lerp(startPos, endPos, percentage);

			yield return null;
		}

		spawnParticlesGO.particleEmitter.emit = false;

		nextSpawnTime = Time.time + waitBetweenSpawns;
	}

	void Update ()
	{
		// time to spawn decoy
		if (Time.time > nextSpawnTime && enemiesToSpawn > 0)
		{
			SpawnDecoyEnemy();
			nextSpawnTime = Time.time + waitBetweenSpawns;
		}
	}

	void SpawnDecoyEnemy()
	{
		GameObject decoyEnemyGO = Instantiate(decoyEnemyPrefab, t.position, Quaternion.identity) as GameObject;
		decoyEnemyGO.GetComponent<DecoyEnemy>().Init(EnemyManager.singleton.RandomEnemySize, this);
	}

	public void SpawnEnemy(float size)
	{
		GameObject enemyGO = Instantiate(enemyPrefab, t.position, Quaternion.identity) as GameObject;

		enemyGO.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = enemyTextures[Random.Range(0, enemyTextures.Length)];

		enemyGO.transform.localScale = new Vector3(size, size, size);
		
		// Health scales with size; for example, a size of 1.5 gives 4 * 1.5 = 6.
		enemyGO.GetComponent<Enemy>().Health = Enemy.baseHealth * size;

		EnemyManager.singleton.EnemySpawned(enemyGO.GetComponent<Enemy>());

		enemiesToSpawn--;

		// After the last enemy, the manager's spawner count is lowered and the spawner destroys
		// itself.
		if (enemiesToSpawn == 0)
		{
			Die();
		}
	}

	void Die()
	{
		EnemyManager.singleton.SpawnerDestroyed();
		Destroy(gameObject);
	}

	public static void LoadEnemyTextures()
	{
		Object[] enemyTexturesObjects = Resources.LoadAll(enemyTexturesResourcesDirectoryPath, typeof(Texture2D));
		enemyTextures = new Texture2D[enemyTexturesObjects.Length];
		
		for (int i = 0; i < enemyTexturesObjects.Length; ++i)
		{
			enemyTextures[i] = enemyTexturesObjects[i] as Texture2D;
		}
		
		enemyTexturesObjects = null; // allow gc
	}
}
