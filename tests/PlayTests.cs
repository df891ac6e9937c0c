/*
 * Plays short rounds through Scene: each test starts a scene with the listed players, feeds timed
 * input as command strings to Scene.Run, and checks the text it returns for effect, sound and
 * label names, along with transform positions and whether the crumball is carried. Commands in one
 * Run call act in order. An axis that is set stays held through later waits and later calls until
 * it is set back to 0. Player 1 starts at x and z of -4.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{

    [Fact]
    public void PlayersMoveAlongTheCamerasRightFasterWithScoreAndJumpOnlyFromTheGround()
    {
        Scene.Start(1);
        var player = Scene.Player(1).transform;
        string walking = Scene.Run("axis Horizontal0 1", "wait 0.5");
        // Since the player starts at x -4, this expects about 2.4 units covered in half a second,
        // roughly 4.8 per second.
        Assert.Equal(2.4f, player.position.x + 4, 1);
        Assert.Equal(-4, player.position.z, 2);
        Assert.Contains("Walkdust", walking);
        Assert.Contains("heard: Walk", walking);

        // A yaw of 90 degrees turns the camera's right toward world -z, so the Horizontal axis,
        // still held at 1, now moves the player along -z.
        Scene.Find<Camera>("Camera").transform.eulerAngles = new Vector3(50, 90, 0);
        Scene.Player(1).addStoredCollectibles(4);
        Scene.Run("wait 0.5");
        // Four stored collectibles should make the same half second cover 1.5 times as far: -4 -
        // 2.4 × 1.5 = -7.6.
        Assert.Equal(-4 - 2.4f * 1.5f, player.position.z, 1);

        Assert.Contains("heard: Jump", Scene.Run("axis Horizontal0 0", "wait 0.1", "press Jump0", "wait 0.2"));
        Assert.True(player.position.y > 0.6f);
        // A second press while still in the air must give no Jump.
        Assert.DoesNotContain("Jump", Scene.Run("press Jump0", "wait 0.1"));
    }

    [Fact]
    public void ATackleStunsKnocksBackAndMakesTheOtherDropTheCrumballSideways()
    {
        Scene.Start(1, 2);
        var other = Scene.Player(2).transform;
        Scene.Crumball.transform.position = other.position;
        Scene.Run("axis Horizontal0 1", "wait 1", "axis Horizontal0 0");
        Assert.True(Scene.Crumball.isCarried);

        // Player 1 tackles while player 2 walks toward -x; the hit must free the crumball and
        // shake the camera.
        string hit = Scene.Run("press Tackle0", "axis Horizontal1 -1", "wait 0.3");
        Assert.Contains("GotHitEffect", hit);
        Assert.Contains("GotHit", Scene.Heard(hit));
        Assert.False(Scene.Crumball.isCarried);
        Assert.True(Scene.CameraShakes());

        Scene.Run("wait 1.2");
        // After the stun, player 2 must have been knocked past x 5, and the crumball must have
        // landed more than 2 units off the z = -4 line.
        Assert.True(other.position.x > 5);
        Assert.True(Mathf.Abs(Scene.Crumball.transform.position.z + 4) > 2);
    }

    [Fact]
    public void NoDashWhileCarryingOrCoolingDownAndTheDasherCantGrabTheDroppedCrumballAtOnce()
    {
        Scene.Start(1, 2);
        var dasher = Scene.Player(1);
        var other = Scene.Player(2);
        Scene.Crumball.transform.position = dasher.transform.position;
        // The dasher starts on the crumball and so carries it, which blocks the dash.
        Assert.DoesNotContain("Dash", Scene.Run("wait 0.1", "press Tackle0", "wait 0.1"));

        dasher.loseDerCollectible();
        // Once the crumball is dropped, a dash works, and a press right after it falls inside the
        // cooldown.
        Assert.Contains("Dash", Scene.Run("wait 0.1", "press Tackle0", "wait 0.6"));
        Assert.DoesNotContain("Dash", Scene.Run("press Tackle0", "wait 0.1"));

        var crumball = Scene.Crumball;
        // A second crumball, never dashed off, doesn't end the delay.
        Object.Instantiate(crumball.gameObject, new Vector3(0, 0.3f, 8), Quaternion.identity);
        crumball.transform.position = other.transform.position;
        Scene.Run("wait 0.1");
        // The crumball is on player 2 when the hit lands, so it drops; it is then put on the
        // dasher, who must not take it within 0.5 s but does within 1.1 s.
        dasher.HitOtherPlayer(other);
        crumball.transform.position = dasher.transform.position;
        crumball.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Scene.Run("wait 0.5");
        Assert.False(crumball.isCarried);
        Scene.Run("wait 0.6");
        Assert.True(crumball.isCarried);
    }

    [Fact]
    public void TheCarrierScoresUntilTheCrumballIsConsumedAndItRespawnsAtASpawnPoint()
    {
        Scene.Start(1);
        string grabbed = Scene.Run("axis Horizontal0 1", "axis Vertical0 1", "wait 0.9", "axis Horizontal0 0", "axis Vertical0 0", "wait 0.02");
        Assert.Contains("Player1Crumball", grabbed);
        Assert.Contains("CrumballCarried", grabbed);
        // Assert.Equal uses the struct's default Equals, an exact field comparison rather than the
        // tolerant == operator, so the 1.2 carry offset must match exactly.
        Assert.Equal(Scene.Player(1).transform.position + new Vector3(0, 1.2f, 0), Scene.Crumball.transform.position);

        string carried = Scene.Run("wait 2");
        // The pattern accepts 25 to 37 percent after two seconds of carrying.
        Assert.Matches("Score1: \"Player 1: (2[5-9]|3[0-7])%\"", carried);
        Assert.Contains("ScoreLabel(Clone)", carried);

        string consumed = Scene.Run("axis Horizontal0 -1", "wait 1", "axis Horizontal0 0", "wait 2.5");
        Assert.Contains("Score1: \"Player 1: 62%\"", consumed);
        Assert.Contains("DisappearEffect", consumed);
        Assert.DoesNotContain("CrumballGraphics", consumed);

        // Three more seconds bring the crumball graphics back, at one of the spawn positions.
        Assert.Contains("CrumballGraphics", Scene.Run("wait 3"));
        Assert.Contains(Scene.Crumball.transform.position, Spawns());
    }

    [Fact]
    public void AFallIntoTheKillzoneDropsWhatIsCarriedAtTheLastSafePositionAndRespawnsThePlayer()
    {
        Scene.Start(1);
        Scene.Crumball.transform.position = Scene.Player(1).transform.position;
        Scene.Run("wait 0.1", "press Jump0", "wait 1");
        string fallen = Scene.Run("axis Horizontal0 -1", "wait 2.5", "axis Horizontal0 0");
        Assert.DoesNotContain("Body", fallen);
        Assert.Contains("DisappearEffect", fallen);
        Assert.True(Scene.CameraShakes());
        Assert.False(Scene.Crumball.isCarried);
        // The crumball is dropped at (-4, 0.3, -4), where the player last stood safely.
        Assert.Equal(new Vector3(-4, 0.3f, -4), Scene.Crumball.transform.position);

        // A crumball at y -5 must be back at a spawn point after one 0.02 s step.
        Scene.Crumball.transform.position = new Vector3(0, -5, 0);
        Scene.Run("wait 0.02");
        Assert.Contains(Scene.Crumball.transform.position, Spawns());

        Assert.Contains("Body (-4.00, 0.50, -4.00) Player1", Scene.Run("wait 2"));
    }

    /// <summary>
    /// Assert.Contains compares these positions exactly, so a respawn must land precisely on a
    /// spawn transform.
    /// </summary>
    static Vector3[] Spawns() => Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("CrumballSpawn")).Select(t => t.position).ToArray();
}
