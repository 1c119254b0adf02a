/*
 * On collision, skips colliders tagged SpawnArea or LevelCollider; otherwise damages every
 * collider tagged Enemy within explosionRadius of the fireball, then destroys itself.
 */
using UnityEngine;

public class ChargedFireball : Fireball {
	
	public float explosionRadius;
	
	protected override void HandleCollision (Collider col) {
		if (col.tag.Equals("SpawnArea") || col.tag.Equals("LevelCollider")) return;
		
		Collider[] collidersInRadius = Physics.OverlapSphere(transform.position, explosionRadius);
		
		foreach (Collider currentCol in collidersInRadius) {
			if (currentCol.tag.Equals("Enemy")) {
				currentCol.GetComponent<Enemy>().ReceiveDamage(damage);
			}
		}
		
		DestroySelf();
	}
}
