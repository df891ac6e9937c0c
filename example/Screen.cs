// What the screen shows: the time, the camera, every shown UI element and renderer, and the sounds heard.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Screen
{
    public static string Print()
    {
        var screen = new StringBuilder();
        // The first camera found gives the camera line; the level builds exactly one.
        var camera = Object.FindObjectsOfType<Camera>()[0].transform;
        screen.AppendLine($"time {Time.time:F2}");
        screen.AppendLine($"camera {camera.position} rotation {camera.eulerAngles}");
        // A component prints at most one line, from the first case it matches; toggles, buttons
        // and images print whether or not they are enabled.
        foreach (var component in Object.FindObjectsOfType<Component>())
        {
            switch (component)
            {
                case Text text:
                    screen.AppendLine($"{text.name}: \"{text.text}\"");
                    break;
                case Toggle toggle:
                    screen.AppendLine($"{toggle.name}: toggle {(toggle.isOn ? "on" : "off")}");
                    break;
                case Button button:
                    screen.AppendLine($"{button.name}: button{(button.interactable ? "" : ", not interactable")}");
                    break;
                case Image image:
                    screen.AppendLine($"{image.name}: image {image.sprite?.name}");
                    break;
                // An enabled renderer prints its position and material name, plus the material's
                // color unless it is white; a renderer without a material counts as white.
                case Renderer renderer when renderer.enabled:
                    var color = renderer.sharedMaterial?.color ?? Color.white;
                    screen.AppendLine($"{renderer.name} {renderer.transform.position} {renderer.sharedMaterial?.name}{(color.Equals(Color.white) ? "" : " " + color)}");
                    break;
                // Particles show only while playing with emission on and a rate above zero, so
                // particles built with rate 0 stay hidden unless their rate changes.
                case ParticleSystem particles when particles.isPlaying && particles.enableEmission && particles.emissionRate > 0:
                    screen.AppendLine($"{particles.name} {particles.transform.position} particles");
                    break;
            }
        }
        screen.AppendLine("heard: " + string.Join(", ", AudioListener.heard));
        // Clearing after printing makes each screen list only the sounds heard since the one
        // before.
        AudioListener.heard.Clear();
        return screen.ToString();
    }
}
