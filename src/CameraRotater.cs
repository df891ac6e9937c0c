/*
 * Spins the camera around the world Y axis, speeding up to a capped rate. It keeps the
 * CameraPositionInterpolator's instantInterpolation flag equal to the rotating state. Stopping the
 * rotation snaps the yaw back to the angle read in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(CameraPositionInterpolator))]
public class CameraRotater : MonoBehaviour {

	/// <summary>
	/// startAngle is the yaw in degrees at Awake. currentRotationSpeed is in degrees added per
	/// frame.
	/// </summary>
	private float startAngle, currentAngle, currentRotationSpeed;

	private CameraPositionInterpolator interpolator;

	[Tooltip("The maximum rotation speed of the camera, if the rotation is active.")]
	[SerializeField]
	private float maxRotationSpeed = 0.1f;

	[Tooltip("The acceleration of the rotation speed.")]
	[SerializeField]
	private float rotationAcceleration = 0.02f;

	private bool _rotating = true;
	public bool rotating
	{
		get
		{
			return _rotating;
		}
		set
		{
			// The state only changes on a real transition, so setting false twice does not reset
			// anything a second time.
			if(value != rotating)
			{
				_rotating = value;

				if(!_rotating)
				{
					currentAngle = startAngle;
					Vector3 eulerAngles = transform.eulerAngles;
					eulerAngles.y = startAngle;
					transform.eulerAngles = eulerAngles;

					currentRotationSpeed = 0;
				}

				// While rotating, the interpolator is switched to instant interpolation. It is
				// switched back when rotation stops.
				interpolator.instantInterpolation = _rotating;
			}
		}
	}
	
	// Use this for initialization
	void Awake () {
		interpolator = GetComponent<CameraPositionInterpolator> ();
		interpolator.instantInterpolation = rotating;

		startAngle = transform.eulerAngles.y;
		currentAngle = startAngle;
	}
	
	// Update is called once per frame
	void Update () {
		if(rotating)
		{
			if(currentRotationSpeed < maxRotationSpeed)
			{
				// The acceleration is scaled by frame time, but the speed is applied once per
				// frame. With the defaults 0.02 and 0.1, the cap is reached after 5 seconds.
				currentRotationSpeed += rotationAcceleration * Time.deltaTime;

				if(currentRotationSpeed >= maxRotationSpeed)
				{
					currentRotationSpeed = maxRotationSpeed;
				}
			}
			else if(currentRotationSpeed > maxRotationSpeed)
			{
				currentRotationSpeed = maxRotationSpeed;
			}

			currentAngle += currentRotationSpeed;

			// This wraps the yaw into (-180, 180]. For example, 180.05 becomes -179.95.
			if(currentAngle > 180f) {
				currentAngle -= 360;
			}

			Vector3 eulerAngles = transform.eulerAngles;
			eulerAngles.y = currentAngle;
			transform.eulerAngles = eulerAngles;
		}
	}
}
