/*
 * Places the camera a given distance behind a focus point along its own forward axis and eases it
 * there each frame in unscaled time. SetFocusPosition stores each new target and advances a shake
 * intensity that Shake raises. The first call, or any call while instantInterpolation is set,
 * snaps the camera straight to the target.
 */
using UnityEngine;
public class CameraPositionInterpolator : MonoBehaviour {
	private Transform _transform;
	private bool initialPositionAssigned = false;

	private Vector3 targetFocusPosition;
	private float targetDistance;
	private Vector3 targetCameraPosition;
	private Vector3 currentCameraPosition;

	private float currentAngle;
	private float targetAngle;

	private float targetShakeIntensity;
	private float currentShakeIntensity;

	[SerializeField][Tooltip("The interpolation factor.\nA higher value indecates a faster interpolation, a lower one indecates a slower interpoltion.\n0 indecates no interpolation at all.")]
	private float interpolationFactor = 1.0f;
	[SerializeField][Tooltip("The positive change of shake intensity in units per second.\nA higher Value indicates a faster and thus a shorter acceleration.")]
	private float shakeIntensityAcceleration = 1.0f;
	[Tooltip("The negative change of shake intensity in units per second.\nA higher Value indicates a faster and thus a shorter decceleration.")][SerializeField]
	private float shakeIntensityDecceleration = 0.1f;

	public bool instantInterpolation {
		get; set;
	}
	private void Awake () {
		_transform = transform;
	}
	private void Update () {
		// Slerp's t is unscaledDeltaTime times interpolationFactor, clamped to 1; at 60 fps with
		// factor 1, about a sixtieth of the remaining gap closes per frame, and factor 0 holds the
		// camera still.
		currentCameraPosition = Vector3.Slerp(currentCameraPosition, targetCameraPosition, Time.unscaledDeltaTime * interpolationFactor);

		_transform.position = currentCameraPosition;
	}

	public void SetFocusPosition (Vector3 focusPosition, float distance) {
		if(currentShakeIntensity < targetShakeIntensity) {
			float changeOverFrame = Time.unscaledDeltaTime * shakeIntensityAcceleration;
			// On overshoot, leftover time past the peak becomes decay at the deceleration rate and
			// the target drops to 0; e.g. current 0.9, target 1, step 0.2, rates 1 and 0.1 give
			// current 0.99.
			if(currentShakeIntensity + changeOverFrame >= targetShakeIntensity) {
				changeOverFrame -= targetShakeIntensity - currentShakeIntensity;
				changeOverFrame /= shakeIntensityAcceleration;
				changeOverFrame *= shakeIntensityDecceleration;

				currentShakeIntensity = targetShakeIntensity - changeOverFrame;

				targetShakeIntensity = 0.0f;
			} else {
				currentShakeIntensity += changeOverFrame;
			}
		}

		targetFocusPosition = focusPosition;
		targetDistance = distance;

		CalculateTargetCameraPosition();

		if(!initialPositionAssigned || instantInterpolation) {
			currentCameraPosition = targetCameraPosition;
			_transform.position = currentCameraPosition;
			initialPositionAssigned = true;
		}
	}
	void CalculateTargetCameraPosition () {
		Vector3 cameraOffset = _transform.rotation * new Vector3(0, 0, targetDistance);

		targetCameraPosition = targetFocusPosition - cameraOffset;
	}
	public void ResetPosition () {
		currentCameraPosition = targetCameraPosition;
		_transform.position = currentCameraPosition;
	}
	public void Shake (float intensity) {
		// While still ramping, intensities stack on the pending target; otherwise the new target
		// starts from the current intensity.
		if(targetShakeIntensity > currentShakeIntensity) {
			targetShakeIntensity += intensity;
		} else {
			targetShakeIntensity = currentShakeIntensity + intensity;
		}
	}
}
