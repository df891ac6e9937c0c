/*
 * Turns the camera rotater's rotation back on whenever this component is enabled.
 */
using UnityEngine;

public class ActivateCameraRotation : MonoBehaviour {

	[SerializeField][Tooltip("The camera rotater to enable")]
	CameraRotater cameraRotater;

	void OnEnable()
	{
		cameraRotater.rotating = true;
	}
}
