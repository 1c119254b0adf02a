/*
 * A collectible trigger whose parent expires after lifetime seconds. A collider tagged Player
 * receives pickupType and the optional sound plays before the parent is destroyed.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
	void Awake()
	{
		Destroy(this.transform.parent.gameObject, lifetime);
	}
	
	void OnTriggerEnter(Collider col) {
		
		if(col.tag.Equals("Player")) {
			col.GetComponent<Player>().PickupObtained(pickupType);
			
			if(pickupAudioClip != null)
			AudioSource.PlayClipAtPoint(pickupAudioClip, transform.position);
			
			Destroy(transform.parent.gameObject);
		}
		
	}
	
	public enum PickupType {charge, biggerBasic, special, health};
	public PickupType pickupType;
	
	public float lifetime;
	
	public AudioClip pickupAudioClip;
}
