// The start's commands, one a line: they stand for the players' devices and the clock.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    // Runs one command; "wait" gives the screen printed after it, the others nothing.
    public static string Run(string line)
    {
        // Runs of spaces count as one; a blank line gives no words and no output.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        string name = words.Length > 1 ? words[1] : null;
        float value = 0;
        // Toggle and axis need exactly three words, the rest exactly two; "wait" alone fails every
        // case and is reported at the end.
        bool valid = words.Length == (words[0] == "toggle" || words[0] == "axis" ? 3 : 2);
        try
        {
            switch (words[0])
            {
                case "toggle" when valid && (words[2] == "on" || words[2] == "off"):
                    Shown<Toggle>(name).isOn = words[2] == "on";
                    return null;
                case "click" when valid:
                    Shown<Button>(name).Click();
                    return null;
                case "press" when valid:
                    // Press only marks the button pressed; hold also marks it held, which release
                    // undoes.
                    Input.pressedButtons.Add(name);
                    return null;
                case "hold" when valid:
                    Input.pressedButtons.Add(name);
                    Input.heldButtons.Add(name);
                    return null;
                case "release" when valid:
                    Input.heldButtons.Remove(name);
                    return null;
                // A number that fails to parse falls through to the wrong-command report.
                case "axis" when valid && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value):
                    Input.axes[name] = value;
                    return null;
                case "key" when valid && Enum.TryParse(name, out KeyCode key):
                    Input.pressedKeys.Add(key);
                    return null;
                case "wait" when valid && float.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out value):
                    // A frame is 0.02 s: "wait 1" runs 50 frames, and a wait under 0.01 s runs
                    // none but still prints the screen.
                    for (int frame = 0; frame < Math.Round(value / 0.02); frame++)
                    {
                        Engine.Frame();
                    }
                    return Screen.Print();
            }
            Console.Error.WriteLine("wrong command: " + line);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(line + ": " + e.Message);
        }
        return null;
    }

    /// <summary>
    /// Takes the first T whose object bears the name; with none it throws for Run to report.
    /// </summary>
    static T Shown<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name)
        ?? throw new ArgumentException("no " + typeof(T).Name + " of that name is shown");
}
