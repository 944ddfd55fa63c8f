/*
 * Pickup that grants the shield: when an object tagged "PlayerCollision" stays in its trigger, it
 * deactivates itself and calls EatProtection on the Character's PlayerController.
 */
using UnityEngine;

[System.Serializable]
public class Protection : MonoBehaviour
{
	private GameObject myGameObject;
	
	private PlayerController _playerController;
	
	public virtual void Awake()
	{
		myGameObject = gameObject;
		_playerController = GameObject.Find("Character").transform.GetComponent(typeof(PlayerController)) as PlayerController;
	}
	

	public virtual void OnTriggerStay(Collider other)
	{
		if(other.gameObject.tag == "PlayerCollision") {
			// Deactivated first so the pickup is consumed once and OnTriggerStay stops firing.
			myGameObject.active = false;
			
			_playerController.EatProtection();
		}
	}
}
