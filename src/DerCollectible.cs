/*
 * Implements the ball that players carry and score with, switching it between a free physics
 * object and a carried one. GotGrabbed makes it kinematic with no collider and swaps in carried
 * materials; GotDropped undoes every part of that and can throw it sideways. Respawn and the
 * delayed respawn after GotConsumed both end in GotDropped, so a respawned ball always starts
 * uncarried. After a dash drop, the static lastDashHit time and Update work together: collisions
 * between the Crumball and Players layers stay off until grabAfterDashDelay has passed.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class DerCollectible : Collectible
{
    private Rigidbody rigidbody;
    private Collider collider;
    /// <summary>
    /// Copy of timeleft taken in Start. GotConsumed restores timeleft to this value.
    /// </summary>
    private float initialTime;

    [Tooltip("The crumblls respawn delay time (in seconds).")]
    [SerializeField]
    float respawnDelay;

    [SerializeField]
    [Tooltip("The AudioSource to play the sound effects on.")]
    AudioSource audioSource;
    [Tooltip("The sound to play after the crumball was picked up by a player.")]
    [SerializeField]
    AudioClip pickupSound;

    [SerializeField]
    [Tooltip("The effect to spawn after the crumball disappears (respawns).")]
    GameObject disappearEffectPrefab;
    [Tooltip("The effect to spawn after when the crumball respawns.")]
    [SerializeField]
    GameObject spawnEffectPrefab;
    [Tooltip("The particle system which spawns the crumbs.")]
    [SerializeField]
    ParticleSystem crumbParticleSystem;

    [SerializeField]
    [Tooltip("The material to use when the crumball is carried by a player.")]
    Material carriedMaterial;
    [Tooltip("The mesh renderer of the crumball.")]
    [SerializeField]
    MeshRenderer crumballRenderer;
    /// <summary>
    /// Captured from the renderer in Awake before any swap, so GotDropped can put the uncarried
    /// look back.
    /// </summary>
    private Material defaultMaterial;

    [SerializeField]
    [Tooltip("The material to use for the ring when the crumball is carried by a player.")]
    Material carriedRingMaterial;
    [Tooltip("The mesh renderer of the crumballs ring.")]
    [SerializeField]
    MeshRenderer crumballRingRenderer;
    private Material defaultRingMaterial;

    [Tooltip("The particle systems which plays when the crumball is not carried by a player.\nAssigned particle systems emission rate will be set to 0.")]
    [SerializeField]
    ParticleSystem[] positionHighlightParticles;

    [SerializeField]
    [Tooltip("The particle systems which plays when the crumball is not carried by a player.\nAssigned GameObjects will be deactivated. Particle systems will immediately vanish.")]
    GameObject[] positionHighlightObjects;

    /// <summary>
    /// Where GotDropped puts the ball when it is dropped after its carrier died. It starts at the
    /// spawn point and is moved only by SetLastSafePosition.
    /// </summary>
    private Vector3 lastSafePosition;
    /// <summary>
    /// When set, each respawn picks its spot from this. When null, respawns reuse startPosition.
    /// </summary>
    public Func<Vector3> randomPositionGetter = null;
    public bool isCarried;
    Vector3 spawnRotation;

    public float timeleft = 1;
    Vector3 startPosition = Vector3.zero;

    [SerializeField]
    [Tooltip("The duration the crumball is not collectable after it got dropped due to a successfull dash.")]
    float grabAfterDashDelay = 1;
    /// <summary>
    /// Static, so one dash drop by any instance restarts the grace period for all of them. With the
    /// default -1, no drop has happened yet.
    /// </summary>
    static float lastDashHit = -1;

    [Tooltip("Determines the directional (x and z) force of the crumball after it got dropped due to a dash.")]
    [SerializeField]
    float dropForceFactor = 5;
    [SerializeField]
    [Tooltip("Determines the Y-force of the crumball after it got dropped due to a dash.")]
    float dropYForce = 5;

    public Game game
    {
        get;
        set;
    }

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
        if (crumbParticleSystem)
        {
            crumbParticleSystem.enableEmission = false;
        }

        defaultMaterial = crumballRenderer.material;
        defaultRingMaterial = crumballRingRenderer.material;

        // Kept so GotDropped can reset the ball upright whatever spin it picked up.
        spawnRotation = transform.eulerAngles;
    }

    void Start()
    {
        setupGraphics();

        // Only records a start when none is set yet. A respawn through randomPositionGetter
        // overwrites startPosition, and this check keeps Start from replacing it afterwards.
        if (startPosition == Vector3.zero)
        {
            startPosition = transform.position;
            lastSafePosition = startPosition;
            initialTime = timeleft;
        }
    }

    void Update()
    {
        if (!isCarried)
        {
            spinGraphics();
        }

        // While the dash grace period runs, crumball and player layers ignore each other so the
        // dashing player can't re-grab it at once. The layers are shared by every crumball, so the
        // last dash drop of any of them times it. After it expires this re-enables collision
        // every frame, globally for both layers; a grabAfterDashDelay of -1 disables the
        // re-enable.
        if (grabAfterDashDelay != -1 && Time.time > lastDashHit + grabAfterDashDelay)
        {
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Crumball"), LayerMask.NameToLayer("Players"), false);
        }
    }

    void OnKillzoneEnter()
    {
        Respawn();
    }

    /// <summary>
    /// Deactivates the whole object for respawnDelay seconds, then reactivates and repositions it.
    /// GotConsumed runs this on the Game component, because a coroutine owned by this object would
    /// stop when SetActive(false) runs.
    /// </summary>
    IEnumerator DelayedRespawn()
    {
        gameObject.SetActive(false);

        yield return new WaitForSeconds(respawnDelay);

        gameObject.SetActive(true);

        DoInternalRespawning();
        PlaySpawnEffect();
    }

    /// <summary>
    /// Immediate respawn with no delay, used when the ball enters a killzone. It plays the
    /// disappear effect at the old spot and the spawn effect at the new one.
    /// </summary>
    public void Respawn()
    {
        PlayDisappearEfect();

        DoInternalRespawning();
        PlaySpawnEffect();
    }

    private void DoInternalRespawning()
    {
        if (randomPositionGetter != null)
        {
            Vector3 randomPosition = randomPositionGetter();
            transform.position = randomPosition;
            startPosition = randomPosition;

            // Velocity is cleared only on this branch. The fixed-position branch keeps whatever
            // velocity the body had.
            rigidbody.velocity = Vector3.zero;
        }
        else
        {
            transform.position = startPosition;
        }

        // Passing no direction resets the carried state, visuals and rotation without throwing the
        // ball or touching the layer collisions.
        GotDropped(false, null);
    }

    public void GotGrabbed()
    {
        isCarried = true;

        rigidbody.isKinematic = true;
        // Disabling the collider and making the body kinematic let it follow the carrier without
        // physics pushing back.
        collider.enabled = false;

        if (crumbParticleSystem)
        {
            crumbParticleSystem.enableEmission = true;
        }

        PlaySound(pickupSound);

        if (positionHighlightParticles != null)
        {
            foreach (ParticleSystem particles in positionHighlightParticles)
            {
                particles.enableEmission = false;
            }
        }

        if (positionHighlightObjects != null)
        {
            foreach (var obj in positionHighlightObjects)
            {
                obj.SetActive(false);
            }
        }

        crumballRenderer.material = carriedMaterial;
        crumballRingRenderer.material = carriedRingMaterial;
    }

    /// <summary>
    /// Reverses GotGrabbed. A non-null direction is the dash that knocked the ball loose.
    /// </summary>
    public void GotDropped(bool droppedAfterDeath, Vector3? direction = null)
    {
        isCarried = false;

        rigidbody.isKinematic = false;
        collider.enabled = true;

        if (direction != null)
        {
            // Random.Range(0, 2) gives 0 or 1, so the turn is +π/2 or -π/2 with equal odds. With
            // the defaults, a direction of (1,0,0) ends up as speed 5 along ±Z plus 5 upward. The
            // length of direction does not matter because of the normalize, and a purely vertical
            // direction gives only the upward part.
            Vector3 dropVector = ((Vector3) direction).RotateAroundY(Mathf.PI * (UnityEngine.Random.Range(0, 2) == 1 ? .5f : -.5f));
            dropVector.y = 0;
            dropVector = dropVector.normalized * dropForceFactor;
            dropVector.y = dropYForce;

            rigidbody.velocity = dropVector;

            // Starts the grace period that Update ends once grabAfterDashDelay has passed since
            // lastDashHit.
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("Crumball"), LayerMask.NameToLayer("Players"), true);
            lastDashHit = Time.time;
        }

        if (crumbParticleSystem)
        {
            crumbParticleSystem.enableEmission = false;
        }

        if (droppedAfterDeath)
        {
            // Runs after any dash velocity is set, so a ball dropped on death is moved to the safe
            // spot but may still carry that velocity.
            transform.position = lastSafePosition;
        }

        if (positionHighlightParticles != null)
        {
            foreach (ParticleSystem particles in positionHighlightParticles)
            {
                particles.enableEmission = true;
            }
        }

        if (positionHighlightObjects != null)
        {
            foreach (var obj in positionHighlightObjects)
            {
                obj.SetActive(true);
            }
        }

        crumballRenderer.material = defaultMaterial;
        crumballRingRenderer.material = defaultRingMaterial;

        transform.eulerAngles = spawnRotation;
    }

    /// <summary>
    /// Puts timeleft back to its start value and clears isCarried right away. The physics and
    /// visual reset happens later, inside DelayedRespawn.
    /// </summary>
    public void GotConsumed()
    {
        PlayDisappearEfect();

        game.StartCoroutine(DelayedRespawn());

        timeleft = initialTime;
        isCarried = false;
    }

    private void PlayDisappearEfect()
    {
        if (disappearEffectPrefab != null)
        {
            GameObject obj = GameObject.Instantiate(disappearEffectPrefab);
            obj.transform.position = transform.position;
        }
    }

    private void PlaySpawnEffect()
    {
        if (spawnEffectPrefab)
        {
            GameObject obj = GameObject.Instantiate(spawnEffectPrefab);
            obj.transform.position = transform.position;
        }
    }

    public void SetLastSafePosition(Vector3 position)
    {
        lastSafePosition = position;
    }

    /// <summary>
    /// Does nothing when either the clip or the source is unassigned.
    /// </summary>
    private void PlaySound(AudioClip clip)
    {
        if (clip != null && audioSource != null)
        {
            audioSource.PlayOneShot(clip);
        }
    }
}
