/*
 * On each enable, plays one clip picked from the serialized array through the attached
 * AudioSource, skipping a null pick.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class AutoplayRandomSound : MonoBehaviour {
	private AudioSource source;
	[Tooltip("The sounds to pick a random sound out of.")]
	[SerializeField] private AudioClip[] sounds;
	private void Awake () {
		source = GetComponent<AudioSource>();
	}
	private void OnEnable () {
		AudioClip sound = sounds.GetRandom();
		if(sound)
			source.PlayOneShot(sound);
	}
}
