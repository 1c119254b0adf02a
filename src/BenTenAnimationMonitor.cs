/*
 * Relays animation events on this object to the matching GameIntro handlers.
 */
using UnityEngine;

public class BenTenAnimationMonitor : MonoBehaviour {	
	public GameIntro gameIntro;
	
	private void AlertGameIntro() {
		gameIntro.BenTenAnimationTrigger();
	}
	
	void StartParticleEffect() {
		gameIntro.StartParticleEffect();
	}
}
