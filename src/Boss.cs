using UnityEngine;
using System.Collections;

public class Boss : Enemy {
	public ParticleEmitter bulletEmitter;
	private bool canToggleEmitter = true;
	
	private static float bossHealth = 100;
	private static string rangedAttackAnimationName = "shoot2_loop_event";
	private static Vector2 rangedEnterExitDistances = new Vector2(10, 14);
	private static string bossMeleeAttackAnimationName = "bosskick_event";
	private static float rangedFireTime = 5;
	private static float waitAfterRangedTime = 2;

	void Awake () {
		Health = bossHealth;
		animation[rangedAttackAnimationName].wrapMode = WrapMode.Loop;
	}
	
	protected override void Update () {
		if(state == States.dead) //if already dead...
			return; //...exit here...
		
		if(t.position.y < deathY) { //... if enemy falls out of the map, die...
			Die();
			return; // ... and exit here
		}
		
		Vector3 playerPos = Player.singleton.Position;
		float playerDist = Vector3.Distance(playerPos, t.position);
		
		if(state == States.followPath) {
			/* States.followPath checks for
			   suitable transitions to other states */
			
			////// Edge case: No path ////////
			if(path == null) {
				return;
			}
			
			if(playerDist < rangedEnterExitDistances.x) {
				SetState(States.attack);
				return;
			}
			
			if(playerDist < directPursuitEnterExitDistances.x) {
				SetState(States.directPursuit);
				return;
			}
			// Also check if player has strayed far from current destination...
			float playerDistFromDestination = Vector3.Distance(Player.singleton.Position, destination);
			if(playerDistFromDestination>playerDistanceFromDestinationThreshold)
				GoTo(Player.singleton.Position);
			
			// Play walking animation
			animation.CrossFade("walk");
		}
		else if(state == States.directPursuit) {
			// If player is close, go into attack mode
			if(playerDist < rangedEnterExitDistances.x) {
				SetState(States.rangedAttack);
				return;
			}
			
			if(playerDist > directPursuitEnterExitDistances.y) {
				SetState(States.followPath);
				return;
			}
			
			animation.CrossFade("walk");
		}
		else if(state == States.attack) {
			FacePlayer();
			
			if(!canMove) return;
			
			if(playerDist > engageInMeleeEnterExitDistances.y) {
				SetState(States.rangedAttack);
				return;
			}
			
			StartCoroutine(Attack());
		}
		else if (state == States.rangedAttack) {
			FacePlayer();
			
			if (!canMove) return;
			
			if (playerDist < engageInMeleeEnterExitDistances.x) {
				SetState(States.attack);
				return;
			}

			if (playerDist > rangedEnterExitDistances.y) {
				SetState(States.directPursuit);
				return;
			}

			StartCoroutine(RangedAttack());
		}
		
		////// General behavior for all states //////
		
		// Check if touching walkable ground, if not, move down
		Vector3 castFromPoint, castToPoint;
		castFromPoint = castToPoint = t.position;
		castFromPoint.y = castFromHeight;
		castToPoint.y = castToHeight;
		
		RaycastHit hitInfo = new RaycastHit();
		int layers =  1 << terrainLayerValue | 1 << walkableLayerValue;
		
		if(Physics.Linecast(castFromPoint, castToPoint, out hitInfo, layers)) {
			t.position = hitInfo.point;
		}
		else {
			Debug.Log("Enemy is unable to find something to stand on.");
		}
		
	}
	
	protected override IEnumerator Attack() {
		canMove = false;
		animation.Play(bossMeleeAttackAnimationName);
		yield return new WaitForSeconds(animation[bossMeleeAttackAnimationName].length);
		canMove = true;
	}
	
	protected IEnumerator RangedAttack() {
		canMove = false;
		animation.CrossFade(rangedAttackAnimationName);
		
		audio.Play();
		
		// Wait until rangedFireTime is over
		yield return new WaitForSeconds(rangedFireTime);
		
		if(dead)
			yield break;
		
		// Turn off bullet emitter
		ToggleBulletEmitter("false");
		canToggleEmitter = false;
							  
		// Crossfade to idle
		animation.CrossFade("idle_2");
		
		// Wait until enough time has passed
		yield return new WaitForSeconds(waitAfterRangedTime);
		
		ToggleBulletEmitter("false");
		canToggleEmitter = true;
		
		// Now can move again
		canMove = true;
	}
	
	void ToggleBulletEmitter (string _enabled) {
		if (!canToggleEmitter) return;
		if (_enabled.Equals("true")) {
			bulletEmitter.emit = true;
		}
		else if (_enabled.Equals("false")) {
			bulletEmitter.emit = false;
		}
		else {
			Debug.Log("The string parameter given to ToggleBulletEmitter was " + _enabled + ". It should be true or false.");
		}
	}
	
	protected override void FacePlayer () {
		Vector3 targetDirection = Player.singleton.Position - t.position - t.right*.6f;
		targetDirection.y = 0;
		Quaternion rotation = Quaternion.LookRotation(targetDirection,Vector3.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, facePlayerDamping);
	}

	public override void ReceiveDamage (float damage) {
		// Start with health
		health -= damage;
		
		// End health = 0 -- You're Dead.
		if(health <= 0f) {
			audio.Stop();
			
			// get ride of emitter child
			Destroy(bulletEmitter.gameObject);
			
			Die();
		}
	}
}
