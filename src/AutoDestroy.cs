using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	float creationTime;
	[Tooltip("The delay in seconds until the GameObject is destroyed.")]
	[SerializeField]
	private float destructionDelay = 5f;

	// Use this for initialization
	void Start () {
		creationTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Counts from Start rather than creation, so the delay begins on the first frame the
		// object is active.
		if (Time.time > creationTime + destructionDelay) {
			Destroy(gameObject);
		}
	}

}
