/*
 * Plays a logo splash and then loads nextLevel. Start hides the material by zeroing its alpha. For
 * each logo in turn, DisplayLogos waits, fades alpha in over fadeInTime, holds, fades it out and
 * waits again. After each fade, alpha is set to exactly 1 or 0, because the last frame of the loop
 * usually stops short of the end value.
 */
using UnityEngine;
using System.Collections;

public class ShowLogos : MonoBehaviour {

	[System.Serializable]
	public class Logo
	{
		public Texture2D texture;
		public float waitBeforeFadeInTime;
		public float fadeInTime;
		public float waitBetweenFadesTime;
		public float fadeOutTime;
		public float waitAfterFadeOutTime;
	}
	
	public Renderer logoRenderer;
	Material mat;
	public Logo[] logos;
	
	public string nextLevel;

	IEnumerator Start ()
	{
		
		mat = logoRenderer.material;
		
		Color c = mat.color;
		c.a = 0;
		mat.color = c;
		
		yield return StartCoroutine(DisplayLogos());
		
		Application.LoadLevel(nextLevel);
	}
	
	IEnumerator DisplayLogos()
	{
		for(int i = 0; i < logos.Length; i++)
		{
			Logo logo = logos[i];
			mat.mainTexture = logo.texture;
			
			yield return new WaitForSeconds(logo.waitBeforeFadeInTime);
			
			float startTime = Time.time;	
			Color color = mat.color;
			while(Time.time - startTime < logo.fadeInTime)
			{
				// Alpha is the elapsed fraction: 0.5 s into a 2 s fade gives 0.25. A fade time of
				// 0 skips the loop and jumps straight to full alpha.
				color.a = (Time.time - startTime) / logo.fadeInTime;
				mat.color = color;

				yield return null;
			}	
			color.a = 1;
			mat.color = color;
			
			yield return new WaitForSeconds(logo.waitBetweenFadesTime);

			startTime = Time.time;
			while(Time.time - startTime < logo.fadeOutTime)
			{
				// Mirrors the fade-in, so 0.5 s into a 2 s fade-out gives 0.75.
				color.a = 1.0f - (Time.time - startTime) / logo.fadeOutTime;
				mat.color = color;

				yield return null;
			}
			color.a = 0;
			mat.color = color;
			
			yield return new WaitForSeconds(logo.waitAfterFadeOutTime);
		}
	}
	

}
