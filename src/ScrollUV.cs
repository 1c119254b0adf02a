/*
 * Scrolls the material's texture offset on the chosen axes, wrapping each unit using Time.time ×
 * speed modulo 1. Axes that are not chosen keep their current offset.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour {

	public float scrollSpeedX;
	public float scrollSpeedY;
	public bool scrollX;
	public bool scrollY;

	Material mat;

	void Awake ()
	{
		mat = renderer.material;
	}

	void Update ()
	{
		float offsetX = (scrollX) ? (Time.time * scrollSpeedX % 1f) : mat.mainTextureOffset.x;
		float offsetY = (scrollY) ? (Time.time * scrollSpeedY % 1f) : mat.mainTextureOffset.y;
		mat.mainTextureOffset = new Vector2 (offsetX, offsetY);
	}

}
