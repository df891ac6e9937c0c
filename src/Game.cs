/*
 * Runs one match: it spawns a player per chosen index plus one crumball, and tracks the paused,
 * started and over flags. PlayGame calls InitializeGame, which first clears any previous match,
 * then starts play either directly or through the start screen's callback. Each frame Update marks
 * the top scorers as leading. PlayerWon ranks the players for the end screen, and ReturnToMainMenu
 * and rematches reuse the same teardown. GameInfo.gameOver mirrors the match state for other
 * scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Game : MonoBehaviour
{
    private Transform _transform;

    #region public variables

    [Tooltip("The screen/menu containing the victory message.\nThe proper colors and images will be assigned dynamically.")]
    [SerializeField]
    GameObject victoryScreen;

    [SerializeField]
    [Tooltip("The prefab for all the players.\nThe colors and textures will be assigned dynamically.")]
    GameObject playerPrefab;
    [SerializeField]
    [Tooltip("Stores the informations for the players in the proper order.")]
    PlayerInformations[] playerInformations;

    [System.Serializable]
    public class PlayerInformations
    {
        [Tooltip("The name of the Player.\n(Currently only used for the editor.)")]
        public string name;
        [Tooltip("The spawn position of the player.")]
        public Transform spawnPosition;
        [Tooltip("The position the player looks at after spawning.")]
        public Transform spawnLookAt;
        [Tooltip("The players color for UI elements.")]
        public Color color;
        [Tooltip("The material for the players SkinnedMeshRenderer.")]
        public Material meshMaterial;
        [Tooltip("The material for the players SkinnedMeshRenderer while carrying the crumball.")]
        public Material crumballCarriedMeshMaterial;
        [Tooltip("The sound to play when the player walks around.")]
        public AudioClip walkSound;
        [Tooltip("The Sound to play when the player jumps.")]
        public AudioClip jumpSound;
        [Tooltip("The sound to play when the player dashs.")]
        public AudioClip dashSound;
        [Tooltip("The sound to play when the player got hit by another player.")]
        public AudioClip gotHitSound;
        [Tooltip("The sprite to use for the endscreen.")]
        public Sprite endscreenSprite;
        [Tooltip("The sound that is played when the player wins.")]
        public AudioClip endscreenSound;
        [Tooltip("The ParticleSystem to use when a player leads the rounds.")]
        public ParticleSystem[] leadingParticleSystems;
        [Tooltip("The disappear effect prefab to instanciate when the player falls into the killzone.")]
        public GameObject disappearEffectPrefab;
        [Tooltip("The effect prefab to instanciate when the player got hit by another player.")]
        public GameObject gotHitEffectPrefab;
    }

    [SerializeField]
    [Tooltip("The ZoomController assigned to the camera.\nIf it's not assigned, the camera can't be set up properly, thus the players can't be followed.")]
    ZoomController cameraZoomController;

    [SerializeField]
    [Tooltip("The scripr to rotate the camera.")]
    CameraRotater cameraRotater;

    [SerializeField]
    [Tooltip("The ingame start screen.")]
    IngameStartScreen startScreen;

    [SerializeField]
    [Tooltip("Defines whether or not to show the ingame start screen.\n")]
    bool showIngameStartScreen = true;
    [Tooltip("The menu to show when the game is paused.")]
    [SerializeField]
    PauseScreen pauseMenu;
    [Tooltip("The button names to pause the game")]
    [SerializeField]
    string[] pauseButtonNames;
    [SerializeField]
    [Tooltip("The HUD displayed while the game is running.")]
    IngameHUD ingameHUD;

    [SerializeField]
    [Tooltip("The screen displayed at the end of a game.")]
    EndScreen endScreen;

    // Crumballs
    [SerializeField]
    DerCollectible crumballPrefab;

    [SerializeField]
    Transform[] crumballSpawnPositions;
    /// <summary>
    /// The single ball of the running match. It is created in InitializeGame and destroyed in
    /// ClearGameInformations.
    /// </summary>
    DerCollectible currentCrumball;


    #endregion

    #region private variables

    private bool isPaused;
    private bool isStarted;
    private bool isOver;

    /// <summary>
    /// Kept so PlayRematch can rebuild the same lineup.
    /// </summary>
    private int[] activePlayerIndices;

    private List<PlayerController> players = new List<PlayerController>();

    #endregion


    public bool isRunning
    {
        get
        {
            // Both pausing and the end of a match make this false, which freezes the pause-button
            // and leader checks in Update.
            return isStarted && !isPaused && !isOver;
        }
    }

    #region monobehaviour methods


    void Awake()
    {
        _transform = transform;
        if (cameraZoomController == null)
        {
            Debug.LogError("The ZoomController is not assigned to the Game script!");
        }

        ingameHUD.gameObject.SetActive(false);
    }

    void Update()
    {
        // While paused this whole block is skipped, including the pause-button check, so unpausing
        // needs a direct TogglePause call.
        if (isRunning)
        {
            if (pauseButtonNames != null && pauseButtonNames.IsAnyButtonDown())
            {
                TogglePause();
            }

            // Starts at 0, so leading flags are left as they are until someone scores. Ties all
            // lead: with scores 3, 5, 5 the last two lead and the first does not.
            float maxScore = 0;
            foreach (var player in players)
            {
                if (player.score > maxScore)
                {
                    maxScore = player.score;
                }
            }

            if (maxScore > 0)
            {
                foreach (var player in players)
                {
                    player.isLeading = (player.score == maxScore);
                }
            }
        }
    }

    [System.Obsolete]
    public void TooglePause()
    {
        TogglePause();
    }

    public void TogglePause()
    {
        isPaused = !isPaused;
        // A time scale of 0 stops time-scaled movement and timers until the pause is lifted.
        Time.timeScale = isPaused ? 0 : 1;

        if (isPaused)
        {
            pauseMenu.Show();
        }
        else
        {
            pauseMenu.Hide();
        }
    }

    public void PlayRematch()
    {
        PlayGame(activePlayerIndices);
    }

    /// <summary>
    /// Until StartGame runs, isStarted stays false, so Update stays idle while the start screen is
    /// showing.
    /// </summary>
    public void PlayGame(int[] activePlayerIndices)
    {
        if (cameraRotater)
        {
            cameraRotater.rotating = false;
        }

        this.activePlayerIndices = activePlayerIndices;

        // Runs before the start screen, so players and the ball already exist behind it.
        InitializeGame();

        if (showIngameStartScreen)
        {
            startScreen.Show(GameInfo.collectiblesToWin, StartGame);
        }
        else
        {
            StartGame();
        }
    }

    private void InitializeGame()
    {
        // Destroys the previous match's objects first, so a rematch doesn't leave duplicates.
        ClearGameInformations();

        if (playerPrefab != null)
        {
            foreach (var playerIndex in activePlayerIndices)
            {
                var playerInstance = GameObject.Instantiate(playerPrefab);
                var playerTransform = playerInstance.transform;

                var playerController = playerInstance.GetComponent<PlayerController>();

                if (playerController != null)
                {
                    PlayerInformations infos = null;

                    // An index without a settings slot logs an error and leaves infos null. The
                    // player is still created, without a spawn position.
                    if (playerIndex < playerInformations.Length)
                    {
                        infos = playerInformations[playerIndex];
                    }
                    else
                    {
                        Debug.LogError("There are not enough player informations set up. (Informations available: " + playerInformations.Length + "; current player: " + (playerIndex + 1) + ")");
                    }

                    playerTransform.parent = _transform;

                    if (infos != null && infos.spawnPosition != null)
                    {
                        playerTransform.position = infos.spawnPosition.position;
                        playerTransform.rotation = Quaternion.identity;
                        // Every player faces the first crumball spawn, which is also where the
                        // ball first appears.
                        playerController.LookAt(crumballSpawnPositions[0].position);
                    }

                    playerController.Initialize(this, playerIndex, infos, ingameHUD.GetScoreText(playerIndex), cameraZoomController != null ? cameraZoomController.GetComponent<Camera>() : null, cameraZoomController != null ? cameraZoomController.GetComponent<ShakeController>() : null);

                    if (cameraZoomController != null)
                    {
                        cameraZoomController.RegisterObject(playerTransform);
                    }

                    players.Add(playerController);

                    playerController.infos.leadingParticleSystems.SetEmisionEnabled(false);
                }
                else
                {
                    // A prefab without a PlayerController adds nothing to players. Its instance is
                    // removed.
                    Debug.LogError("Invalid Player prefab: the prefab doesn't contain the PlayerController component! The created instance will be removed.");
                    GameObject.Destroy(playerInstance);
                }
            }
        }
        else
        {
            Debug.LogError("There is no Player prefab assigned to the Game script!");
        }

        // Crumballs
        if (crumballPrefab != null)
        {
            var crumballInstance = GameObject.Instantiate(crumballPrefab.gameObject);
            currentCrumball = crumballInstance.GetComponent<DerCollectible>();

            if (currentCrumball != null)
            {
                currentCrumball.game = this;

                if (crumballSpawnPositions != null)
                {
                    currentCrumball.transform.position = crumballSpawnPositions[0].position;
                }

                // Each respawn of the ball picks one of the spawn transforms through this
                // delegate.
                currentCrumball.randomPositionGetter = delegate
                {
                    return crumballSpawnPositions.GetRandom().position;
                };

                if (cameraZoomController != null)
                {
                    cameraZoomController.RegisterObject(currentCrumball.transform);
                }
            }
        }
        else
        {
            Debug.LogError("There is no Crumball prefab assigned to the Game script!");
        }

        ingameHUD.Show(activePlayerIndices);

        if (cameraZoomController != null)
        {
            cameraZoomController.ResetPosition();
        }
    }

    /// <summary>
    /// Passed to the start screen as its callback when that screen is enabled. GameInfo.gameOver
    /// turns false only here.
    /// </summary>
    private void StartGame()
    {
        foreach (var player in players)
        {
            player.GameStarted();
        }

        GameInfo.gameOver = false;
        isStarted = true;
    }

    /// <summary>
    /// The index only chooses the win sound and the end screen's winner. The sprite order comes
    /// from the scores.
    /// </summary>
    public void PlayerWon(int index)
    {
        int[] playerOrder = GetPlayerOrder();

        // The end screen gets exactly four slots. Ranked players fill the first ones and unused
        // player slots fill the rest.
        Sprite[] sprites = new Sprite[4];

        for (int i = 0; i < playerOrder.Length && i < sprites.Length; ++i)
        {
            sprites[i] = playerInformations[playerOrder[i]].endscreenSprite;
        }

        // Example: two players ranked [2, 0] fill slots 0 and 1. Then slot 1's info goes to
        // sprites[2] and slot 3's to sprites[3]. The check i < sprites.Length stops the scan after
        // the fourth index, so a fifth settings slot is never looked at.
        for (int i = 0, n = 0; i < sprites.Length && i < playerInformations.Length; ++i)
        {
            if (!playerOrder.Contains(i))
            {
                sprites[playerOrder.Length + n] = playerInformations[i].endscreenSprite;
                ++n;
            }
        }

        AudioClip winSound = playerInformations[index].endscreenSound;
        endScreen.Show(index, sprites, winSound);

        GameInfo.gameOver = true;
        isOver = true;

        ingameHUD.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the slot indices best-first, picking the highest remaining score on each pass.
    /// Entries start at -1 so the Contains check only matches slots already ranked.
    /// </summary>
    private int[] GetPlayerOrder()
    {
        int[] order = new int[players.Count];
        for (int i = 0; i < order.Length; ++i)
        {
            order[i] = -1;
        }

        for (int i = 0; i < order.Length; ++i)
        {
            int bestIndex = -1;
            // Starting below zero lets players with score 0 still be ranked.
            float maxScore = -1;

            for (int p = 0; p < order.Length; ++p)
            {
                int pIndex = playerInformations.IndexOf(players[p].infos);

                // The comparison is strict, so on a tie the player added earlier to players ranks
                // first.
                if (!order.Contains(pIndex) && players[p].score > maxScore)
                {
                    bestIndex = pIndex;
                    maxScore = players[p].score;
                }
            }

            order[i] = bestIndex;
        }

        return order;
    }

    #endregion

    #region public methods

    public void ReturnToMainMenu()
    {
        Time.timeScale = 1;
        Debug.Log("test");

        ClearGameInformations();
    }

    #endregion

    #region private methods 

    /// <summary>
    /// Destroy is deferred to the end of the frame, but the lists and references are reset right
    /// away. The flags go back to the not-started state with normal time.
    /// </summary>
    private void ClearGameInformations()
    {
        foreach (var player in players)
        {
            if (cameraZoomController != null)
            {
                cameraZoomController.UnregisterObject(player.transform);
            }

            GameObject.Destroy(player.gameObject);
        }

        players.Clear();

        // Crumballs
        if (currentCrumball != null)
        {
            if (cameraZoomController != null)
            {
                cameraZoomController.UnregisterObject(currentCrumball.transform);
            }

            GameObject.Destroy(currentCrumball.gameObject);
        }

        endScreen.Hide();

        // Set back to true here, so it reads as over until the next StartGame.
        GameInfo.gameOver = true;
        Time.timeScale = 1;
        isPaused = false;
        isStarted = false;
        isOver = false;
    }

    #endregion
}
