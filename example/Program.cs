/*
 * Builds the scene, runs one frame so behaviours get Awake and Start, then takes one command per
 * input line. start, card, add and lineup call scene components directly without running a frame.
 * show lists the active objects and who controls the ball. A word made of w, a, s, d, j, k and
 * dots drives input through Keys, which alone advances frames.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene, runs the frames and passes typed keys and button
/// clicks in, one command a line, until the end of the input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scene scene = Scene.Load();
        PlayerLoop.Run(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splits into the command and the rest, so "card Some Name" keeps the name whole; a
            // blank line gives no words.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string argument = words.Length > 1 ? words[1].Trim() : "";
            // Stays 1 without a number; TryParse below overwrites it, so "w 30" runs 30 frames.
            int frames = 1;
            if (words[0] == "start")
            {
                scene.match.StartMatch();
            }
            else if (words[0] == "card" && scene.cards.FirstOrDefault(c => c.name == argument) is SoccerPlayerChar card)
            {
                // Only an exact card name gets here. An unknown name fails the test and, since
                // "card" is no key word, ends as an unknown command.
                scene.cardDisplay.MostrarCarta(card);
            }
            else if (words[0] == "add")
            {
                scene.cardDisplay.AgregarCartaAlEquipo();
            }
            else if (words[0] == "lineup")
            {
                scene.lineup.ActualizarUI();
            }
            else if (words[0] == "show")
            {
                Show(scene);
            }
            else if (words[0].Trim("wasdjk.".ToCharArray()) == "" && (argument == "" || int.TryParse(argument, out frames)))
            {
                // Reached when the word trims to empty, so "." alone runs frames with no input.
                Keys(words[0], frames);
            }
            else
            {
                Console.WriteLine("Unknown command: " + line.Trim());
            }
        }
    }

    /// <summary>
    /// Holds w, a, s and d for the frames given, with j and k pressed on the first of them.
    /// </summary>
    private static void Keys(string keys, int frames)
    {
        Input.SetAxis("Vertical", (keys.Contains('w') ? 1 : 0) - (keys.Contains('s') ? 1 : 0));
        Input.SetAxis("Horizontal", (keys.Contains('d') ? 1 : 0) - (keys.Contains('a') ? 1 : 0));
        if (keys.Contains('j'))
        {
            // Input.NextFrame shows the press to GetKeyDown in the run's first frame only, so j
            // and k fire once.
            Input.PressKey(KeyCode.J);
        }
        if (keys.Contains('k'))
        {
            Input.PressKey(KeyCode.K);
        }
        PlayerLoop.Run(frames);
        Input.SetAxis("Vertical", 0);
        Input.SetAxis("Horizontal", 0);
    }

    private static void Show(Scene scene)
    {
        // Children of an inactive object, like InGameUI's points texts, are skipped too.
        foreach (GameObject gameObject in scene.objects.Where(o => o.activeInHierarchy))
        {
            string shown = gameObject.name + " " + gameObject.transform.position;
            if (gameObject.TryGetComponent(out Image image))
            {
                shown += " sprite: " + (image.sprite == null ? "none" : image.sprite.name);
            }
            if (gameObject.TryGetComponent(out Text text))
            {
                shown += " text: " + text.text.Replace("\n", " | ");
            }
            if (gameObject.TryGetComponent(out TextMeshProUGUI score))
            {
                shown += " text: " + score.text;
            }
            Console.WriteLine(shown);
        }
        SoccerPlayer owner = scene.match.GetBallOwner();
        SoccerPlayer control = scene.match.playerControl;
        Console.WriteLine("ball: " + (owner == null ? "loose" : owner.gameObject.name) + ", control: " + (control == null ? "none" : control.gameObject.name));
    }
}
