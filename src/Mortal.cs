/*
 * A base for killable objects, with protected health, a dead flag and an overridable Die that
 * logs.
 */
using UnityEngine;

public class Mortal : MonoBehaviour
{
	protected float health;
	protected bool dead;
	
	protected virtual void Die() {
		Debug.Log(gameObject.name + " died.");
	}
}
