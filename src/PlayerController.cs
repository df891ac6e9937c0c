using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
  //
  // Fields
  //

#pragma warning disable CS0649
  [SerializeField, Tooltip("The transform with the players rotation.")]
  Transform rotationTransform;
  [Tooltip("The AudioSource component to use to play the players sounds."), SerializeField]
  public AudioSource audioSource;
  public Text collectibles;
  ParameterizedText scoreText;
  public GameObject collectiblePrefab;
  public Camera playerCamera;
  public ShakeController shakeController;
  public Transform playerGraphics;
  public GameObject coloredObject;

  Rigidbody rigidbody;
  Animator animator;

  [SerializeField, Tooltip("The particle system that spawns particles while the player walks around.")]
  ParticleSystem walkdustParticleSystem;

  public float speed = 5.0f;
  public float jumpHeight = 1.0f;
  public float gravity = 20.0f;
  public float speedModifier = 1.0f;

  float walkdustRate;
  AudioClip walkSound;
  float nextWalkSoundStep;

  Vector3 jumpforce = Vector3.up;

  [SerializeField, Tooltip("Determines the walk dust particle systems emission rate based on the movement speed of the character.")]
  AnimationCurve walkdustRateScale;
  [SerializeField, Tooltip("The prefab to instantiate when the player spawned.")]
  GameObject spawnEffectPrefab;
  [SerializeField, Tooltip("The time in seconds to wait before a player will be respawned.")]
  float playerRespawnDelay;

  Vector3 spawnPosition;

  int playerNumber;

  [SerializeField, Tooltip("The parent for the crumball while being carried around.")]
  Transform crumballParent;

  float stunTimer = 0.0f;
  public float stunTime = 2.0f;

  public float knockbackForce = 10.0f;

  float tackleCooldownTimer = 0.0f;
  public float tackleCooldown = 1.0f;

  public float speedModMultiplyer = 1.0f;

  public ParticleSystem dasheffect;
  public ParticleSystem jumpeffect;
  public ParticleSystem landeffect;
  public ParticleSystem collecteffect;
  public ParticleSystem dashreload;
  public ParticleSystem attentioneffect;

  [SerializeField]
  float dashScreenShakeIntensity = 1f;
  [SerializeField]
  float dashScreenShakeSpeed = 1f;
  [SerializeField]
  float dashScreenShakeDuration = 1f;

  [SerializeField]
  float dashCrumScreenShakeIntensity = 1f;
  [SerializeField]
  float dashCrumScreenShakeSpeed = 1f;
  [SerializeField]
  float dashCrumScreenShakeDuration = 1f;

  [SerializeField]
  float dieScreenShakeIntensity = 1f;
  [SerializeField]
  float dieScreenShakeSpeed = 1f;
  [SerializeField]
  float dieScreenShakeDuration = 1f;

  float stunAnimationTime = 1f;
  float stunAnimationInvincibilityFraction = 0.5f; // using last 50% of the fraction, a player can be stunned, again

  public enum CollectibleType {
    Normal,
    Der
  }

  string pickUpButton;
  string horizontalAimAxis;
  string verticalAimAxis;

  DerCollectible derCollectible;
  
  [SerializeField, Tooltip("The prefab for the score change label.")]
  GameObject scoreChangeLabelPrefab;
  [Tooltip("The container for the score change labels."), SerializeField]
  Transform scoreChangeLabelContainer;

  float stunAnimationTimer;

  int collectedCollectibles = 0;
  public float storedCollectibles;

  /// <summary>
  /// Determines the current score of the payer.
  /// The semantics of this are unspecified - it currently represents the number of stored collectibles.
  /// </summary>
  public float score {
    get { return storedCollectibles; }
  }

  bool isDashing {
    get { return (dashStart >= 0f); }
  }

  bool isStunned {
    get { return (stunTimer > 0f); }
  }

  bool canDash {
    get { return !isDashing && derCollectible == null && tackleCooldownTimer <= 0f; }
  }

  string jumpButton;
  string tackleButton;
  string throwButton;
  string horizontalAxis;
  string verticalAxis;

  [SerializeField, Tooltip("The maximum speed during the players dash in ingame units per second.")]
  float dashMaxSpeed = 12f;
  [Tooltip("The duration of a dash."), SerializeField]
  float dashDuration = 0.5f;
  [SerializeField, Tooltip("Defines the scaling of the dash movement.")]
  AnimationCurve dashMovementScale;

  float dashStart = -1.0f;
  Vector3 dashDirection;

  [Tooltip("The child GameObject that contains the collider, used for the dash detection."), SerializeField]
  PlayerDashCollider dashCollider;
  bool stunnedOtherPlayer = false;

  Vector3 lastMovementInput;

  public Game.PlayerInformations infos { get; private set; }

  bool onGround = true;
  bool onGroundDirty = true;
  AudioClip jumpSound;
  AudioClip dashSound;
  AudioClip gotHitSound;
  [Tooltip("The set of sounds to play one from, when the player grabs the crumball."), SerializeField]
  AudioClip[] crumballGrabSounds;

  bool isOnGround {
    get {
      if (onGroundDirty) {
        onGround = Physics.Raycast(new Ray(transform.position, Vector3.down), 0.6f);
        onGroundDirty = false;
      }
      return onGround;
    }
  }

  [SerializeField]
  SkinnedMeshRenderer meshRenderer;

  Game game;
  [Tooltip("The GameObjects to active when the players leads the game - has the highest current score."), SerializeField]
  GameObject[] leadingHighlighters;
  bool _isLeading = false;
  public bool isLeading {
    get { return _isLeading; }
    set {
      if (value != _isLeading) {
        if (infos.leadingParticleSystems != null) {
          infos.leadingParticleSystems.SetEmisionEnabled(value);
        }
        if (leadingHighlighters != null) {
          leadingHighlighters.SetAllActive(value);
        }
        _isLeading = value;
      }
    }
  }
  #pragma warning restore CS0649

  //
  // Methods
  //

  void Start() {
    spawnPosition = transform.position;
    updateUI();
    rigidbody = GetComponent<Rigidbody>();

    // in context of the prefab, this is a child - but
    // we want to access the animator on the object itself
    animator = playerGraphics.GetComponentInChildren<Animator>();

    SetupJumpForce();
    SetupInputStrings();

    Instantiate(spawnEffectPrefab, transform.position, Quaternion.identity);

    if(walkdustParticleSystem != null) {
      walkdustRate = walkdustParticleSystem.emissionRate;
      walkdustParticleSystem.emissionRate = 0;
    }

    dashCollider.Deactivate();
  }

  public void Initialize(Game game, int playerIndex, Game.PlayerInformations infos, ParameterizedText scoreText, Camera camera, ShakeController shakeControllerComponent) {
    this.game = game;
    this.infos = infos;

    shakeController = shakeControllerComponent;

    if(meshRenderer != null) {
      if(infos.meshMaterial != null) {
        meshRenderer.material = infos.meshMaterial;
      }
      if (coloredObject != null) {
        coloredObject.GetComponent<MeshRenderer>().material.color = infos.color;
      }
    } else {
      Debug.LogError("There is no SkinnedMeshRenderer assigned to the PlayerController script! (The changes should be applied to the player prefab.");
    }

	this.scoreText = scoreText;

    playerNumber = playerIndex;
    if(camera != null) {
      this.playerCamera = camera;
      if (scoreChangeLabelContainer) {
        scoreChangeLabelContainer.SendMessage("SetRotationTransform", camera.transform, SendMessageOptions.DontRequireReceiver);
      }
    }
    walkSound = infos.walkSound;
    jumpSound = infos.jumpSound;
    dashSound = infos.dashSound;
    gotHitSound = infos.gotHitSound;
    isLeading = true;
    isLeading = false;
  }

  public void LookAt(Vector3 lookAt) {
    Vector3 ownPos = transform.position;
    ownPos.y = 0;
    lookAt.y = 0;
    Vector3 direction = lookAt - ownPos;
    float angle = Vector3.Angle(Vector3.forward, direction);
    if(Vector3.Dot(Vector3.left, direction) > 0) {
      angle = -angle;
    }
	playerGraphics.eulerAngles = new Vector3(0, angle, 0);
  }

  public void GameStarted() {
  }


  // Called every frame
  void Update() {
    if (game.isRunning) {
      updateCooldowns();

      if (derCollectible && derCollectible.timeleft > 0.0f) {
        consumeDerCollectible(Time.deltaTime);
      }

      if ((stunAnimationTimer <= 0f) ||
          (isOnGround && ((stunAnimationTime - stunAnimationTimer) / stunAnimationTime) > stunAnimationInvincibilityFraction && animator.GetBool("stun"))) {
        animator.SetBool("stun", false);
      }

      if(isDashing) {
        float timeSinceDashStart = Time.time - dashStart;
        if (timeSinceDashStart < dashDuration) {
          if (!stunnedOtherPlayer) {
            float dashFraction = timeSinceDashStart / dashDuration;
            rigidbody.velocity = dashDirection * dashMaxSpeed * dashMovementScale.Evaluate(dashFraction);
          }
        } else {
          dashStart = -1.0f;
          animator.SetBool("dash", false);
          tackleCooldownTimer = tackleCooldown;
          dashCollider.Deactivate();
        }
      }

      if (!isStunned) {
        updatePosition();

        if (!isDashing) {
          if (Input.GetButtonDown(jumpButton)) {
            jump();
            GetComponent<Animation>().Stop("Armature|Jump");
          } else if (Input.GetButtonDown(tackleButton)) {
            Dash();
          } else if (Input.GetButtonDown(throwButton)) {
            throwCollectible();
          }
        }
      }
    }
  }

  void FixedUpdate() {
    // Applying gravity in FixedUpdate to make sure it is applied at a constant rate
    applyGravity();
  }

  void OnCollisionEnter(Collision other) {
    if(animator.GetBool("jumping")) {
      animator.SetBool("jumping", false);
      landeffect.Play();
    }
    DerCollectible derCollectible = other.gameObject.GetComponent<DerCollectible>();
    bool handledPickup = false;
    if(derCollectible || other.collider.tag == "Collectible") {
      if(!GameInfo.buttonToPickUp || Input.GetButton(pickUpButton)) {
        if (GameInfo.allowAirbornePickup || isOnGround) {
          if(derCollectible == null || !derCollectible.isCarried) {
            animator.SetBool("holdCrum", true);
            if (derCollectible != null) {              //PICKUP DER
              this.derCollectible = derCollectible;
              this.derCollectible.transform.parent = crumballParent;
              this.derCollectible.transform.localPosition = Vector3.zero;
              this.derCollectible.GotGrabbed();
              meshRenderer.material = infos.crumballCarriedMeshMaterial;
              collecteffect.Play();
              attentioneffect.Play();
              PlaySound(crumballGrabSounds.GetRandom());
            } else {                                                        // PICKUP NORMAL
              if (GameInfo.gameMode == GameInfo.GameMode.Base) {
                addCollectibles(1);
                Destroy(other.gameObject);
              } else {
                addStoredCollectibles(1);
                Destroy(other.gameObject);
              }
            }
          }
          handledPickup = true;
        }
      }
    }

    if(!handledPickup && other.collider.tag == "Projectile") {
      if (GameInfo.throwMeansStun && (!GameInfo.invulnerableWhenStunned || stunTimer <= 0)) {
        if(GameInfo.loseThrownCollectibesMode == GameInfo.LoseThrownCollectibesMode.Always
           || GameInfo.loseThrownCollectibesMode == GameInfo.LoseThrownCollectibesMode.OnHit) {
          Destroy(other.gameObject);
        }

        GotHit(Vector3.zero);
      }
    }

    // Prevent the Der Collectible from falling over edges
    if (Vector3.Angle(other.contacts[0].normal, Vector3.up) < 45.0f
       && this.derCollectible) {
      this.derCollectible.SetLastSafePosition(transform.position + new Vector3(0, 1.33f, 0));
    }

    updateUI();
  }

  void OnTriggerEnter(Collider other) {
    if(other.tag == "Drop") {
      addStoredCollectibles(collectedCollectibles);
      collectedCollectibles = 0;
      checkWin();
    }
    updateUI();
  }

  void PlaySound(AudioClip audioClip) {
    audioSource.clip = audioClip;
    audioSource.Play();
  }

  void throwCollectible() {
    if (collectedCollectibles > 0) {
      Vector3 direction = playerGraphics.forward;
      if (GameInfo.aimedThrowing) {
        Vector3 horizontalTargetingAxis = playerCamera.transform.right;
        Vector3 verticalTargetingAxis = Vector3.Cross(
          Vector3.up,
          Vector3.Cross(playerCamera.transform.forward, Vector3.up)
        );
        direction = -Input.GetAxis(horizontalAimAxis) * horizontalTargetingAxis 
        + Input.GetAxis(verticalAimAxis) * verticalTargetingAxis;
        direction.Normalize();
      }
      
      direction = direction * 5 + Vector3.up * 2;
      if (Physics.Raycast(new Ray(transform.position, Vector3.down), 0.6f) || GameInfo.allowAirborneDropping) {
        throwCollectibleInternal(direction, CollectibleType.Normal);
        addCollectibles(-1);
      }
    }
  }

  void jump() {
    if (isOnGround) {
      PlaySound(jumpSound);
      rigidbody.AddForce(jumpforce, ForceMode.VelocityChange);
      walkdustParticleSystem.emissionRate = 0;
      animator.SetBool("jumping", true);
      jumpeffect.Play();
    }
  }

  void Dash() {
    if (canDash) {
      PlaySound(dashSound);
      dashStart = Time.time;
      dashDirection = rotationTransform.forward;
      dashDirection.y = 0.0f;
      dashDirection = dashDirection.normalized;
      dashCollider.Activate();
      stunnedOtherPlayer = false;
      animator.SetBool("dash", true);
      dasheffect.Play();
    }
  }

  public void HitOtherPlayer(PlayerController otherPlayer) {
    Vector3 direction = playerGraphics.forward;
    direction.y = 0;

    if (otherPlayer.infos.gotHitEffectPrefab) {
      Vector3 hitPosition = (transform.position + otherPlayer.transform.position) * 0.5f;
      var hitEffect = Instantiate(otherPlayer.infos.gotHitEffectPrefab);
      hitEffect.transform.position = hitPosition;
    }
    otherPlayer.GotHit(direction.normalized);

    stunnedOtherPlayer = true;
    // cancel own dash, too
    Vector3 velocity = rigidbody.velocity;
    velocity.x = 0;
    velocity.z = 0;
    rigidbody.velocity = velocity;
  }

  void GotHit(Vector3 direction) {
    if (derCollectible && derCollectible.timeleft > 0.0f) {
      shakeController.shake(dashCrumScreenShakeIntensity, dashCrumScreenShakeSpeed, dashCrumScreenShakeDuration);
    } else {
      shakeController.shake(dashScreenShakeIntensity, dashScreenShakeSpeed, dashScreenShakeDuration);
    }

    animator.SetBool("stun", true);
    stunAnimationTimer = stunAnimationTime;
    animator.SetBool("holdCrum", false);

    loseCollectibles(3);
    loseDerCollectible(direction.Invert());

    if (direction.sqrMagnitude != 0) {
      Vector3 nudge = direction; 
      nudge.y = 0.6f;
      rigidbody.velocity = nudge.normalized * knockbackForce;
      onGroundDirty = true;
    }

    PlaySound(gotHitSound);
    stunTimer = stunTime;

    attentioneffect.Stop();
  }

  void updateCooldowns() {
    if (tackleCooldownTimer > 0.0f) {
      tackleCooldownTimer-= Time.deltaTime;
      if (tackleCooldownTimer < 0.0f) {
        tackleCooldownTimer = 0.0f;
        dashreload.Play();
      }
    }

    if (stunTimer > 0.0f) {
      stunTimer -= Time.deltaTime;
      if (stunTimer < 0) {
        stunTimer = 0;
      }
    }

    if (stunAnimationTimer > 0) {
      stunAnimationTimer -= Time.deltaTime;
      if (stunAnimationTimer < 0) {
        stunAnimationTimer = 0;
      }
    }
  }

  void consumeDerCollectible(float deltaTime) {
    derCollectible.timeleft -= deltaTime;
    if (derCollectible.timeleft <= 0.0f) {
      var prevDerCollectible = derCollectible;
      throwCollectibleInternal(Vector3.zero, CollectibleType.Der);
      if (prevDerCollectible != null) {
        prevDerCollectible.GotConsumed();
        animator.SetBool("holdCrum", false);
        meshRenderer.material = infos.meshMaterial;
        attentioneffect.Stop();
      }
    }
    var prevScore = Mathf.FloorToInt(storedCollectibles);
    addStoredCollectibles(deltaTime);
    var newScore = Mathf.FloorToInt(storedCollectibles);

    if (newScore > prevScore && scoreChangeLabelPrefab != null) {
      var scoreLabel = Instantiate(scoreChangeLabelPrefab);
      if (scoreChangeLabelContainer != null) {
        scoreLabel.transform.parent = scoreChangeLabelContainer;
        scoreLabel.transform.localPosition = Vector3.zero;
        scoreLabel.transform.localRotation = Quaternion.identity;
      }
    }
  }

  void updateSpeedModifier() {
    speedModifier = 1.0f + Mathf.Pow((storedCollectibles + collectedCollectibles), 0.5f) * speedModMultiplyer;
  }

  void OnKillzoneEnter() {
    loseCollectibles(collectedCollectibles);
    shakeController.shake(dieScreenShakeIntensity, dieScreenShakeSpeed, dieScreenShakeDuration);
    attentioneffect.Stop();

    if (GameInfo.gameMode == GameInfo.GameMode.TimeAttack) {
      loseStoredCollectibles(3);
    }
    loseDerCollectible();

    this.game.StartCoroutine(DelayedRespawn());

    if (infos.disappearEffectPrefab) {
      var disappearEffect = Instantiate(infos.disappearEffectPrefab);
      disappearEffect.transform.position = this.transform.position;

      ZoomController zoomController = playerCamera.GetComponent<ZoomController>();
      if (zoomController) {
        zoomController.RegisterObject(disappearEffect.transform);
      }
    }
  }

  IEnumerator DelayedRespawn() {
    gameObject.SetActive(false);

    yield return new WaitForSeconds(playerRespawnDelay);

    gameObject.SetActive(true);

    Respawn();
  }

  void Respawn() {
    transform.position = spawnPosition;
    rigidbody.velocity = Vector3.zero;

    if (spawnEffectPrefab) {
      var spawnEffect = Instantiate(spawnEffectPrefab);
      spawnEffect.transform.position = transform.position;
    }
  }

  void checkWin() {
    if(storedCollectibles >= GameInfo.collectiblesToWin && GameInfo.gameMode != GameInfo.GameMode.TimeAttack) {
      win();
    }
  }

  public void win() {
    game.PlayerWon(playerNumber);

    updateUI();
  }

  void applyGravity() {
    if (!isOnGround) {
      rigidbody.AddForce(Vector3.down * gravity);
    }
  }

  public void addCollectibles(int amount) {
    collectedCollectibles += amount;
    if(collectedCollectibles < 0) {
      collectedCollectibles = 0;
    }

    updateUI();

  }

  public void addStoredCollectibles(float amount) {
    storedCollectibles += amount;
    if(storedCollectibles < 0) {
      storedCollectibles = 0;
    }

    updateUI();
    updateSpeedModifier();
    checkWin();
  }

  public void loseCollectibles(int amount) {
    for (int i = 0; i < Mathf.Min(amount, collectedCollectibles); i++) {
      Vector3 direction = new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, Random.value * 2 - 1);
      direction.Normalize();
      throwCollectibleInternal(direction / 2, CollectibleType.Normal);
    }
    addCollectibles(-amount);
  }

  public void loseStoredCollectibles(int amount) {
    for (int i = 0; i < Mathf.Min(amount, storedCollectibles); i++) {
      Vector3 direction = new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, Random.value * 2 - 1);
      direction.Normalize();
      throwCollectibleInternal(direction / 2, CollectibleType.Normal);
    }
    addStoredCollectibles(-amount);
  }

  public void loseDerCollectible(Vector3? desiredDirection = null) {
    var prevDerCollectible = derCollectible;
    throwCollectibleInternal(Vector3.zero, CollectibleType.Der);
    if (prevDerCollectible != null) {
      prevDerCollectible.GotDropped(desiredDirection.HasValue == false, desiredDirection);
      meshRenderer.material = infos.meshMaterial;
    }

    updateUI();
  }

  Collectible throwCollectibleInternal(Vector3 direction, CollectibleType type) {
    GameObject collectible = null;
    switch (type) {
      case CollectibleType.Normal: {
        collectible = Instantiate(collectiblePrefab, transform.position, Quaternion.identity);
      }
      break;

    case CollectibleType.Der: {
        if (derCollectible != null) {
          collectible = derCollectible.gameObject;
          derCollectible.transform.parent = null;
          derCollectible = null;
        }
        }
        break;
    }

    if (collectible != null) {
      if (direction != Vector3.zero) {
        collectible.transform.position += new Vector3(direction.x, 0, direction.z).normalized;
        collectible.transform.position += Vector3.up;

        collectible.GetComponent<Rigidbody>().AddForce(direction, ForceMode.Impulse);
      }
      collectible.GetComponent<Collectible>().startCooldown();
      return collectible.GetComponent<Collectible>();
    }
    return null;
  }

  public int getCollectedCollectibles() {
    return collectedCollectibles;
  }

  void updatePosition() {
    onGroundDirty = true;

    if (!isDashing && (GameInfo.allowAirborneAccelleration || isOnGround)) {
      // START INPUT READING
      Vector3 movement = new Vector3(Input.GetAxis(horizontalAxis), 0, Input.GetAxis(verticalAxis));
      lastMovementInput = movement.RotateAroundY(-playerCamera.transform.eulerAngles.y * Mathf.Deg2Rad);
    } else {
      walkdustParticleSystem.emissionRate = 0;

      if (isDashing) {
        lastMovementInput = Vector3.zero;
      }
    }

    // apply movement
    if (!isDashing && !isStunned) {
      float moveSpeed = speed * speedModifier;
      var fixedVelocity = lastMovementInput * moveSpeed;
		  fixedVelocity.y = rigidbody.velocity.y;
      rigidbody.velocity = fixedVelocity;

      float speedOnPlane = new Vector3(rigidbody.velocity.x, 0, rigidbody.velocity.z).magnitude;
#if UNITY_EDITOR
      DebugExtension.DebugArrow(transform.position, rigidbody.velocity);
#endif

      animator.SetFloat("speed", rigidbody.velocity.magnitude);
      if (speedOnPlane > .1) {
        GetComponent<Animation>().Play("Run");
        walkdustParticleSystem.emissionRate = onGround ? walkdustRate * walkdustRateScale.Evaluate(Mathf.Min(speedOnPlane, 1.0f)) : 0;
      } else {
        walkdustParticleSystem.emissionRate = 0;
      }

      // make player point in direction we move
      playerGraphics.LookAt(transform.position + lastMovementInput);
#if UNITY_EDITOR
      DebugExtension.DebugArrow(playerGraphics.position, playerGraphics.forward);
#endif

      if (onGround && speedOnPlane > .1 && Time.time > nextWalkSoundStep && walkSound != null) {
        PlaySound(walkSound);
        nextWalkSoundStep = Time.time + walkSound.length;
      }
    } else {
      onGroundDirty = true;
    }
  }

  void updateUI() {
    if(scoreText != null) {
      scoreText.SetParameter("score", Mathf.Floor(storedCollectibles / GameInfo.collectiblesToWin * 100f).ToString());
    }
  }

  void SetupJumpForce() {
    float jumpPower = Mathf.Pow(2f * Mathf.Abs(Physics.gravity.y) * jumpHeight, 0.5f);
    jumpforce = Vector3.up * jumpPower;
  }

  void SetupInputStrings() {
    jumpButton = "Jump" + playerNumber;
    tackleButton = "Tackle" + playerNumber;
    throwButton = "Throw" + playerNumber;
    horizontalAxis = "Horizontal" + playerNumber;
    verticalAxis = "Vertical" + playerNumber;
    pickUpButton = "PickUp" + playerNumber;
    horizontalAimAxis = "HorizontalAim" + playerNumber;
    verticalAimAxis = "VerticalAim" + playerNumber;
  }
}
