using UnityEngine;

using System.Collections;

public class SwampFireMenuAnimationController : MonoBehaviour {

	public Vector2 idleDurationRange;

	public ElementSequence<AnimationClip> animationSequence;
	public AnimationClip[] clips;

	public GameObject projectilePrefab;
	public float projectileSpeed;

	public Transform leftHand;
	public Transform rightHand;

	public GameObject rightHandSphere;

	void Awake() {
		animationSequence = new ElementSequence<AnimationClip>(clips);
		StartCoroutine(PlayAnimations());
	}
	
	IEnumerator PlayAnimations() {
		while (true) {

			// 1 - Do this throughout as idle
			animation.CrossFade("idle", 0.4f);
			yield return new WaitForSeconds(Random.Range(idleDurationRange.x, idleDurationRange.y));

			// 2 - Say on in the clip name, we have a basic attack
			AnimationClip animationToPlay = animationSequence.GetNext();

			if (animationToPlay.name.Contains("basic")) {
				animation.CrossFade(animationToPlay.name, 0.4f);
				yield return new WaitForSeconds(animationToPlay.length - 0.2f);

			// 3 - Say on in the clip name, we have a flaming sphere followed by a fireball in the hand
			} else if (animationToPlay.name.Contains("charge")) {

				// Crank on the sphere. We want the grow to look nice, so we target 1.2 seconds of grow
				rightHandSphere.SetActiveRecursively(true);
				rightHandSphere.animation.Play("flamingSphereGrow");

				// Play 'charge' animation on self then play throw animation after 1.2 seconds
				animation.CrossFade("chargeLoop", 0.4f);
				yield return new WaitForSeconds(1.2f);
				animation.CrossFade(animationToPlay.name, 0.2f);
				yield return new WaitForSeconds(animationToPlay.length - 0.2f);

			// 4 - Say on in the clip name, we have a special attack
			} else if (animationToPlay.name.Contains("special")) {
				// Throw a fireball
				animation.CrossFade(animationToPlay.name, 0.4f);
				yield return new WaitForSeconds(animationToPlay.length - 0.2f);
			} else {
				Debug.Log("Wrong animation to play - " + animationToPlay.name);
			}
		}
	}
	
	public void ThrowProjectile (string hand) {
		Transform startingHand = null;
		if (hand.Equals("left"))
			startingHand = leftHand;
		else if (hand.Equals("right"))
			startingHand = rightHand;
		else {
			Debug.LogError("The hand variable given to ThrowProjectile is neither left or right. Returning.");
			return;
		}
		
		GameObject fireball = Instantiate(projectilePrefab, startingHand.position, Quaternion.identity) as GameObject;
		
		//Aim at a point in front of the character
		Vector3 primeTarget = transform.position + Vector3.up * 2 + transform.forward * 10;
		Vector3 direction = (primeTarget - startingHand.position).normalized;
		
		fireball.rigidbody.velocity = direction*projectileSpeed;

		Destroy(fireball, 2);

		// 3 - Destroy the sphere
		rightHandSphere.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		ParticleEmitter pe = rightHandSphere.transform.GetChild(0).particleEmitter;
		pe.minSize = 0.2f;
		pe.maxSize = 0.3f;
		pe.ClearParticles();
		rightHandSphere.animation.Stop();
		rightHandSphere.SetActiveRecursively(false);
	}
}
