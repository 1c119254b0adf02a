/*
 * Once called, replaces this decoy with a boss prefab at its position.
 */
using UnityEngine;

public class DecoyBoss : MonoBehaviour {	
	public GameObject bossPrefab;
	
	public void AnimationComplete() {
		Instantiate(bossPrefab, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
