/*
 * Grows a clicked menu plane from its resting place to a fixed enlarged position and scale, and
 * shrinks it back on a second click. Its resting transform is remembered between the two.
 * openPlaneT tracks the one plane that may be open. A plane whose name contains "Movie" also
 * starts or stops its movie texture, its own audio and the menu music. Update watches an open
 * movie and, once playback stops, closes the plane while menu input is disabled.
 */
using UnityEngine;
using System.Collections;

public class Extras : MonoBehaviour {
	public Transform openPlaneT;
	public float growShrinkTime;			//The time for the plane to grow and shrink
	public Vector3 grownPosition;
	public float grownScale;
	/// <summary>
	/// Resting local position and scale of the open plane, captured in OpenPlane and restored by
	/// CloseOpenPlane.
	/// </summary>
	Vector3 openPlaneNormalPosition;
	Vector3 openPlaneNormalScale;
	public AudioSource menuMusicSource; //Control the music while previewing trailer
	public MenuGUIController menuGUI; //Control the GUI while previewing trailer
	/// <summary>
	/// True while CloseOpenPlane runs, so Update does not start a second close for a movie that has
	/// stopped playing.
	/// </summary>
	bool closingPlane = false;
	
	void Update () {
		if (openPlaneT!=null && openPlaneT.name.Contains("Movie")) {
			MovieTexture movTexture = (openPlaneT.renderer.material.mainTexture as MovieTexture);
			if (!movTexture.isPlaying && !closingPlane) {
				StartCoroutine(CloseMovieOnFinish());
			}
		}
	}
	
	IEnumerator CloseMovieOnFinish () {
		menuGUI.SetInputEnabled(false);
		yield return StartCoroutine(PlaneClicked(openPlaneT.collider));
		menuGUI.SetInputEnabled(true);
	}
	
	/// <summary>
	/// With no plane open, the clicked one opens; clicking the open plane closes it; a click on any
	/// other plane only logs.
	/// </summary>
	public IEnumerator PlaneClicked (Collider planeCol) {
		if (openPlaneT==null) {
			yield return StartCoroutine(OpenPlane(planeCol));
			//Special case for movies
			if (openPlaneT.name.Contains("Movie")) {
				(openPlaneT.renderer.material.mainTexture as MovieTexture).Play();
				// The play child is hidden while the movie runs and shown again when it is closed.
				openPlaneT.Find("play").gameObject.active = false;
				//Stop menu music and play trailer sound
				menuMusicSource.Stop();
				openPlaneT.audio.Play();
			}
		}
		else if (planeCol.transform == openPlaneT) {
			if (openPlaneT.name.Contains("Movie")) {
				(openPlaneT.renderer.material.mainTexture as MovieTexture).Stop();
				openPlaneT.Find("play").gameObject.active = true;
				//Play menu music again and stop trailer sound
				menuMusicSource.Play();
				openPlaneT.audio.Stop();
			}
			yield return StartCoroutine(CloseOpenPlane());
		}
		else {
			Debug.Log("Plane "+planeCol.name+" was clicked on even though openPlaneT is not null.");
			yield return null;
		}
	}
	
	IEnumerator OpenPlane (Collider planeCol) {
		if (openPlaneT!=null) {
			Debug.Log("OpenPlane called even though there already is an open plane "+openPlaneT.name);
		}
		
		Transform planeT = planeCol.transform;
		float startingTime = Time.time;
		Vector3 startingPos = openPlaneNormalPosition = planeT.localPosition;
		Vector3 startingScale = openPlaneNormalScale = planeT.localScale;
		// Keeps the plane's x:z ratio while y and z become grownScale; e.g. start scale (2,1,1)
		// with grownScale 3 gives (6,3,3).
		Vector3 endScale = new Vector3(grownScale*(startingScale.x/startingScale.z), grownScale, grownScale);
		
		while (true) {
			// Fraction of growShrinkTime elapsed, e.g. 0.25 s into a 0.5 s growth gives 0.5; once
			// it passes 1 the end values are set exactly so the last frame does not stop short.
			float percentage = (Time.time - startingTime)/growShrinkTime;
			if (percentage>1) {
				planeT.localPosition = grownPosition;
				planeT.localScale = endScale;
				break;
			}
			planeT.localPosition = Vector3.Slerp(startingPos, grownPosition, percentage);
			planeT.localScale = Vector3.Slerp(startingScale, endScale, percentage);
			yield return null;
		}
		
		// Assigned only after growth finishes, so ReadyToClose still returns true while the plane
		// is animating open.
		openPlaneT = planeT;
	}
	
	public IEnumerator CloseOpenPlane() {
		closingPlane = true;
		if (openPlaneT==null) {
			Debug.Log("ClosePlane called even though there is no open plane");
		}
		float startingTime = Time.time;
		Vector3 startingPos = openPlaneT.localPosition;
		Vector3 startingScale = openPlaneT.localScale;
		
		while (true) {
			float percentage = (Time.time - startingTime)/growShrinkTime;
			if (percentage>1) {
				openPlaneT.localPosition = openPlaneNormalPosition;
				openPlaneT.localScale = openPlaneNormalScale;
				break;
			}
			openPlaneT.localPosition = Vector3.Slerp(startingPos, openPlaneNormalPosition, percentage);
			openPlaneT.localScale = Vector3.Slerp(startingScale, openPlaneNormalScale, percentage);
			yield return null;
		}
		
		// Clearing both fields last lets the next click open a plane and lets Update watch a movie
		// again.
		openPlaneT = null;
		closingPlane = false;
	}

	/// <summary>
	/// MenuController checks this before closing the extras panel itself.
	/// </summary>
	public bool ReadyToClose () {
		return openPlaneT==null;
	}
	
}
