/*
 * Drives a melee enemy through a state machine that either follows a computed path to the player,
 * steers straight at the player, or kicks, and handles damage, death, score and pickup drops.
 * Start picks the first state from the distance to the player, and Update re-checks distances
 * every frame and requests changes through SetState. SetState sets the weights of the PathFollower
 * and SteerForTarget components, so at most one of them steers. GoTo starts an asynchronous Seeker
 * search whose result reaches the PathFollower in OnSearchCompleted. Attacking registers the enemy
 * with EnemyAudioManager, and leaving the attack state or dying unregisters it.
 */
using System.Collections;
using System.Collections.Generic;
using PathLibrary;
using UnityEngine;
using UnitySteer;

public class Enemy : Mortal, IDamageReceiver, ISearchMonitor, IRadarReceiver
{
	public enum States
	{
		followPath,
		directPursuit,
		attack,
		rangedAttack,
		dead
	}
	
	protected static int terrainLayerValue = 10;
	protected static int walkableLayerValue = 12;
	
	protected States state;
	
	protected static float playerDistanceFromDestinationThreshold = 4;
	
	/// <summary>
	/// x is the distance to enter a state and y the distance to leave it; for example, direct
	/// pursuit starts below 8 units and ends only above 12, so an enemy between the two keeps its
	/// current state.
	/// </summary>
	protected static Vector2 directPursuitEnterExitDistances = new Vector2(8, 12);
	protected static Vector2 engageInMeleeEnterExitDistances = new Vector2(2.5f, 3);
	
	/// <summary>
	/// HitPlayer deals damage only when the player is closer than this.
	/// </summary>
	protected static float damagePlayerInMeleeDistance = 2.6f;
	
	protected static string attackAnimationName = "action1_kick_hit";
	
	/// <summary>
	/// DieSequence picks one of these at random.
	/// </summary>
	protected static string[] deathAnimationNames = { "death1", "death2", "death3", "death4" };
	
	/// <summary>
	/// Update kills the enemy once it falls below this world height.
	/// </summary>
	protected static float deathY = 6;
	
	protected IList<ConnectionAsset> path;
	protected Seeker seeker;
	protected PathFollower pathFollower;
	protected SteerForTarget steerForTarget;
	public Vector3 destination;
	public bool Moving;

	/// <summary>
	/// Absolute world heights for the ground linecast in Update, not offsets from the enemy, so it
	/// finds only surfaces between y 15 and y 5.
	/// </summary>
	protected static int castFromHeight = 15;
	protected static int castToHeight = 5;

	public float Health
	{
		get
		{
			return health;
		}
		set
		{
			health = value;
		}
	}

	public static float baseHealth = 4;

	public RandomDropRange[] drops;

	protected static float facePlayerDamping = 0.1f;
	
	public GameObject deathParticlePrefab;
	public Transform pelvisBone;
	
	public string walkAnimationName;
	public float walkAnimationSpeed;

	protected Transform t;
	/// <summary>
	/// Set to false for the length of the attack animation; while it is false, Update starts no new
	/// attack and skips the ground snap.
	/// </summary>
	protected bool canMove = true;
	/// <summary>
	/// Passed to each new Seeker in GoTo.
	/// </summary>
	public float maxFrameTime = 0.01f;
	public float radius = 1;

	protected static int baseScore = 100;

	protected void Start()
	{
		t = transform;

		animation[walkAnimationName].speed = walkAnimationSpeed;

		// Init pathfinding
		pathFollower = GetComponent<PathFollower>();
		steerForTarget = GetComponent<SteerForTarget>();
		steerForTarget.Target = Player.singleton.transform;

		Vector3 playerPosition = Player.singleton.Position;

		Vector3 direction = playerPosition - t.position;
		direction.y = 0;
		
		// The y component is zeroed so the enemy only turns about the vertical axis.
		transform.rotation = Quaternion.LookRotation(direction, Vector3.up);

		float distanceFromPlayer = Vector3.Distance(playerPosition, t.position);

		// Decide on initial state
		if (distanceFromPlayer < engageInMeleeEnterExitDistances.x)
		{
			SetState(States.attack);
		}
		else if (distanceFromPlayer < directPursuitEnterExitDistances.x)
		{
			SetState(States.directPursuit);
		}
		else if (distanceFromPlayer > directPursuitEnterExitDistances.y)
		{
			// Coming from the default followPath state, this call only sets the steering weights
			// to path following; GoTo then starts the search.
			SetState(States.followPath);
			GoTo(Player.singleton.Position);
		}
		else
		{
			// Between 8 and 12 units there is no earlier state to keep, so the enemy starts on a
			// path like in the far case.
			SetState(States.followPath);
			GoTo(Player.singleton.Position);
		}
	}

	public void GoTo(Vector3 to)
	{
		// A dead enemy never starts a new search.
		if (dead)
			return;

		seeker = new Seeker(transform.position, to, maxFrameTime, radius, null);

		// A search starts only when the seeker resolved both a start and an end; otherwise Moving
		// is left unchanged and no result callback is requested.
		if (seeker.Start != null && seeker.End != null)
		{
			Moving = true;
			
			seeker.AddMonitor(this);
			
			// The search runs through the shared Control instance; its result comes back through
			// OnSearchCompleted, OnSearchFailed or OnSeekerInvalidated.
			Control.Instance.StartSeeker(seeker);
		}
	}

	#region ISearchMonitor implementation

	public void OnSearchCompleted(Seeker seeker)
	{
		this.seeker = null;
		path = seeker.Solution;
		// Update compares the player's position against this destination to decide when to search
		// again; OnDrawGizmos draws the last segment to it.
		destination = seeker.To;

		if (path == null)
			return;

		// When start and end are the same node there is nothing to follow, so the enemy is marked
		// as not moving and the old pathway is kept.
		if (seeker.Start != seeker.End)
		{
			pathFollower.Pathway = new AngryAntPathway(path, 0.25f, false);
		}
		else
		{
			Moving = false;
		}
	}

	#endregion
	
	protected virtual void Update()
	{
		if (state == States.dead)
			return;

		// Falling below deathY counts as a death, so enemies that fall off the terrain still reach
		// EnemyManager and score.
		if (t.position.y < deathY)
		{
			Die();
			return;
		}
		
		Vector3 playerPosition = Player.singleton.Position;
		
		float distanceFromPlayer = Vector3.Distance(playerPosition, t.position);
		
		if (state == States.followPath)
		{
			// Check valid conditions
			if (distanceFromPlayer < engageInMeleeEnterExitDistances.x)
			{
				// Each state change returns at once, so the new state's checks run on the next
				// frame.
				SetState(States.attack);
				return;
			}
			else if (distanceFromPlayer < directPursuitEnterExitDistances.x)
			{
				SetState(States.directPursuit);
				return;
			}
			else if (Vector3.Distance(Player.singleton.Position, destination) > playerDistanceFromDestinationThreshold)
			{
				// If player is not anymore near destination, search new path
				GoTo(Player.singleton.Position);
			}
			
			// Make sure we are walking
			animation.CrossFade("walk");
		}
		else if (state == States.directPursuit)
		{
			// Check valid conditions
			if (distanceFromPlayer < engageInMeleeEnterExitDistances.x)
			{
				SetState(States.attack);
				return;
			}
			else if (distanceFromPlayer > directPursuitEnterExitDistances.y)
			{
				// Returning to followPath does not call GoTo here; on the next frame the
				// followPath branch searches again if the player has moved away from the old
				// destination.
				SetState(States.followPath);
				return;
			}
			// Make sure we are walking
			animation.CrossFade("walk");
		}
		else if (state == States.attack)
		{
			// The enemy keeps turning toward the player even while the attack animation plays.
			FacePlayer();

			if (!canMove)
				return;
			
			if (distanceFromPlayer > engageInMeleeEnterExitDistances.y)
			{
				SetState(States.directPursuit);
				return;
			}
			else
			{
				// Attack sets canMove to false at once, so only one attack coroutine runs per
				// animation cycle.
				StartCoroutine(Attack());
			}
		}

		// Make sure we are staying on the ground
		Vector3 castFrom, castTo;
		castFrom = castTo = t.position;
		castFrom.y = castFromHeight;
		castTo.y = castToHeight;
		RaycastHit hit = new RaycastHit();
		// Bits 10 and 12 give the mask 1024 + 4096 = 5120, so only terrain and walkable colliders
		// count as ground.
		int castMask = (1 << terrainLayerValue) | (1 << walkableLayerValue);
		if(Physics.Linecast(castFrom, castTo, out hit, castMask))
		{
			// The enemy is placed at the first ground point hit going downward.
			t.position = hit.point;
		}
		else
		{
			Debug.Log("Enemy is unable to find something to stand on.");
		}
	}

	protected virtual void SetState(States newState)
	{
		// Branches on the current state. In every case, followPath gets weights (1, 0),
		// directPursuit gets (0, 1), and attack, rangedAttack and dead get (0, 0). A request for
		// the state already held reapplies its weights without changing the state.
		switch (state)
		{
		case States.followPath:
			// Valid transitions
			if (newState == States.directPursuit)
			{
				SetSteerWeights(0, 1);
				state = newState;
			}
			else if (newState == States.attack || newState == States.rangedAttack || newState == States.dead)
			{
				SetSteerWeights(0, 0);
				state = newState;
			}
			// Invalid transitions
			else if (newState == States.followPath)
			{
				SetSteerWeights(1, 0);
			}
			
			break;
		
		case States.directPursuit:
			// Valid transitions
			if (newState == States.followPath)
			{
				SetSteerWeights(1, 0);
				state = newState;
			}
			else if (newState == States.attack || newState == States.rangedAttack || newState == States.dead)
			{
				SetSteerWeights(0, 0);
				state = newState;
			}
			// Invalid transitions
			else if (newState == States.directPursuit)
			{
				Debug.Log("Trying to switching to the same state as before: " + newState);
				SetSteerWeights(0, 1);
			}
			break;
		
		case States.attack:
			// Valid transitions
			if (newState == States.followPath)
			{
				SetSteerWeights(1, 0);
				state = newState;

				// Every exit from attack unregisters the enemy, so the attack music only counts
				// enemies that are attacking.
				EnemyAudioManager.RemoveEnemy(this);
			}
			else if (newState == States.directPursuit)
			{
				SetSteerWeights(0, 1);
				state = newState;
				
				EnemyAudioManager.RemoveEnemy(this);
			}
			else if (newState == States.rangedAttack || newState == States.dead)
			{
				SetSteerWeights(0, 0);
				state = newState;
				
				EnemyAudioManager.RemoveEnemy(this);
			}
			// Invalid transitions
			else if (newState == States.attack)
			{
				Debug.Log("Trying to switching to the same state as before: " + newState);
				SetSteerWeights(0, 0);
			}
			break;

		case States.rangedAttack:
			// Valid transitions
			if (newState == States.followPath)
			{
				SetSteerWeights(1, 0);
				state = newState;
			}
			else if (newState == States.directPursuit)
			{
				SetSteerWeights(0, 1);
				state = newState;
			}
			else if (newState == States.attack || newState == States.dead)
			{
				SetSteerWeights(0, 0);
				state = newState;
			}
			else if (newState == States.rangedAttack)
			{
				Debug.Log("Trying to switching to the same state as before: " + newState);
				SetSteerWeights(0, 0);
			}
			break;

		case States.dead:
			// Once dead, every request is ignored, so the enemy never leaves the dead state.
			Debug.Log("Can't switch to another state from State dead");
			break;
		}
	}
	
	protected virtual IEnumerator Attack()
	{
		canMove = false;
		// Play restarts the kick and stops the walk animation.
		animation.Play(attackAnimationName);

		// AddEnemy ignores an enemy that is already registered, so repeated attacks register it
		// only once.
		EnemyAudioManager.AddEnemy(this);

		// canMove becomes true again only after the full clip length has passed.
		yield return new WaitForSeconds(animation[attackAnimationName].length);
		canMove = true;
	}

	protected void HitPlayer()
	{
		if (Vector3.Distance(Player.singleton.Position, t.position) < damagePlayerInMeleeDistance)
		{
			Player.singleton.ReceiveDamage(5);
		}
	}

    protected virtual void FacePlayer()
    {
        Vector3 direction = Player.singleton.Position - t.position;
        direction.y = 0;

		var targetRotation = Quaternion.LookRotation(direction, Vector3.up);
		// The 0.1 factor covers a tenth of the remaining angle per call, so it depends on the
		// frame rate; an enemy 90 degrees off is about 81 degrees off after one frame.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, facePlayerDamping);
    }

	public virtual void ReceiveDamage(float damage)
	{
		health -= damage;
		
		// Enemy died
		if (health <= 0)
		{
			// Die ignores repeat calls, so hits that arrive after death do nothing more.
			Die();
		}
		else
		{
			// Enemy is still alive
			StartCoroutine(TakeHit());			
		}
	}

	/// <summary>
	/// Pins the enemy to the spot where it was hit until 0.5 seconds before the takehit clip ends,
	/// resetting the position after every physics step; a clip shorter than 0.5 seconds never
	/// enters the loop.
	/// </summary>
	IEnumerator TakeHit()
	{
		Vector3 currentPosition = transform.position;
		
		animation.Play("takehit");

		float endTime = Time.time + animation["takehit"].length - 0.5f;
		
		while (Time.time < endTime)
		{
			yield return new WaitForFixedUpdate();
			
			transform.position = currentPosition;
		}
	}
	
	protected override void Die()
	{
		if (dead)
			return;
		
		// dead is set before SetState so that GoTo and any repeated Die calls stop at once.
		dead = true;
		SetState(States.dead);

		EnemyManager.singleton.EnemyKilled(this);
		EnemyAudioManager.RemoveEnemy(this);
		EnemyAudioManager.PlayDeath(t.position);

		// One random number in [0, 1] is tested against the ranges in order, and the first match
		// wins, so at most one pickup drops.
		float rand = Random.value;
		foreach (var rangeInfo in drops)
		{
			if (rangeInfo.IsInsideRange(rand))
			{
				DropPickup(rangeInfo.prefab);
				break;
			}
		}

		Score.AddToScore(CalculateScore());

		// Removing the collider stops fireballs from hitting the corpse.
		Destroy(collider);
		
		StartCoroutine(DieSequence());
	}

	private int CalculateScore()
	{
		// The score scales with enemy size; for example, a scale of 1.37 gives floor(137) = 137
		// points.
		return Mathf.FloorToInt(baseScore * t.localScale.x);
	}
    
	/// <summary>
	/// After the death clip, this spawns particles near the pelvis and waits one second. It then
	/// sinks the body at 0.5 units per second for two seconds, which is one unit, before stopping
	/// the particles and destroying the object. Update returns early for a dead enemy, so the
	/// ground snap does not undo the sinking.
	/// </summary>
	IEnumerator DieSequence()
	{
		string animationName = deathAnimationNames[Random.Range(0, deathAnimationNames.Length)];
		
		animation.Play(animationName);

		yield return new WaitForSeconds(animation[animationName].length);

		ParticleEmitter deathParticleEmitter = (
			(GameObject)Instantiate(
				deathParticlePrefab,
				t.position - pelvisBone.right + Vector3.up * 0.3f,
				Quaternion.identity
			)
		).GetComponent<ParticleEmitter>();

		yield return new WaitForSeconds(1);

		// 2 more seconds on the death site
		float destroyTime = Time.time + 2;
		float sinkSpeed = 0.5f;
		while (Time.time < destroyTime)
		{
			t.position = t.position + Vector3.down * sinkSpeed * Time.deltaTime;
			yield return null;
		}

		deathParticleEmitter.emit = false;
		
		Destroy(gameObject);
	}

	void DropPickup(GameObject pickupPrefab)
	{
		Instantiate(pickupPrefab, t.position, Quaternion.identity);
	}

	/// <summary>
	/// Editor drawing of the current path: from the enemy to the end of the first connection, then
	/// along each later connection, then from the last node to the destination.
	/// </summary>
	void OnDrawGizmos()
	{
		if (pathFollower == null)
			return;
		
		AngryAntPathway pathway = pathFollower.Pathway;

		if (pathway == null)
			return;

		IList<ConnectionAsset> path = pathway.path;

		if (path == null || path.Count == 0)
			return;
		
		ConnectionAsset first = path[0];
		ConnectionAsset last = path[path.Count-1];

		Gizmos.color = Color.white;

		Gizmos.DrawLine(transform.position, first.To.AbsolutePosition);

		for (int i = 1; i < path.Count; ++i)
		{
			ConnectionAsset ca = path[i];
			Gizmos.DrawLine(ca.From.AbsolutePosition, ca.To.AbsolutePosition);
		}

		Gizmos.DrawLine(last.To.AbsolutePosition, destination);
	}
	
	#region IRadarReceiver implementation
	public void OnRadarEnter (Collider other, Radar sender)
	{
	}

	public void OnRadarExit (Collider other, Radar sender)
	{
	}

	public void OnRadarStay (Collider other, Radar sender)
	{
	}
	#endregion

	#region ISearchMonitor implementation

	public void OnSearchFailed (Seeker seeker)
	{
		Debug.Log ("Search failed");
	}

	public void OnSeekerInvalidated(Seeker seeker)
	{
		Debug.Log ("Search invalidated");
	}

	#endregion

	/// <summary>
	/// The first weight drives path following and the second drives steering straight at the
	/// player.
	/// </summary>
	void SetSteerWeights(float pathWeight, float followWeight)
	{
		pathFollower.Weight   = pathWeight;
		steerForTarget.Weight = followWeight;
	}
}
