/*
 * Each frame casts a ray from the mouse through cam and turns the hit into menu actions. Button
 * colliders are highlighted and fire their action on click. Clicks on other colliders, or on empty
 * space, go to MenuController. inputEnabled stops all of this, while buttonsEnabled only stops
 * button handling.
 */
using UnityEngine;

public class MenuGUIController : MonoBehaviour {
	public Camera cam;
	public Button[] buttons;
	
	MenuController menu;
	public bool inputEnabled = true;
	public bool buttonsEnabled = true;

	void Start () {
		menu = FindObjectOfType(typeof(MenuController)) as MenuController;
		SetButtonsToDefault();
	}
	
	void Update () {
		if (!inputEnabled)
			return;
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		RaycastHit hitInfo = new RaycastHit();

		if (Physics.Raycast(ray, out hitInfo)) {
			if (buttonsEnabled)
				CheckButtons(hitInfo.collider);
			// Non-button hits reset highlights and pass clicks on; button hits are handled only by
			// CheckButtons, so while buttonsEnabled is false they do nothing.
			if (!hitInfo.collider.GetComponent<Button>()) {
				SetButtonsToDefault();
				if (Input.GetMouseButtonDown(0))
					menu.DoColliderAction(hitInfo.collider);
			}
		}
		else {
			SetButtonsToDefault();
			if (Input.GetMouseButtonDown(0))
				menu.DoHitNothing();
		}
	}
	
	void SetButtonsToDefault() {
		foreach (Button button in buttons)
			button.SetState(Button.ButtonStates.normal);
	}
	
	void CheckButtons(Collider col) {
		Button button = col.GetComponent<Button>();
		if (button==null)
			return;
		SetButtonsToDefault();
		button.SetState(Button.ButtonStates.pressed);
		if (Input.GetMouseButtonDown(0)) {
			menu.DoButtonAction(button.action);
			SetButtonsToDefault();
		}
	}
	
	public void SetInputEnabled (bool enabled) {
		inputEnabled = enabled;
	}
	
	public void SetButtonsEnabled (bool enabled) {
		buttonsEnabled = enabled;
	}
	
}
