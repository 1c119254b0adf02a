/*
 * Scales a placeholder uniformly to the given size; when its animation ends, it has the spawner
 * create an enemy of that size and removes itself.
 */
using UnityEngine;

public class DecoyEnemy : MonoBehaviour {
	EnemySpawner spawner;
	float size;
	
	public void Init (float _size, EnemySpawner _spawner) {
		size = _size;
		transform.localScale = new Vector3(size,size,size);
		spawner = _spawner;
	}
	
	//Called by animation at end time
	public void AnimationComplete () {
		spawner.SpawnEnemy(size);
		Destroy(gameObject);
	}
}
