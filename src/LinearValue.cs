/*
 * A serializable value that moves at a constant rate per second, clamped between minValue and
 * maxValue, with raw, rounded and floored reads.
 */
using UnityEngine;

[System.Serializable]
public class LinearValue {
	
	public float originalValue;
	
	/// <summary>
	/// Being private, this field is not serialized, so an instance set up in the inspector needs
	/// Init or Reset to load originalValue.
	/// </summary>
	private float currentValue;
	
	public float changePerSec;
	
	public float minValue, maxValue;
	
	public LinearValue(float _originalValue, float _changePerSec, float _minValue, float _maxValue) {
		originalValue = currentValue = _originalValue;
		changePerSec = _changePerSec;
		minValue = _minValue;
		maxValue = _maxValue;
	}
	
	public int CurrentValueInt {
		get {return Mathf.RoundToInt(currentValue);}
	}
	
	public int CurrentValueFloorInt {
		get {return Mathf.FloorToInt(currentValue);}
	}
	
	public float CurrentValue {
		get {return currentValue;}
	}
	
	public void Init() {
		currentValue = originalValue;
	}
	
	public void UpdateValue(float deltaTime) {
		// Example: changePerSec 2 with deltaTime 0.5 adds 1, and the clamp then keeps the result
		// within range.
		currentValue += changePerSec * deltaTime;
		currentValue = Mathf.Clamp(currentValue, minValue, maxValue);
	}

	public void Reset() {
		currentValue = originalValue;
	}
}
