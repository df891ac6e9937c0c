/*
 * Checks the main menu. Play stays disabled until a player is toggled on, and a click then starts
 * a round with only the toggled players. Each player stands at a corner facing the crumball. The
 * start screen leaves after a few seconds while the camera settles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void PlayStartsAMatchWithTheToggledPlayersAfterTheStartScreen()
    {
        string menu = Scene.Load();
        Assert.Contains("Player1: toggle off", menu);
        Assert.Contains("Play: button, not interactable", menu);
        string orbiting = Scene.Run("click Play", "wait 1");
        Assert.DoesNotContain("Score", orbiting);
        // A click on the disabled Play starts nothing, and the camera keeps orbiting.
        Assert.NotEqual(Camera(menu), Camera(orbiting));

        string start = Scene.Run("toggle Player1 on", "toggle Player3 on", "click Play", "wait 1");
        Assert.Contains("Points: \"First to 8 points wins!\"", start);
        Assert.Contains("Score1: \"Player 1: 0%\"", start);
        Assert.Contains("Score3: \"Player 3: 0%\"", start);
        Assert.DoesNotContain("Score2", start);
        Assert.Contains("Body (-4.00, 0.50, -4.00) Player1", start);
        Assert.Contains("Body (-4.00, 0.50, 4.00) Player3", start);
        Assert.Contains("CrumballGraphics (0.00, 0.30, 0.00) Crumball", start);
        foreach (var player in Object.FindObjectsOfType<PlayerController>())
        {
            // The crumball stands at the origin (asserted above), so minus the player's flattened
            // position points at it.
            Vector3 toCrumball = -player.transform.position;
            toCrumball.y = 0;
            Assert.True(Vector3.Angle(player.playerGraphics.forward, toCrumball) < 1);
        }

        string running = Scene.Run("wait 3");
        Assert.DoesNotContain("Points", running);
        Assert.Contains("rotation (50.00, 0.00, 0.00)", running);
        // Only the last space-separated field of the camera line is compared, a second apart.
        Assert.Equal(Camera(running).Split(' ')[^1], Camera(Scene.Run("wait 1")).Split(' ')[^1]);
    }

    [Fact]
    public void PlayIsOnlyInteractableWhileAPlayerIsToggled()
    {
        Scene.Load();
        // The newline proves that no ", not interactable" suffix follows.
        Assert.Contains("Play: button\n", Scene.Run("toggle Player2 on", "wait 0.02"));
        Assert.Contains("Play: button, not interactable", Scene.Run("toggle Player2 off", "wait 0.02"));
    }

    static string Camera(string screen) => screen.Split('\n').First(l => l.StartsWith("camera"));
}
