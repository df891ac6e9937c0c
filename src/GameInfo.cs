/*
 * Holds the static match settings and shared flags that all scripts read and write. They are plain
 * static fields with no checks, so values live on between matches. gameOver starts true and is
 * false only between Game.StartGame and the end or teardown of a match.
 */
using System;

public static class GameInfo
{
    public static int players;
    public static bool gameOver = true;
    public static bool buttonToPickUp;
    public static bool throwMeansStun;

    public enum LoseThrownCollectibesMode
    {
        Never,
        OnHit,
        Always
    }

    public static LoseThrownCollectibesMode loseThrownCollectibesMode;
    public static bool aimedThrowing;
    public static bool invulnerableWhenStunned;

    // Crumballs
    public static int collectiblesToWin = 8;
    public static bool allowAirborneDropping = true;
    public static bool allowAirbornePickup = true;
    public static bool allowAirborneAccelleration = true;

    public enum RespawnMode { Base, LastSafePosition }
    public static RespawnMode respawnMode;
    public enum GameMode { Base, DerModus, TimeAttack }
    public static GameMode gameMode;
    /// <summary>
    /// Counted down by the Base in TimeAttack and shown by the IngameHUD.
    /// </summary>
    public static float timeLeft;

    public enum CameraMode { Single, Splitscreen }
    public static CameraMode cameraMode;
}
