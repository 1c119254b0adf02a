/*
 * Plays an opening cutscene before gameplay starts. Awake gives control to a separate intro camera
 * and holds back the enemy manager, the swamp-fire renderer and behaviours, and the health
 * background, unless skipIntro ends the intro at once. Callers start the transformation through
 * BenTenAnimationTrigger and can switch the particle emitter on through StartParticleEffect. The
 * transformation coroutine flashes the screen, hides the character and reveals the swamp fire. It
 * then glides the intro camera to the main camera's pose, and EndIntro restores everything and
 * destroys the intro objects, including this one.
 */
using UnityEngine;
using System.Collections;

public class GameIntro : MonoBehaviour {

    public GameObject benTen;
    public Camera benTenCamera, mainCamera;
    public Vector3 cameraOffsetUponTransform;
	public EnemyManager enemyManager;
    public GameObject screenFlashPlane;
    public Renderer swampFireRenderer;
    public MonoBehaviour[] swampFireBehaviours;
    public float lookAtSwampFireTime;
    public AnimationClip fadeoutClip;
    public float cameraMoveTime;
    public ParticleEmitter emitter;
	public GameObject healthBg;
	public bool skipIntro;
	
	

    void Awake() {
		
		// With skipIntro set, EndIntro runs before anything is disabled, so gameplay starts in its
		// scene state and the intro objects are destroyed straight away.
		if(skipIntro)
		{
			EndIntro();
			return;
		}
		enemyManager.enabled = false;
        benTenCamera.enabled = true;
        mainCamera.enabled = false;
        // The main camera's listener is muted along with the camera, and EndIntro turns both back
        // on together.
        mainCamera.GetComponent<AudioListener>().enabled = false;
        swampFireRenderer.enabled = false;
        screenFlashPlane.renderer.enabled = false;
		healthBg.SetActiveRecursively(false);
        foreach (MonoBehaviour mb in swampFireBehaviours)
            mb.enabled = false;
    }

	
    public void BenTenAnimationTrigger() {
        StartCoroutine(BenTenTransform());
    }

    public void StartParticleEffect() {
        emitter.emit = true;
    }

    IEnumerator BenTenTransform() {
        screenFlashPlane.renderer.enabled = true;
        screenFlashPlane.animation.Play();
        // Waits for the full length of the flash plane's default clip before hiding the character,
        // so the swap happens under the flash.
        yield return new WaitForSeconds(screenFlashPlane.animation.clip.length);

        benTen.GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
        emitter.emit = false;

        screenFlashPlane.animation.Play(fadeoutClip.name);
        swampFireRenderer.enabled = true;

        benTenCamera.transform.position += cameraOffsetUponTransform;

        yield return new WaitForSeconds(lookAtSwampFireTime);

        float cameraMoveStartTime = Time.time;
        Vector3 startPos = benTenCamera.transform.position;
        Quaternion startRot = benTenCamera.transform.rotation;

        float percentage = 0;

        // percentage is elapsed time over cameraMoveTime: with cameraMoveTime 2, one second in
        // gives 0.5, halfway. The last frame can pass 1, and Slerp clamps it, so the camera lands
        // exactly on the main camera's pose. Targets are read every frame, so the glide follows
        // the main camera if it moves.
        while (percentage < 1) {
            percentage = (Time.time - cameraMoveStartTime) / cameraMoveTime;
            benTenCamera.transform.position = Vector3.Slerp(startPos, mainCamera.transform.position, percentage);
            benTenCamera.transform.rotation = Quaternion.Slerp(startRot, mainCamera.transform.rotation, percentage);
            yield return null;
        }

        EndIntro();
    }

    void EndIntro() {
        Destroy(benTen);

        mainCamera.enabled = true;
        mainCamera.GetComponent<AudioListener>().enabled = true;
        Destroy(benTenCamera.gameObject);
        Destroy(screenFlashPlane);
        
        Destroy(emitter.gameObject);
        foreach (MonoBehaviour mb in swampFireBehaviours)
            mb.enabled = true;
		
		enemyManager.enabled = true;
		healthBg.SetActiveRecursively(true);
		
        // Destroy is deferred to the end of the frame, so this component finishes re-enabling
        // gameplay before it disappears.
        Destroy(gameObject);
    }
	
}
