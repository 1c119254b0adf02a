/*
 * Gives the renderer a random material from the array on spawn, then removes itself.
 */
using UnityEngine;

public class TORMENEXPickupMaterialSwap : MonoBehaviour
{
	public Material[] materials;
	
	void Awake() {
		renderer.material = materials[Random.Range(0, materials.Length)];
		Destroy(this);
	}
}
