/*
 * Links a prefab to a value range; both endpoints are excluded.
 */
using UnityEngine;

[System.Serializable]
public class RandomDropRange
{
	public Vector2 range;
	public GameObject prefab;
	
	public bool IsInsideRange(float val)
	{
		return val > range.x && val < range.y;
	}
}
