/*
 * Drives the game without a player: Main seeds the engine, optionally sets the screen size, points
 * the save folder at a local application-data directory, loads the scene and steps one frame, then
 * hands standard input to Play. Play turns each command line into touch, mouse or key input
 * followed by engine steps, so every command advances the frames it needs. The dump command prints
 * the active layers, the score and each live object's screen position through Dump and Screen.
 * Reading ends at the end of the stream or at quit.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Dream2D.UI.Core;
using UnityEngine;

/// <summary>
/// Starts the game as Unity and a phone would: loads the scene, runs the frame loop and plays the commands
/// read from standard input, one a line. Arguments: [seed] [width height].
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Without arguments the seed is 0; a first argument that is not a whole number throws from
        // int.Parse.
        int seed = args.Length > 0 ? int.Parse(args[0]) : 0;
        Engine.Reset(seed);
        // The size is read only when both width and height are given; with exactly two arguments
        // the second is ignored.
        if (args.Length > 2) { Engine.SetScreen(int.Parse(args[1]), int.Parse(args[2])); }
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "InsideDebris");
        Directory.CreateDirectory(Application.persistentDataPath);

        UILayerManager manager = Scene.Load();
        Engine.Step();
        Play(manager, Console.In, Console.Out);
    }

    public static void Play(UILayerManager manager, TextReader input, TextWriter output)
    {
        // The last finger position, which release reuses, so a release before any touch ends at
        // (0, 0).
        Vector2 finger = Vector2.zero;
        string line;
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Words are split on spaces only, so a tab inside a line stays part of a word.
            if (words.Length == 0 || words[0].StartsWith("#")) { continue; }
            switch (words[0])
            {
                case "touch":
                case "move":
                    // A line such as "touch 10" or "move a b" lacks two numbers and falls to
                    // default, which reports it as unknown.
                    if (!HasNumbers(words, 2)) { goto default; }
                    finger = new Vector2(Number(words[1]), Number(words[2]));
                    Engine.Touch(finger, words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved);
                    Engine.Step();
                    break;
                case "release":
                    Engine.Touch(finger, TouchPhase.Ended);
                    Engine.Step();
                    break;
                case "click":
                    if (!HasNumbers(words, 2)) { goto default; }
                    Engine.Mouse(new Vector2(Number(words[1]), Number(words[2])));
                    // A click is a press frame and then a release frame at the same mouse
                    // position.
                    Engine.MouseButton(0, true);
                    Engine.Step();
                    Engine.MouseButton(0, false);
                    Engine.Step();
                    break;
                case "key":
                    KeyCode key;
                    // Key names match in any casing; the key is held for one step and released on
                    // the next.
                    if (words.Length < 2 || !Enum.TryParse(words[1], true, out key)) { goto default; }
                    Engine.Key(key, true);
                    Engine.Step();
                    Engine.Key(key, false);
                    Engine.Step();
                    break;
                case "wait":
                    if (!HasNumbers(words, 1)) { goto default; }
                    Engine.Run(Number(words[1]));
                    break;
                case "dump":
                    Dump(manager, output);
                    break;
                case "quit":
                    return;
                default:
                    output.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Whether the words after the command hold the count of numbers it reads; a line that doesn't is skipped as unknown.
    /// </summary>
    static bool HasNumbers(string[] words, int count)
    {
        // The length check is needed because Take would return fewer words and All would still
        // pass them: "touch 3" has two words, and 2 > 2 fails. Words after the counted ones are
        // ignored.
        return words.Length > count && words.Skip(1).Take(count).All(word => float.TryParse(word, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _));
    }

    /// <summary>
    /// Each live object with its screen position (its centre, y from the bottom) and what it shows.
    /// </summary>
    public static void Dump(UILayerManager manager, TextWriter output)
    {
        foreach (UILayerContainer layer in manager.layers)
        {
            // The index is cast to LayerIDs, which names the layer only while manager.layers is
            // kept in LayerIDs order.
            if (layer.Active) { output.WriteLine("layer: " + (LayerIDs)Array.IndexOf(manager.layers, layer)); }
        }
        GameplayUILayer gameplay = GameplayUILayer.Instance;
        // Seconds are rounded up, so 2.1 seconds left prints 3.
        if (gameplay.Active) { output.WriteLine("points: " + gameplay.points + ", seconds left: " + Mathf.CeilToInt(gameplay.secondsLeft)); }

        foreach (GameObject go in Engine.liveObjects)
        {
            CoreElem element = go.GetComponent<CoreElem>();
            Brain brain = go.GetComponent<Brain>();
            Power power = go.GetComponent<Power>();
            // Only the first matching kind is printed for an object: a UI element, else a brain,
            // else a power, else a root object with a renderer. Any other object is left out.
            if (element != null)
            {
                string shows = element is CoreTxt ? "text \"" + ((CoreTxt)element).text + "\"" : element is CoreGrp ? "group" : !string.IsNullOrEmpty(element.atlasPart) ? element.atlasPart : element.material.mainTexture.name;
                // Groups report their transform position; other elements report the centre of
                // their renderer's bounds.
                Vector3 at = element is CoreGrp ? go.transform.position : go.renderer.bounds.center;
                bool hidden = element.hidden || (go.renderer != null && !go.renderer.enabled);
                output.WriteLine((element is CoreBtn ? "button " : element is CoreTxt ? "text " : element is CoreGrp ? "group " : "texture ") + shows + " at " + Screen(Dream2DUI.uiCamera, at) + (hidden ? " hidden" : " shown"));
            }
            else if (brain != null)
            {
                output.WriteLine("brain " + brain.points + " points at " + Screen(UnityEngine.Camera.main, go.transform.position) + (brain.lightning1.enabled ? " linked" : ""));
            }
            else if (power != null)
            {
                output.WriteLine(power.GetType().Name + " " + power.model.GetComponent<SpriteSingle>().partName + " at " + Screen(UnityEngine.Camera.main, go.transform.position));
            }
            else if (go.renderer != null && go.transform.parent == null)
            {
                output.WriteLine(go.name + " at " + Screen(UnityEngine.Camera.main, go.renderer.bounds.center));
            }
        }
    }

    static string Screen(Camera camera, Vector3 world)
    {
        Vector3 p = camera.WorldToScreenPoint(world);
        // Both axes are rounded to whole pixels, so (99.6, 40.2) gives "100,40".
        return Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(p.y);
    }
}
