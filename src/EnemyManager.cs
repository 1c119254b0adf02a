using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
	public int enemiesToSpawnPerSpawner = 5;
	
	public GameObject spawnerPrefab, bossDecoyPrefab;

	// The zones from which spawns can be potentially triggered
	public Collider[] spawnZones;

	// How many enemies are there in the scene at any given time
	public int enemyCount;

	// How many enemies there should be in the scene at any given time
	public LinearValue wantedEnemyCount;

	// How many enemies are there in the scene plus all the enemies that will spawn in the future
	int potentialEnemyCount;

	// Total number of enemies in the scene
	List<Enemy> allEnemies;

	// Total number of dead enemies so far
	int deadEnemyCount;

	// Total number of bosses spawned so far
	int spawnedBossCount;

	// How many bosses per enemy should be spawned
	public float bossPerEnemy;

	// Min and max size of enemies
	public LinearValue minEnemySize;
	public LinearValue maxEnemySize;

	// How many spawners are there in the scene
	int spawnerCount;

	public float RandomEnemySize
	{
		get
		{
			return Random.Range(minEnemySize.CurrentValue, maxEnemySize.CurrentValue);
		}
	}

	List<LinearValue> linearValues;

	static int terrainLayerValue;
	
	public static EnemyManager singleton;
	
	Transform t;

	void Awake ()
	{
		if (singleton != null)
		{
			Debug.Log("Another EnemyManager is present in Scene. There can only be one!");
		}
		singleton = this;

		t = transform;

		terrainLayerValue = LayerMask.NameToLayer("Terrain");

		// init linear vales
		linearValues = new List<LinearValue>(2);
		linearValues.Add(wantedEnemyCount);
		linearValues.Add(minEnemySize);
		linearValues.Add(maxEnemySize);

		for (int i = 0; i < linearValues.Count; i++)
		{
			linearValues[i].Init();
		}

		allEnemies = new List<Enemy>(10);
	}

	void Update ()
	{
		float dTime = Time.deltaTime;

		for (int i = 0; i < linearValues.Count; i++)
		{
			linearValues[i].UpdateValue(dTime);
		}

		if (potentialEnemyCount < wantedEnemyCount.CurrentValue)
		{
			CreateSpawner();
		}

		// Time for boss to spawn
		if (Mathf.FloorToInt(deadEnemyCount * bossPerEnemy) > spawnedBossCount)
		{
			SpawnBoss();
		}
	}

	void CreateSpawner()
	{
		spawnerCount++;
		
		potentialEnemyCount += enemiesToSpawnPerSpawner;

		Vector3 position = GetRandomSpawnPointOnTerrain() + EnemySpawner.initialPositionOffset;
		
		GameObject spawnerGO = Instantiate(spawnerPrefab, position, Quaternion.identity) as GameObject;

		spawnerGO.transform.parent = t;
	}

	public void SpawnerDestroyed()
	{
		spawnerCount--;

		if (spawnerCount < 0)
		{
			Debug.Log("How is activeSpawnerCount less than zero? Something's wrong!");
		}
	}

	public void EnemySpawned(Enemy e)
	{
		enemyCount++;

		allEnemies.Add(e);
	}

	public void EnemyKilled(Enemy e)
	{
		enemyCount--;
		potentialEnemyCount--;
		deadEnemyCount++;

		allEnemies.Remove(e);

		if (enemyCount < 0)
		{
			Debug.Log("How is aliveEnemyCount less than zero? Something's wrong!");
		}
	}

	void SpawnBoss()
	{
		spawnedBossCount++;

		Vector3 position = GetRandomSpawnPointOnTerrain();
		
		Instantiate(bossDecoyPrefab, position, Quaternion.identity);
	}

	Vector3 GetRandomSpawnPointOnTerrain()
	{
		Collider randomZone = spawnZones[Random.Range(0, spawnZones.Length)];
		
		Bounds randomZoneBounds = randomZone.bounds;
		
		float randomX = Random.Range(-1.0f, 1.0f);
		float randomZ = Random.Range(-1.0f, 1.0f);
		
		Vector3 position = randomZoneBounds.center + new Vector3(
			randomZoneBounds.extents.x * randomX, 
			randomZoneBounds.extents.y, 
			randomZoneBounds.extents.z * randomZ
		);

		Ray rayToFind = new Ray(position, Vector3.down);
		
		RaycastHit hit = new RaycastHit();
		int terrainMask = 1 << terrainLayerValue;

		if (Physics.Raycast(rayToFind, out hit, Mathf.Infinity, terrainMask))
		{
			position = hit.point;
			return position;
		}
		else
		{
			Debug.LogError("Couldn't find terrain below position " + rayToFind.origin.ToString());
			return position; // Zoom zoom! Everyone on the same place :)
		}
	}
}
