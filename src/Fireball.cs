/*
 * Implements a projectile that faces along its velocity and ignores the player's collider. It
 * expires after lifetime seconds and, on any trigger or collision contact, damages an Enemy-tagged
 * collider before exploding and destroying itself.
 */
using UnityEngine;

public class Fireball : MonoBehaviour {
	public GameObject explosionParticle;

	public ParticleEmitter emitter;

	protected float damage = 5.0f;

	public float Damage
	{
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}

	public AudioClip explosionSound;

	public float lifetime;

	void Start()
	{
		if (Player.singleton != null)
		{
			Physics.IgnoreCollision(Player.singleton.collider, collider);
		}

		transform.LookAt(transform.position + rigidbody.velocity);
		
		Destroy(gameObject, lifetime);
	}

	void OnTriggerEnter(Collider col)
	{
		HandleCollision(col);
	}

	void OnCollisionEnter(Collision col)
	{
		HandleCollision(col.collider);
	}

	protected virtual void HandleCollision(Collider col)
	{
		if (col.tag.Equals("Enemy"))
		{
			col.GetComponent<Enemy>().ReceiveDamage(damage);
		}

		DestroySelf();
	}

	protected void DestroySelf()
	{
		Instantiate(explosionParticle, transform.position, Quaternion.identity);

		// The trail emitter is detached and stopped so its particles can fade for 0.4 seconds
		// instead of vanishing with the fireball.
		emitter.transform.parent = null;

		emitter.emit = false;

		Destroy(emitter.gameObject, 0.4f);

		Destroy(gameObject);

		// The position can still be read here because Destroy only takes effect at the end of the
		// frame.
		if (explosionSound != null)
			AudioSource.PlayClipAtPoint(explosionSound, transform.position);
	}
}
