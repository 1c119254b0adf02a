/*
 * Controls the player character's health, attacks and death, and makes it reachable through the
 * static singleton. Update kills the player on falling below deathY, counts timed attack modes set
 * by PickupObtained back down to basic, and maps the left mouse button to attack animations.
 * Animation events then call ThrowProjectile and DoSpecialAttackDamage to spawn fireballs and deal
 * area damage. animationOverride blocks attack input while the charge end or special attack plays,
 * and ToggleInput switches the listed input behaviours off during the special attack and after
 * death.
 */
using UnityEngine;
using System.Collections;

public class Player : Mortal
{
	public GameObject projectilePrefab;
	public GameObject chargedProjectilePrefab;
	public float minimumProjectileSpeed;
	public float maximumProjectileSpeed;
	public GameObject specialAttachExplosionPrefab;
	
	public enum Attacks
	{
		basic,
		charge,
		biggerbasic
	};
	public Attacks currentAttack;
	
	public AnimationClip basicLoop;
	public AnimationClip basicEnd;
	public AnimationClip chargeLoop;
	public AnimationClip chargeEnd;
	public AnimationClip specialAttack;
	public float specialAttackDamage;
	public float specialAttackRadius;
    /// <summary>
    /// While true, Update returns before handling attacks. It is set by FireChargeProjectile and
    /// DoSpecialAttack and cleared when they finish.
    /// </summary>
    bool animationOverride;
	
	public float basicAttackDamage;
	public float chargeAttackDamage;
	public float biggerBasicAttackDamage;
	
	/// <summary>
	/// Used as is when the aim ray misses terrain; otherwise a distance-based speed replaces it.
	/// </summary>
	float projectileSpeed = 30;
	float chargeLoopStartTime;
	public float chargeMinimumLoopTime;
	public float chargeMaximumLoopTime;
	public float timedAttackCountdown;
	public float chargeAttackTime;
	public float biggerBasicAttackTime;
	
	public Transform leftHand;
	public Transform rightHand;
	public GameObject rightHandFlamingSphere;
	public AudioClip fireballSound;
	public AudioClip chargeSound;
	
	/// <summary>
	/// Caps AddHealth and is the divisor for the health bar fraction.
	/// </summary>
	float maxHealth = 100;
	public float healthToAddWithTORMENEXPickup;
	public bool invincible;
	
	// All MonoBehaviors which handle player input. Disable all to disable input.
	public MonoBehaviour[] behaviorsWithInput;
	
	public HorizontalHealthBar healthBar;
	
	CharacterController characterController;
	Transform t;
	public Vector3 Position{ get{ return t.position; } }
	
	/// <summary>
	/// The player dies when their height drops below this value, which counts as falling off the
	/// platform.
	/// </summary>
	static float deathY = 6;
	static float bulletDamage = 2;
	/// <summary>
	/// Aim points are raised to at least this height, so shots at low terrain are never aimed below
	/// it.
	/// </summary>
	static float walkableTerrainBaseHeight = 8;

	/// <summary>
	/// Setting Health also updates the health bar, so changes should go through this property and
	/// not the raw health field.
	/// </summary>
	public float Health
	{
		get{
			return health;
		}
		set
		{
			health = value;
			SetHealthBarPercentage();
		}
	}

	public static Player singleton;

	void Awake()
	{
		if (singleton != null)
			Debug.Log("Another Player is present in Scene. There can only be one!");
		// A second Player only logs a message, and the latest Awake takes the singleton slot.
		singleton = this;
		
		t = transform;
		characterController = GetComponent<CharacterController>();
		
		// Attack clips sit on layer 2 so they take priority over clips on lower layers.
		animation[basicLoop.name].layer = 2;
		animation[basicEnd.name].layer = 2;
		animation[chargeLoop.name].layer = 2;
		animation[chargeEnd.name].layer = 2;
		animation[specialAttack.name].layer = 2;
		
		// Assigned through the property so the health bar starts full.
		Health = maxHealth;
	}

    void Update()
    {
		// dont accept movement input while playing death animation
		if (dead)
			return;
		
		// check if player has fallen from platform and should die
		if (t.position.y < deathY)
		{
			Die();
			return;
		}
		
        // animations are played and blended though animation events in actions, do not allow animation input while playing end animations
		if (animationOverride)
			return;
			
		// check if special attack has run long enough and we should revert to basic attack
		if (currentAttack != Attacks.basic)
		{
			// The countdown only runs outside basic mode. Once it drops below zero, the attack
			// reverts to basic and the sphere is hidden.
			timedAttackCountdown -= Time.deltaTime;
			if (timedAttackCountdown < 0)
			{
				currentAttack = Attacks.basic;
				ResetFlamingSphere();
			}
		}
		
		switch (currentAttack)
		{
			case Attacks.basic:
				// Both the press frame and held frames crossfade into the basic loop, so holding
				// the button keeps it playing.
				if (Input.GetMouseButtonDown(0))
					animation.CrossFade(basicLoop.name, 0.2f);
				else if (Input.GetMouseButton(0))
					animation.CrossFade(basicLoop.name, 0.2f);
				else if (Input.GetMouseButtonUp(0))
				{
					animation.Stop(basicLoop.name);
				}
				break;
			case Attacks.charge:
				// start charging
				if (Input.GetMouseButtonDown(0))
				{
					chargeLoopStartTime = Time.time;
					rightHandFlamingSphere.SetActiveRecursively(true);
					rightHandFlamingSphere.animation.Play("flamingSphereGrow");
				}
				else if (Input.GetMouseButton(0))
				{
					// Activates the sphere when the press was not seen in charge mode, such as a
					// button already held as the mode began.
					if (!rightHandFlamingSphere.active)
					{
						rightHandFlamingSphere.SetActiveRecursively(true);
						rightHandFlamingSphere.animation.Play("flamingSphereGrow");
					}
					animation.CrossFade(chargeLoop.name, 0.2f);
				}
				else if (Input.GetMouseButtonUp(0))
				{
					// Hold time is capped at the maximum. With a minimum of 0.5 and a maximum of
					// 2, a 0.3 s hold cancels the charge and a 3 s hold counts as 2.
					float timeSpent = Time.time - chargeLoopStartTime;
					timeSpent = Mathf.Min(timeSpent, chargeMaximumLoopTime);
					
					if (timeSpent < chargeMinimumLoopTime)
					{
						ResetFlamingSphere();
						animation.Stop(chargeLoop.name);
						break;
					}
					StartCoroutine(FireChargeProjectile(timeSpent));
				}
				break;
			case Attacks.biggerbasic:
				if (Input.GetMouseButtonDown(0))
				{
					animation.CrossFade(basicLoop.name, 0.2f);
				}
				else if (Input.GetMouseButton(0))
				{
					animation.CrossFade(basicLoop.name, 0.2f);
				}
				else if (Input.GetMouseButtonUp(0))
				{
					animation.Stop(basicLoop.name);
				}
				break;
		}
    }
	
	/// <summary>
	/// Plays the charge end clip for its length, blocking input through animationOverride. A call
	/// made while the clip is playing returns at once. The charged prefab itself is chosen in
	/// ThrowProjectile while currentAttack is charge.
	/// </summary>
	IEnumerator FireChargeProjectile(float timeSpent)
	{
		if (animationOverride)
			yield break;
		
		animationOverride = true;
		
		float endTime = Time.time + chargeEnd.length;
		
		while(Time.time < endTime)
		{
			animation.CrossFade(chargeEnd.name, 0.2f);
			yield return null;
		}
		animationOverride = false;
	}
	
	/// <summary>
	/// Ignored while dead or invincible. Health is clamped to 0 before Die runs.
	/// </summary>
	public void ReceiveDamage(float damage)
	{
		if (dead || invincible)
			return;
		
		Health = Health - damage;
		if (Health <= 0)
		{
			Health = 0;
			Die();
		}
	}
    
	// anim event calls
	public void ThrowProjectile(string hand)
	{
		// The hand argument must be exactly "left" or "right"; anything else logs an error and
		// spawns nothing.
		Transform handTransform = null;
		if (hand.Equals("left"))
			handTransform = leftHand;
		else if (hand.Equals("right"))
			handTransform = rightHand;
		else
		{
			Debug.LogError("The hand variable given to ThrowProjectile is neither left or right. Returning.");
			return;
		}
		
		GameObject prefab = (currentAttack == Attacks.charge) ? chargedProjectilePrefab : projectilePrefab;
		GameObject projectileGO = Instantiate(prefab, handTransform.position, Quaternion.identity) as GameObject;
		Fireball fireball = projectileGO.GetComponent<Fireball>();
		
		if (currentAttack == Attacks.basic)
			fireball.Damage = basicAttackDamage;
		else if (currentAttack == Attacks.charge)
		{
			fireball.Damage = chargeAttackDamage;
			ResetFlamingSphere();
		}
		else if (currentAttack == Attacks.biggerbasic)
		{
			fireball.Damage = biggerBasicAttackDamage;
			fireball.transform.localScale *= 1.4f;	// scale comes from charge scaling factor
		}
		
		float _projectileSpeed = projectileSpeed;
		// check where the player is pointing
		Vector3 destination = transform.position + Vector3.up * 2 + transform.forward * 10;
		int terrainMask = 1 << LayerMask.NameToLayer("Terrain");
		
		Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(r, out hit, Mathf.Infinity, terrainMask))
		{
			destination = hit.point;
			destination.y = Mathf.Max(destination.y, walkableTerrainBaseHeight);
			destination += Vector3.up * 2;
			
			// adjust speed depending on projectile path length
			_projectileSpeed = Mathf.Clamp(Vector3.Distance(destination, t.position) * 2, minimumProjectileSpeed, maximumProjectileSpeed);
		}
		// Direction is measured from the hand, while the distance used for speed is measured from
		// the player's position.
		Vector3 velocity = (destination - handTransform.position).normalized;
			
		fireball.rigidbody.velocity = velocity * _projectileSpeed;
		
		if (fireballSound != null)
			AudioSource.PlayClipAtPoint(fireballSound, handTransform.position, 0.2f);
	}
	
	/// <summary>
	/// The dead flag makes repeated calls harmless. The first call disables input, stops all clips,
	/// mutes the swampfire clip, plays death and notifies GameplayController.
	/// </summary>
	protected override void Die()
	{
		if (dead)
			return;
		dead = true;
		
		ToggleInput(false);
		
		animation.Stop();
		animation["swampfire"].weight = 0;
		animation.Play("death");
		
		GameplayController.singleton.PlayerDied();
	}
	
	public void AddHealth(float _health)
	{
		if (dead)
			return;
		// Capped at maxHealth: at 90 of 100, adding 25 gives 100.
		Health = Mathf.Min(maxHealth, Health + _health);
	}

	/// <summary>
	/// Each timed pickup restarts its countdown, so picking up the same mode again extends it.
	/// </summary>
	public void PickupObtained(Pickup.PickupType pickupType)
	{
		switch (pickupType)
		{
			case Pickup.PickupType.charge:
				currentAttack = Attacks.charge;
				timedAttackCountdown = chargeAttackTime;
				ResetFlamingSphere();
				break;
			case Pickup.PickupType.biggerBasic:
				currentAttack = Attacks.biggerbasic;
				timedAttackCountdown = biggerBasicAttackTime;
				ResetFlamingSphere();
				break;
			case Pickup.PickupType.special:
				ResetFlamingSphere();
				StartCoroutine(DoSpecialAttack());
			    break;

			case Pickup.PickupType.health:
				AddHealth(healthToAddWithTORMENEXPickup);
				break;
			default:
				break;
		}
	}
	
	IEnumerator DoSpecialAttack()
	{
		// A zero-speed SimpleMove halts horizontal motion as the special attack begins.
		characterController.SimpleMove(Vector3.zero);
		invincible = true;
		animationOverride = true;
		
		ToggleInput(false);

		animation.Stop(basicLoop.name);
		animation.Stop(basicEnd.name);
		animation.Stop(chargeLoop.name);
		animation.Stop(chargeEnd.name);
		
		// The swampfire clip is muted during the special attack and restored to full weight
		// afterwards.
		animation["swampfire"].weight = 0;
		animation.CrossFade(specialAttack.name, 0.2f);
		
		yield return new WaitForSeconds(specialAttack.length);

		animation.Stop(specialAttack.name);
		animation["swampfire"].weight = 1;
		
		ToggleInput(true);
		animationOverride = false;
		invincible = false;
	}
	
	// Called from anim events in Action.cs
	public void DoSpecialAttackDamage()
	{
		Instantiate(specialAttachExplosionPrefab, t.position, Quaternion.identity);
		
		int enemyMask = 1 << LayerMask.NameToLayer("Enemy");
		// Only colliders on the Enemy layer within specialAttackRadius are found, and those
		// without an Enemy component are skipped.
		Collider[] cols = Physics.OverlapSphere(t.position, specialAttackRadius, enemyMask);
		foreach(Collider col in cols)
		{
			Enemy e = col.GetComponent<Enemy>();
			if (e == null)
				continue;
			e.ReceiveDamage(specialAttackDamage);
		}
		
	}
	
	/// <summary>
	/// Restores the sphere's starting scale and particle sizes, clears its particles, then stops
	/// and hides it, ready for the next charge.
	/// </summary>
	void ResetFlamingSphere()
	{
		rightHandFlamingSphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		ParticleEmitter p = rightHandFlamingSphere.transform.GetChild(0).particleEmitter;
		p.minSize = 0.2f;
		p.maxSize = 0.3f;
		p.ClearParticles();
		rightHandFlamingSphere.animation.Stop();
		rightHandFlamingSphere.SetActiveRecursively(false);
	}
	
	void ToggleInput(bool enable)
	{
		// Every listed behaviour is switched together.
		foreach(MonoBehaviour m in behaviorsWithInput)
			m.enabled = enable;
	}
	
	// Called when a particle from an enemy collides with us
	void OnParticleCollision(GameObject other)
	{
			// Each colliding particle deals bulletDamage, 2 points.
			ReceiveDamage(bulletDamage);
	}
	
	void SetHealthBarPercentage()
	{
		// Passes health as a fraction, e.g. 75 / 100 = 0.75.
		healthBar.SetPercentage(health / maxHealth);
	}
}
