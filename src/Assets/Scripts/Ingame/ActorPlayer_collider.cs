/*
 * Forwards trigger enter and stay events from a child collider to the ActorPlayer on its parent,
 * caching that lookup after the first success.
 */
using UnityEngine;

public class ActorPlayer_collider : MonoBehaviour {
	ActorPlayer parentPlayer;
	void OnTriggerEnter(Collider other) {
		if(!parentPlayer) parentPlayer = transform.parent.GetComponent<ActorPlayer>();
		if(parentPlayer)parentPlayer.OnTrigger(other);
		
	}   
	void OnTriggerStay(Collider other) {
		if(!parentPlayer) parentPlayer = transform.parent.GetComponent<ActorPlayer>();
		if(parentPlayer)parentPlayer.OnTriggerStay(other);
		
	}         
}
