/*
 * Tells any collider entering or leaving this trigger to run OnKillzoneEnter or OnKillzoneExit;
 * receivers without them are ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class Killzone : MonoBehaviour {
  void OnTriggerEnter(Collider entered) {
    entered.SendMessage("OnKillzoneEnter", SendMessageOptions.DontRequireReceiver);
  }

  void OnTriggerExit(Collider entered) {
    entered.SendMessage("OnKillzoneExit", SendMessageOptions.DontRequireReceiver);
  }
}
