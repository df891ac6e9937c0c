// Loads the level as a new start of the program would, and runs the start's commands in it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    static readonly string prefs = Path.Combine(Path.GetTempPath(), "scene-tests-playerprefs.txt");

    // A new start: no round running, as in a new process; keepPrefs keeps the last start's saved choices.
    public static string Load(bool keepPrefs = false, params string[] baseFields)
    {
        PlayerPrefs.path = prefs;
        if (!keepPrefs)
        {
            File.Delete(prefs);
        }
        GameInfo.gameOver = true;
        Level.Load(baseFields);
        return Run("wait 0.02");
    }

    // Loads the level, unmutes it and starts a round with the given players (1..4) past its start screen.
    public static string Start(string[] baseFields, params int[] players)
    {
        Load(false, baseFields);
        Run(players.Select(n => $"toggle Player{n} on").Append("toggle Mute off").Append("click Play").ToArray());
        return Run("wait 3.02");
    }

    public static string Start(params int[] players) => Start(new string[0], players);

    // The screen printed by the last "wait".
    public static string Run(params string[] commands) => commands.Select(Commands.Run).LastOrDefault(s => s != null);

    public static string Heard(string screen) => screen.Split('\n').Single(l => l.StartsWith("heard"));

    // Whether the camera turns away from its rest rotation within the next frames.
    public static bool CameraShakes() => Enumerable.Range(0, 10).Any(_ => !Run("wait 0.02").Contains("rotation (50.00, 0.00, 0.00)"));

    public static PlayerController Player(int n) => Object.FindObjectsOfType<PlayerController>().Single(p => p.infos.name == "Player" + n);

    public static DerCollectible Crumball => Object.FindObjectsOfType<DerCollectible>().Single();

    public static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().Single(c => c.name == name);
}
