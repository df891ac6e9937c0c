/*
 * Keeps the registered transforms in view. Each frame, it drops destroyed entries, projects the
 * active ones onto the ground along camera rays, and boxes them in the camera's yaw frame with
 * padding. It then derives a focus point and distance that it passes to the
 * CameraPositionInterpolator.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(CameraPositionInterpolator))]
[RequireComponent(typeof(Camera))]
public class ZoomController : MonoBehaviour {

	private Transform _transform;
	private Camera _camera;
	private CameraPositionInterpolator _interpolator;

	private List<Transform> objects = new List<Transform> ();

	[SerializeField][Tooltip("The padding around the players.\nIn order for the players to see where they are walking towards, the camera needs to show more of the game world. This value defines how much additionally content is shown.")]
	private float padding = 3f;

	// Use this for initialization
	void Awake () {
		_transform = transform;
		_camera = GetComponent<Camera> ();
		_interpolator = GetComponent<CameraPositionInterpolator> ();
	}

	void Start() {
		CalculatePosition ();
	}
	
	// Update is called once per frame
	void Update () {
		AutoUnregisterInvalids ();
		CalculatePosition ();
	}

	private void AutoUnregisterInvalids () {
		// The loop runs backwards so that removing an entry does not skip the next one. Unity's
		// null check also catches transforms that have been destroyed.
		for(int i = objects.Count - 1; i >= 0; i--) {
			if(objects[i] == null || objects[i].gameObject == null) {
				UnregisterObject(objects[i]);
			}
		}
	}

	private void CalculatePosition() {

		float halfMathfPI = Mathf.PI * 0.5f;

		float halfFOV = _camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
		float angleX = _transform.eulerAngles.x * Mathf.Deg2Rad;
		float angleY = _transform.eulerAngles.y * Mathf.Deg2Rad;

		Bounds bounds = CalculateCameraRotatedSize (angleY);

		// Padding is added on both sides in x and z. With the default 3, a box grows by 6 each
		// way. With no active objects, the box is 6 by 6 around the origin.
		bounds.size = bounds.size + new Vector3 (padding * 2f, 0f, padding * 2f);

		float angleOffset = halfMathfPI - angleX;

		// sin(π/2 - pitch) is cos(pitch), so this is half the box depth scaled by the cosine of
		// the camera pitch.
		float halfPlaneDepth = Mathf.Sin (halfMathfPI - angleX) * bounds.size.z * 0.5f;
		// The depth vector is tilted about X by the pitch's complement. This gives an offset that
		// is added to the near corners below.
		Vector3 offset = new Vector3(0f, 0f, halfPlaneDepth * 2f).RotateAroundX(-angleOffset);

		// Two corners are built in the yaw-aligned frame, each with and without the offset. All
		// four are rotated back by -angleY into world space and averaged into the focus center.
		Vector3 topLeft = (-bounds.size * 0.5f + bounds.center).RotateAroundY(-angleY);
		Vector3 topLeftMiddleOffset = (-bounds.size * 0.5f + bounds.center + offset).RotateAroundY(-angleY);
		Vector3 bottomRight = (new Vector3 (bounds.size.x, 0f, -bounds.size.z) * 0.5f + bounds.center).RotateAroundY(-angleY);
		Vector3 bottomRightMiddleOffset = (new Vector3 (bounds.size.x, 0f, -bounds.size.z) * 0.5f + bounds.center + offset).RotateAroundY(-angleY);

		Vector3 center = (topLeft + bottomRight + topLeftMiddleOffset + bottomRightMiddleOffset) * 0.25f;

		// This is the distance at which half the box fits inside half the field of view. For
		// example, at 60° the tangent of 30° is about 0.577, so a width of 10 gives 5 / 0.577 ≈
		// 8.66.
		float distanceY = bounds.size.z * .5f / Mathf.Tan(halfFOV);
		float distanceX = bounds.size.x * .5f / Mathf.Tan(halfFOV);

		// The larger of the two distances wins so that both dimensions fit. It is then halved, so
		// 8.66 becomes 4.33 before being handed to the interpolator.
		float distance = Mathf.Max (distanceX, distanceY) * .5f;

		_interpolator.SetFocusPosition (center, distance);
	}

	private Bounds CalculateCameraRotatedSize(float cameraYAngle) {

		// Inactive objects stay registered but do not count toward the box.
		Transform[] activeAndRegisteredObjects = objects.Where (obj => obj.gameObject.activeInHierarchy).ToArray();

		if (activeAndRegisteredObjects.Length > 0) {
			// Each position is projected to the ground, then rotated by the camera's yaw so that
			// min and max give a box aligned with the camera.
			Vector3 planePosition = CalculatePositionOnPlane (activeAndRegisteredObjects [0].position).RotateAroundY (cameraYAngle);

			float minX = planePosition.x;
			float minZ = planePosition.z;
			float maxX = planePosition.x;
			float maxZ = planePosition.z;

			for (int i = 1; i < activeAndRegisteredObjects.Length; i++) {
				Vector3 planePosInner = CalculatePositionOnPlane (activeAndRegisteredObjects [i].position).RotateAroundY (cameraYAngle);

				if (planePosInner.x < minX) {
					minX = planePosInner.x;
				}
				if (planePosInner.x > maxX) {
					maxX = planePosInner.x;
				}
				if (planePosInner.z < minZ) {
					minZ = planePosInner.z;
				}
				if (planePosInner.z > maxZ) {
					maxZ = planePosInner.z;
				}
			}

			// The box lies flat, with center y and size y both 0.
			return new Bounds(new Vector3((maxX + minX) / 2f, 0f, (maxZ + minZ) / 2f), new Vector3(maxX - minX, 0, maxZ - minZ));
		}

		return new Bounds ();
	}

	private Vector3 CalculatePositionOnPlane(Vector3 position) {
		Vector3 posOffset = position - _camera.transform.position;
		// The offset from the camera is scaled until its vertical part equals the camera height,
		// which moves the point along the camera ray to y = 0. For example, with the camera at
		// (0,10,0) and a point at (2,5,0), the offset (2,-5,0) becomes (4,-10,0), which lands at
		// (4,0,0).
		posOffset = posOffset / Mathf.Abs (posOffset.y) * Mathf.Abs (_camera.transform.position.y);

		return _camera.transform.position + posOffset;
	}

	private Vector3 CalculateCameraRotatedCenter(float cameraYAngle) {
		float angleX = _transform.eulerAngles.x * Mathf.Deg2Rad;

		Vector3 cameraCenterOffset = new Vector3 (0, -Mathf.Sin (angleX), Mathf.Cos (angleX));
		cameraCenterOffset.x = Mathf.Sin (cameraYAngle) * cameraCenterOffset.z;
		cameraCenterOffset.z = Mathf.Cos (cameraYAngle) * cameraCenterOffset.z;

		return _transform.position + cameraCenterOffset / Mathf.Abs (cameraCenterOffset.y) * _transform.position.y;
	}

	public void RegisterObject(Transform objectTransform) {
		// Duplicates are ignored, so each transform appears once.
		if (!objects.Contains (objectTransform)) {
			objects.Add (objectTransform);
		}
	}

	public void UnregisterObject(Transform objectTransform) {
		if (objects.Contains (objectTransform)) {
			objects.Remove (objectTransform);
		}
	}

	/// <summary>
	/// The current focus is computed and handed over before the interpolator's reset is called.
	/// </summary>
	public void ResetPosition () {
		CalculatePosition ();
		_interpolator.ResetPosition ();
	}
}
