/*
 * Checks the camera and effects of a freshly loaded level through the screen text that each wait
 * prints and through the live transforms. In the menu the camera orbits the base, and during a
 * round it keeps the players and the crumball in view. The mute choice survives into the next load
 * through the saved preferences. Every test begins with Scene.Load or Scene.Start, so none depends
 * on what another left behind.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class CameraAndEffectsTests
{
    /// <summary>
    /// Looked up again on each use, so it follows the camera of the latest load. Inside the type
    /// argument, Camera names UnityEngine's type, not this property.
    /// </summary>
    static Transform Camera => Scene.Find<Camera>("Camera").transform;

    static float AngleFromView(Vector3 position) => Vector3.Angle(Camera.forward, position - Camera.position);

    // Inside the view of a 16:9 screen.
    static bool InFrame(Transform transform)
    {
        // Brings the offset into camera space, where z is depth ahead of the camera, so the ratios
        // below are tangents of the angles off the view axis.
        Vector3 view = Quaternion.Inverse(Camera.rotation) * (transform.position - Camera.position);
        // This is a 60° vertical field whose horizontal tangent is widened by 16/9. For example,
        // at 10 units ahead a point may sit about 5.77 units above or below the axis and about
        // 10.26 to either side.
        return view.z > 0 && Mathf.Abs(view.y / view.z) < Mathf.Tan(30 * Mathf.Deg2Rad) && Mathf.Abs(view.x / view.z) < Mathf.Tan(30 * Mathf.Deg2Rad) * 16 / 9;
    }

    [Fact]
    public void TheCameraOrbitsTheBaseInTheMenuAndKeepsTheRoundInFrame()
    {
        Scene.Load();
        // The base must lie within 10° of where the camera looks.
        Assert.InRange(AngleFromView(Scene.Find<Base>("Base").transform.position), 0, 10);
        float yaw = Camera.eulerAngles.y;
        Scene.Run("wait 1");
        Assert.NotEqual(yaw, Camera.eulerAngles.y);

        Scene.Start(1, 4);
        Scene.Run("axis Horizontal0 -1", "wait 1", "axis Horizontal0 0", "wait 2");
        var framed = Object.FindObjectsOfType<PlayerController>().Select(p => p.transform)
            .Append(Scene.Crumball.transform);
        Assert.All(framed, t => Assert.True(InFrame(t)));
        // Keeps pushing the first axis left, then expects exactly one DisappearEffect clone, which
        // must also be in frame. Single throws if there are none or several.
        Scene.Run("axis Horizontal0 -1", "wait 1.9");
        Assert.True(InFrame(Object.FindObjectsOfType<AutoDestroy>().Single(e => e.name == "DisappearEffect(Clone)").transform));
    }

    [Fact]
    public void KeyTShakesTheCameraWithBlurThatEndsWithTheShake()
    {
        Scene.Load();
        var blur = Object.FindObjectsOfType<BlurOptimized>().Single();
        Scene.Run("key T");
        // CameraShakes steps at most ten frames of 0.02 s, so the shake must show within 0.2 s.
        Assert.True(Scene.CameraShakes());
        Assert.True(blur.enabled);
        // After a second the camera is back at its round rest rotation.
        Assert.Contains("rotation (50.00, 0.00, 0.00)", Scene.Run("wait 1"));
        Assert.False(blur.enabled);
    }

    [Fact]
    public void MuteSilencesTheListenerAndTheChoiceLastsToTheNextStart()
    {
        Assert.Contains("Mute: toggle on", Scene.Load());
        // Load without keepPrefs deletes the saved preferences, so Mute starts on and nothing is
        // heard.
        Assert.Equal("heard: ", Scene.Heard(Scene.Run("toggle Player1 on", "click Play", "wait 1")));

        Scene.Load(true);
        Assert.Contains("Spawn", Scene.Heard(Scene.Run("toggle Mute off", "toggle Player1 on", "click Play", "wait 1")));
        // The Mute off set in the second load is read back by the third, because both keep the
        // preferences file.
        Assert.Contains("Mute: toggle off", Scene.Load(true));
    }

    [Fact]
    public void ScoreLabelsFaceTheCameraAndEffectsPlayARandomSoundAndGo()
    {
        Scene.Load();
        string spawned = Scene.Run("toggle Mute off", "toggle Player1 on", "click Play", "wait 0.5");
        Assert.Contains("SpawnEffect(Clone) (-4.00, 0.50, -4.00)", spawned);
        // The regex accepts either Spawn1 or Spawn2 as the randomly chosen sound.
        Assert.Matches("heard: Spawn[12]", spawned);
        // About 1.1 s after the click the effect is gone.
        Assert.DoesNotContain("SpawnEffect", Scene.Run("wait 0.6"));

        Camera.eulerAngles = new Vector3(40, 30, 0);
        Scene.Run("wait 0.02");
        Assert.Equal(Camera.eulerAngles, Scene.Find<ApplyRotation>("ScoreLabels").transform.eulerAngles);
    }

    [Fact]
    public void PlayParticlesFollowItsInteractabilityAndCollectiblesSpin()
    {
        Assert.DoesNotContain("PlayParticles", Scene.Load());
        // Turning on any player is enough for the play particles to appear.
        Assert.Contains("PlayParticles", Scene.Run("toggle Player3 on", "wait 0.02"));

        var graphics = Object.FindObjectsOfType<Transform>().First(t => t.name == "CollectibleGraphics");
        Vector3 rotation = graphics.eulerAngles;
        Scene.Run("wait 0.1");
        Assert.NotEqual(rotation, graphics.eulerAngles);
    }
}
