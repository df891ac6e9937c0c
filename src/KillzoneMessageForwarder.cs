/*
 * Passes killzone enter and exit messages on to forwardTarget. DontRequireReceiver lets the target
 * ignore either message.
 */
using UnityEngine;

public class KillzoneMessageForwarder : MonoBehaviour
{
    #region public variables

    [SerializeField]
    [Tooltip("The gameobject to forward the killzone enter and exit messages to.")]
    GameObject forwardTarget;

    #endregion


    #region monobehaviour methods

    void OnKillzoneEnter()
    {
        forwardTarget.SendMessage("OnKillzoneEnter", SendMessageOptions.DontRequireReceiver);
    }

    void OnKillzoneExit()
    {
        forwardTarget.SendMessage("OnKillzoneExit", SendMessageOptions.DontRequireReceiver);
    }
    #endregion
}
