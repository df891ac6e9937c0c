/*
 * Makes the particle emission follow the button's interactable state. It is checked on Awake,
 * Start, OnEnable and every frame, so it follows the button within one frame. With no button
 * assigned, particles always emit.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ParticleSystem))]
public class BindParticlesToInteractibility : MonoBehaviour {

	new private ParticleSystem particleSystem;

	[Tooltip("The button to check the interacitibily.")]
	[SerializeField]
	private Button button;

	/// <summary>
	/// A missing button counts as interactable, so particles keep emitting.
	/// </summary>
	private bool isButtonInteractible { get { return button == null || button.interactable; } }

	// Use this for initialization
	void Awake () {
		particleSystem = GetComponent<ParticleSystem> ();
		CheckInteractibility ();
	}

	void Start () {
		CheckInteractibility ();
	}

	void OnEnable () {
		CheckInteractibility ();
	}

	void Update () {
		CheckInteractibility ();
	}
	
	private void CheckInteractibility() {
		particleSystem.enableEmission = isButtonInteractible;
	}

}
