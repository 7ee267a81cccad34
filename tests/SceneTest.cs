/*
 * Helpers find players and objects by name, place them on the ground plane, capture console output
 * and compare floats within a tolerance. Tests run one at a time because Output swaps the
 * process-wide Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the example's scene and runs its first frame, as the program does.
/// </summary>
public abstract class SceneTest
{
    protected readonly Scene scene = Scene.Load();

    protected SceneTest()
    {
        PlayerLoop.Run(1);
    }

    protected SoccerPlayer Player(string name)
    {
        // First throws when no player on either team has that name, so a misspelt name fails the
        // test instead of yielding null.
        return scene.match.Team1.Concat(scene.match.Team2).First(p => p.gameObject.name == name);
    }

    protected GameObject Object(string name)
    {
        return scene.objects.First(o => o.name == name);
    }

    protected void StartMatch()
    {
        scene.match.StartMatch();
        PlayerLoop.Run(1);
    }

    protected void Place(SoccerPlayer player, float x, float z)
    {
        // Sets y = 0 and leaves the player's state and velocity untouched.
        player.transform.position = new Vector3(x, 0, z);
    }

    protected void PlaceBall(float x, float z)
    {
        scene.ball.transform.position = new Vector3(x, 0.35f, z);
        // Zeroing the velocity keeps earlier motion from carrying the ball off its new spot.
        scene.ball.GetComponent<Rigidbody>().linearVelocity = Vector3.zero;
    }

    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally so a throwing action does not leave later code writing into this
            // buffer.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        // Bounds are inclusive: with the default 0.01, an expected 2 accepts 1.99 to 2.01.
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }
}
