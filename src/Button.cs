/*
 * Shows a button's state by switching its renderer material's main texture between pressedTexture
 * and normalTexture.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	public enum ButtonStates {normal, pressed}
	
	public string action;
	public Texture2D normalTexture;
	public Texture2D pressedTexture;
	
	public void SetState(ButtonStates state) {
		renderer.material.mainTexture = (state == ButtonStates.pressed) ? pressedTexture : normalTexture;
	}
}
