/*
 * Reports each other player touching this trigger to the owning player, once per activation;
 * Activate resets the hit list and enables the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class PlayerDashCollider : MonoBehaviour
{

    [Tooltip ("The player this collider is assigned to.")]
    [SerializeField]
    PlayerController player;
    
    List<PlayerController> hittedPlayers = new List<PlayerController>();

    public void Activate()
    {
        // Clearing here lets the same players be hit again on the next activation.
        hittedPlayers.Clear();
        gameObject.SetActive(true);
    }
    public void Deactivate()
    {
        gameObject.SetActive(false);
    }
    void OnTriggerEnter(Collider collider) {
		PlayerController otherPlayer = collider.GetComponentInParent<PlayerController> ();
		// Skips the owner; the parent lookup lets a player's child colliders count.
		if (otherPlayer != null && !hittedPlayers.Contains(otherPlayer)&& otherPlayer != player) {
            hittedPlayers.Add(otherPlayer);
			player.HitOtherPlayer (otherPlayer);
        }
    }
}
