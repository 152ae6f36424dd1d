using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Rendering.ShadowCastingMode;

/// <summary>
/// The start: does the engine's part for this game. It loads scene 0 of the build list, reads
/// typed commands one a line until the input ends, runs the frames and prints what the screen
/// shows.
/// </summary>
public static class Program
{
    static void Main(string[] args)
    {
        // Invariant culture makes float.Parse and printed numbers use '.' on any machine locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Start(args.Contains("wheel") ? Scenes.Wheel : Scenes.Game);
        for (string line; (line = Console.ReadLine()) != null;) { Run(line, Console.Out); }
    }

    public static void Start(Action[] buildList)
    {
        Engine.scenes = buildList;
        Engine.LoadScene(0);
    }

    public static void Run(string line, TextWriter output)
    {
        // Text after '#' is dropped, and empty entries are removed, so extra spaces are harmless
        // and a blank or comment-only line matches the null case.
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
                break;
            case "press":
                // The key is held for exactly one frame, so GetKeyDown sees it; Frame then clears
                // the down set.
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), true);
                Engine.Frame();
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), false);
                break;
            case "hold":
            case "release":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] == "hold");
                break;
            case "click":
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null) { output.WriteLine(words[1] + " is missing or not active"); break; }
                button.onClick.Invoke();
                Engine.Frame();
                break;
            case "wait":
                // Seconds become whole frames at deltaTime 0.02: "wait 1.5" runs 75 frames, and
                // anything under 0.01 runs none.
                for (int i = Mathf.RoundToInt(float.Parse(words[1]) / Engine.deltaTime); i > 0; i--) { Engine.Frame(); }
                break;
            case "screen":
                Screen(output);
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// The camera, each active UI text and slider, each drawn object with its position and
    /// material, and each TextMesh that has text.
    /// </summary>
    static void Screen(TextWriter output)
    {
        if (Camera.main != null) { output.WriteLine("camera at " + Camera.main.transform.position); }
        foreach (var t in Engine.Components<Transform>())
        {
            string path = "";
            // Builds the path from the root down, such as "/Canvas/Play", the same form that click
            // passes to GameObject.Find.
            for (var p = t; p != null; p = p.parent) { path = "/" + p.name + path; }
            if (t.TryGetComponent(out Text text) && text.enabled && !string.IsNullOrEmpty(text.text)) { output.WriteLine(path + ": " + text.text); }
            if (t.TryGetComponent(out Slider slider)) { output.WriteLine($"{path}: {slider.value:0.##}/{slider.maxValue:0.##}"); }
            // Shadow-only renderers are skipped because nothing of them is visible.
            if (t.TryGetComponent(out Renderer renderer) && renderer.enabled && renderer.shadowCastingMode != ShadowsOnly) { output.WriteLine($"{path} at {t.position}: {renderer.sharedMaterial}"); }
            if (t.TryGetComponent(out TextMesh mesh) && !string.IsNullOrEmpty(mesh.text)) { output.WriteLine($"{path}: \"{mesh.text}\""); }
        }
    }
}
