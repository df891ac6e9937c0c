using UnityEngine;

public class ApplyRotation : MonoBehaviour
{
    /// <summary>
    /// Hides the inherited transform property with a cached reference that is filled in Start.
    /// </summary>
    new private Transform transform;
	[Tooltip("The transform with the rotation to use.")]
    [SerializeField]
    private Transform copiedFrom;

    // Use this for initialization
	void Start () {
		transform = GetComponent<Transform> ();
	}

    //usually you would use update, but the cameras rotation is always changed in the LateUpdate.
	void LateUpdate () {
		// A null source leaves the current rotation untouched instead of throwing.
		if (copiedFrom != null) {
            transform.rotation = copiedFrom.rotation;
		}
    }

    public void SetRotationTransform(Transform copiedFrom)
    {
        this.copiedFrom = copiedFrom;
    }
}
