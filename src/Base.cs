/*
 * Copies the match settings set in the inspector into the static GameInfo fields, then hides the
 * base in every mode except Base. Start must run before anything reads GameInfo for this scene's
 * values to be in effect. Each frame, Update runs the TimeAttack clock. When the clock reaches
 * zero, the player with the most stored collectibles is told to win.
 */
using UnityEngine;

public class Base : MonoBehaviour {

    //game modes
    public GameInfo.GameMode gameMode;
    public GameInfo.CameraMode cameraMode;
    public bool buttonToPickUp, throwMeansStun, aimedThrowing, invulnerableWhenStunned;
    public GameInfo.LoseThrownCollectibesMode loseThrownCollectibesMode;
    public GameInfo.RespawnMode respawnMode;
    public int collectiblesToWin = 8;
    public bool allowAirborneDropping = true;
    public bool allowAirbornePickup = true;
    public bool allowAirborneAccelleration = true;
    public float timePerRound = 30f;

    void Start()
    {
        GameInfo.collectiblesToWin = collectiblesToWin;
        GameInfo.buttonToPickUp = buttonToPickUp;
        GameInfo.throwMeansStun = throwMeansStun;
        GameInfo.loseThrownCollectibesMode = loseThrownCollectibesMode;
        GameInfo.aimedThrowing = aimedThrowing;
        GameInfo.invulnerableWhenStunned = invulnerableWhenStunned;
        GameInfo.allowAirborneDropping = allowAirborneDropping;
        GameInfo.respawnMode = respawnMode;
        GameInfo.allowAirbornePickup = allowAirbornePickup;
        GameInfo.allowAirborneAccelleration = allowAirborneAccelleration;
        GameInfo.gameMode = gameMode;
        // The round clock starts from timePerRound in every mode, but only TimeAttack ever counts
        // it down.
        GameInfo.timeLeft = timePerRound;
        GameInfo.cameraMode = cameraMode;

        adaptToGameMode();
    }

    void Update()
    {
        // Every round starts from timePerRound. Only TimeAttack counts down, and only while a round
        // runs; once gameOver is set no further winner is selected.
        if (GameInfo.gameOver)
        {
            GameInfo.timeLeft = timePerRound;
        }
        else if (GameInfo.gameMode == GameInfo.GameMode.TimeAttack)
        {
            if (GameInfo.timeLeft > 0f)
            {
                GameInfo.timeLeft -= Time.deltaTime;
            }
            else
            {
                // An overshoot is clamped here. For example, 0.01 left minus a 0.016 frame gives
                // -0.006, and on the next frame it reads 0 and a winner is chosen.
                GameInfo.timeLeft = 0f;
                selectWinner();
            }
        }
    }

    /// <summary>
    /// Picks the player with the highest storedCollectibles. Because the comparison is strict, a
    /// tie goes to whichever player FindObjectsOfType returned first.
    /// </summary>
    private void selectWinner()
    {
        PlayerController[] players = FindObjectsOfType<PlayerController>();
        PlayerController bestPerformance = players[0];

        foreach (PlayerController player in players)
        {
            if(player.storedCollectibles > bestPerformance.storedCollectibles)
            {
                bestPerformance = player;
            }
        }

        bestPerformance.win();
    }

    private void adaptToGameMode()
    {
        switch(GameInfo.gameMode)
        {
            case GameInfo.GameMode.Base:
                break;
            default:
                // In every mode except Base the base is hidden and stops colliding, though the
                // object stays active.
                GetComponent<MeshRenderer>().enabled = false;
                GetComponent<Collider>().enabled = false;
                break;               
        }
    }

}
