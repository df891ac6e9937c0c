/*
 * Registers each serialized transform with the ZoomController on the same object at Start.
 * RequireComponent guarantees that controller exists.
 */
using UnityEngine;

[System.Obsolete]
[RequireComponent(typeof(ZoomController))]
public class _CameraAutoRegister : MonoBehaviour {

	[SerializeField]
	Transform[] registerObjects;

	// Use this for initialization
	void Start () {
		ZoomController zoomController = GetComponent<ZoomController> ();

		foreach (Transform trs in registerObjects) {
			zoomController.RegisterObject(trs);
		}
	}
}
