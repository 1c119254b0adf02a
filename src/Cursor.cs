/*
 * Hides the system cursor and draws cursorTexture through a GUITexture that tracks the mouse.
 * Mouse pixels are divided by the screen size because GUITexture positions use 0–1 viewport units.
 */
using UnityEngine;

[RequireComponent (typeof(GUITexture))]
public class Cursor : MonoBehaviour {

	public Texture2D cursorTexture;
	public bool visibleOnAwake;

	GUITexture gui;
	Transform t;
	
	void Awake ()
	{
		gui = guiTexture;
		t = transform;
		gui.texture = cursorTexture;
		gui.enabled = visibleOnAwake;
		Screen.showCursor = false;
		
		// move cursor on awake
		t.position = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, 0);
	}

	void Update ()
	{
		if (gui.enabled)
			t.position = new Vector3(	Input.mousePosition.x / Screen.width,
										Input.mousePosition.y / Screen.height,
										0);
	}
	

}
