/*
 * Runs a model of enemy spawning and player kills and logs it to a CSV file. Each frame, Update
 * advances the wanted-count curve, adds a spawner when enemies promised by spawners fall below
 * that target, ticks every spawner and the simulated player, and then purges spawners that have
 * run out. The nested spawner and player objects share the parent's enemyCount and call back into
 * its private methods. A coroutine writes one row per dataSnapInterval until simulationLength has
 * passed, when a final row is written and the file is closed.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GameplaySimulation : MonoBehaviour {
	
	public int enemyCount;
	
	public int enemiesToSpawnPerSpawner = 5;
	public float timeBetweenSpawns = 1;
	
	public LinearValue wantedEnemyCount;
	/// <summary>
	/// Counts enemies promised by live spawners. It rises by a full batch when a spawner is created
	/// and falls by that batch when the spawner finishes, whatever number has been spawned so far.
	/// </summary>
	public int potentialEnemyCount;
	
	public float simulationLength = 100;
	public float dataSnapInterval = 1;
	public bool gatherData = true;
	
	public Player_Simulation player;
	public Vector2 killCountPerSecondRange;
	public float killTick;

	
	#region framework
	void Awake() {
		StartSimulation();
	}
	
	private float startTime;
	
	private System.Collections.Generic.List<Spawner_Simulation> spawners;
	private System.Collections.Generic.List<Spawner_Simulation> deadSpawners;
	
	private StreamWriter writer;
	
	private void StartSimulation() {
		startTime = Time.time;
		
		spawners = new System.Collections.Generic.List<Spawner_Simulation>(10);
		deadSpawners = new System.Collections.Generic.List<Spawner_Simulation>(5);
		
		player = new Player_Simulation(killCountPerSecondRange, killTick, this);
		
		wantedEnemyCount.Init();
		
		OpenDataStream();
		
		StartCoroutine(GatherData());
	}
	
	private void Update() {
		float currentTime = Time.time;
		
		wantedEnemyCount.UpdateValue(Time.deltaTime);
		
		//end of simulation
		if(currentTime > (startTime + simulationLength)) {
			EndSimulation();
			return;
		}
		
		// At most one spawner is added per frame. For example, wanted 12 and potential 10 adds a
		// spawner for 5, making 15, and no more are added until a spawner is spent.
		if(potentialEnemyCount < wantedEnemyCount.CurrentValue) {
			CreateSpawner();
		}
		
		foreach(Spawner_Simulation sp in spawners) {
			sp.UpdateSpawner();
		}
		
		// Finished spawners are queued in deadSpawners and removed here, after the loop, because
		// removing them from spawners during that foreach would throw.
		RemoveDeadSpawners();
		
		player.UpdatePlayer();
	}
	
	private void CreateSpawner() {
		potentialEnemyCount += enemiesToSpawnPerSpawner;
		spawners.Add(new Spawner_Simulation(enemiesToSpawnPerSpawner, timeBetweenSpawns, this));
	}
	
	/// <summary>
	/// Called by a spawner to mark it as eligable for destruction
	/// </summary>
	/// <param name='spawner'>
	/// Spawner to destroy
	/// </param>
	private void DestroySpawner(Spawner_Simulation spawner) {
		deadSpawners.Add(spawner);
		potentialEnemyCount -= enemiesToSpawnPerSpawner;
	}
	
	private void RemoveDeadSpawners() {
		for(int i = 0; i < deadSpawners.Count; i ++) {
			spawners.Remove(deadSpawners[i]);
		}
		
		deadSpawners.Clear();
	}
	
	/// <summary>
	/// Kills <count> enemy units. Cannot drop enemyCount below 0.
	/// </summary>
	/// <param name='count'>
	/// The amount of enemies to kill
	/// </param>
	private void KillEnemies(int count) {
		enemyCount = Mathf.Max(0, enemyCount - count);
	}

	/// <summary>
	/// The first row is written immediately, then one each interval, until EndSimulation clears
	/// gatherData.
	/// </summary>
	IEnumerator GatherData() {
		while(gatherData) {
			WriteDataSnap();
			yield return new  WaitForSeconds(dataSnapInterval);
		}
	}
	
	private void WriteDataSnap() {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		// Row layout: rounded time, live enemies, rounded wanted count, potential count and
		// spawner count, separated by commas.
		builder.Append(Mathf.RoundToInt(Time.time).ToString() + ',');
		builder.Append(enemyCount.ToString() + ',');
		builder.Append(Mathf.RoundToInt(wantedEnemyCount.CurrentValue).ToString() + ',');
		builder.Append(potentialEnemyCount.ToString() + ',');
		builder.Append(spawners.Count.ToString());
		if(writer != null)
			writer.WriteLine(builder.ToString());
	}
	
	private void OpenDataStream() {
		// The relative path resolves against the working directory, and StreamWriter overwrites
		// any existing file.
		writer = new StreamWriter("SimulationData.csv");
	}
	
	private void CloseDataStream() {
		if(writer != null)
			writer.Close();
		// Clearing writer makes later WriteDataSnap calls skip writing and lets OnDisable, which
		// runs when EndSimulation destroys the object, close nothing twice.
		writer = null;
	}
	
	private void EndSimulation() {
		WriteDataSnap();
		gatherData = false;
		CloseDataStream();
		Debug.Log("End of simulation");
		Destroy(gameObject);
	}
	
	void OnDisable() {
		CloseDataStream();
	}
	
	#endregion
	
	public class Spawner_Simulation {
		
		private GameplaySimulation simulation;

		private int enemiesToSpawn;
		private float timeBetweenSpawns;
		
		private float nextSpawnTime;
		
		public Spawner_Simulation(int _enemiesToSpawn, float _timeBetweenSpawns, GameplaySimulation _simulation) {
			enemiesToSpawn = _enemiesToSpawn;
			timeBetweenSpawns = _timeBetweenSpawns;
			simulation = _simulation;
			
			// The first spawn comes one full interval after creation.
			nextSpawnTime = Time.time + _timeBetweenSpawns;
		}
		
		public void UpdateSpawner() {
			// Each spawner spawns at most once per frame, and the next time is measured from the
			// actual spawn, so a long frame does not catch up.
			if(Time.time > nextSpawnTime) {
				Spawn();
			}
		}
		
		private void Spawn() {
			
			simulation.enemyCount ++;
			
			enemiesToSpawn --;
			// On its last spawn the spawner asks to be removed: with 5 to spawn, the fifth spawn
			// takes the count to 0.
			if(enemiesToSpawn <= 0) {
				simulation.DestroySpawner(this);
			}
			
			nextSpawnTime = Time.time + timeBetweenSpawns;
		}
	}
	
	public class Player_Simulation {
		
		private GameplaySimulation simulation;
		
		private Vector2 killCountPerSecondRange;
		private float killTick;
		
		private float lastKillTime;
		
		public Player_Simulation(Vector2 _killCountPerSecondRange,  float _killTick, GameplaySimulation _simulation) {
			killCountPerSecondRange = _killCountPerSecondRange;
			killTick = _killTick;
			
			lastKillTime = Time.time;
			
			simulation = _simulation;
		}
		
		public void UpdatePlayer() {
			float currTime = Time.time;
			float passedTime = currTime - lastKillTime;
			// Kills scale with the real time since the last kill. For example, a rate of 3 from
			// the range and passedTime 0.6 gives RoundToInt(1.8) = 2, and KillEnemies keeps
			// enemyCount at zero or above.
			if(passedTime > killTick) {
				lastKillTime = Time.time;
				
				simulation.KillEnemies(Mathf.RoundToInt(Random.Range(killCountPerSecondRange.x, killCountPerSecondRange.y) * passedTime));
			}
		}
	}
	
}
