/*
 * Drives matches frame by frame through PlayerLoop and Input. Checks formation spots, ball pickup
 * and control, the J and K keys, tackles, and goal resets. Every test starts from a freshly loaded
 * scene, so positions and states set in one test do not carry into another.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : SceneTest
{
    /// <summary>
    /// playerState holds an int, so each enum state is cast once here for the assertions.
    /// </summary>
    private const int NoMove = (int)SoccerPlayer.PlayerStates.NoMove;
    private const int Move = (int)SoccerPlayer.PlayerStates.Move;
    private const int AutoMove = (int)SoccerPlayer.PlayerStates.AutoMove;
    private const int Tackle = (int)SoccerPlayer.PlayerStates.Tackle;
    private const int Stunned = (int)SoccerPlayer.PlayerStates.Stunned;
    private const int Shoot = (int)SoccerPlayer.PlayerStates.Shoot;

    /// <summary>
    /// Team1 first, then Team2; used wherever a check must hold for every player of both teams.
    /// </summary>
    private SoccerPlayer[] Everyone => scene.match.Team1.Concat(scene.match.Team2).ToArray();

    [Fact]
    public void TeamsTakeTheirFormationSpotsWhenTheSceneLoads()
    {
        // Index 0 is the keeper at each end, and indices 2 and 3 share an x and mirror each other
        // in z.
        float[] team1X = { -17.5f, -12.5f, -8.5f, -8.5f, -3.5f };
        float[] team2X = { 17, 12, 6, 6, 3.5f };
        float[] z = { 0, 0, -3.67f, 3.67f, 0 };
        for (int i = 0; i < 5; i++)
        {
            Near(team1X[i], scene.match.Team1[i].startPosition.x);
            Near(z[i], scene.match.Team1[i].startPosition.z);
            Near(team2X[i], scene.match.Team2[i].startPosition.x);
            Near(z[i], scene.match.Team2[i].startPosition.z);
        }
    }

    [Fact]
    public void StartingTheMatchPutsEveryoneOnItsSpotFreeToMoveAndShowsTheScore()
    {
        // Leonel is moved off its spot first so that StartMatch has something to reset; the score
        // text stays hidden until the match starts.
        Place(Player("Leonel"), 0, 5);
        Assert.False(scene.match.Team1PointsText.gameObject.activeInHierarchy);

        StartMatch();

        foreach (SoccerPlayer player in Everyone)
        {
            Near(player.startPosition.x, player.transform.position.x);
            Near(player.startPosition.z, player.transform.position.z);
            Assert.Equal(Move, player.playerState);
        }
        Assert.True(scene.match.Team1PointsText.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheTeamOneCarrierIsControlledMovedAndShootsWithJ()
    {
        StartMatch();
        SoccerPlayer lupo = Player("Lupo");
        // The ball sits just ahead of Lupo's spot (-8.5, -3.67), so one frame is enough for Lupo
        // to pick it up and take control.
        PlaceBall(-7.9f, -3.67f);
        PlayerLoop.Run(1);
        Assert.Same(lupo.transform, scene.ball.transform.parent);
        Assert.Same(lupo, scene.match.playerControl);

        // Handing the ball to an opponent leaves playerControl on Lupo.
        scene.ball.SetPlayerParent(Player("Raxo").transform);
        PlayerLoop.Run(1);
        Assert.Same(lupo, scene.match.playerControl);

        scene.ball.SetPlayerParent(lupo.transform);
        Input.SetAxis("Horizontal", 1);
        PlayerLoop.Run(10);
        Input.SetAxis("Horizontal", 0);
        // Ten frames of full right input give 10 × 0.02 × 3.3 × 0.9 = 0.594, so Lupo ends near x =
        // -7.906.
        Near(-8.5f + 10 * 0.02f * 3.3f * 0.9f, lupo.transform.position.x);

        // J with the ball releases it at once, and five frames later it has travelled more than
        // 0.5 toward +x.
        Input.PressKey(KeyCode.J);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        float shotFrom = scene.ball.transform.position.x;
        PlayerLoop.Run(5);
        Assert.True(scene.ball.transform.position.x > shotFrom + 0.5f);
    }

    [Fact]
    public void KPassesToTheNearestTeammateAndJWithoutTheBallTackles()
    {
        StartMatch();
        SoccerPlayer rudo = Player("Rudo");
        // Rudo is moved 2.33 from Toby's spot (-8.5, 3.67), closer than any other teammate, so K
        // must choose Rudo as receiver.
        Place(rudo, -8.5f, 6);
        PlaceBall(-7.9f, 3.67f);
        PlayerLoop.Run(1);
        // The ball is next to Toby's spot, so Toby, not Lupo, becomes the controlled player.
        Assert.Same(Player("Toby"), scene.match.playerControl);

        Input.PressKey(KeyCode.K);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        // Control moves to the receiver while the ball is still loose.
        Assert.Same(rudo, scene.match.playerControl);

        // Rudo has no ball, so the same J key starts a tackle instead of a shot.
        Input.PressKey(KeyCode.J);
        PlayerLoop.Run(1);
        Assert.Equal(Tackle, rudo.playerState);
    }

    [Fact]
    public void OnlyAFreePlayerTakesTheLooseBallAndTacklesTakeItOrKnockItLoose()
    {
        StartMatch();
        SoccerPlayer felix = Player("Félix");
        // The ball is reset on each pass, so each busy state gets its own frame next to Félix's
        // spot at -17.5.
        foreach (int busy in new[] { Shoot, NoMove, Stunned })
        {
            felix.playerState = busy;
            PlaceBall(-16.8f, 0);
            PlayerLoop.Run(1);
            Assert.Null(scene.ball.transform.parent);
        }

        felix.playerState = Move;
        PlayerLoop.Run(1);
        Assert.Same(felix.transform, scene.ball.transform.parent);
        // Once carried, the ball is held at -16.9, which is 0.6 in front of Félix's spot rather
        // than where it was placed.
        Near(-16.9f, scene.ball.transform.position.x);

        SoccerPlayer raxo = Player("Raxo");
        Place(raxo, -15.5f, 0);
        // Raxo needs some frames to reach the ball; the loop stops as soon as Raxo has it and caps
        // the wait at 20 frames.
        for (int i = 0; i < 20 && scene.ball.transform.parent != raxo.transform; i++)
        {
            PlayerLoop.Run(1);
        }
        Assert.Same(raxo.transform, scene.ball.transform.parent);
        // Losing the ball to a tackle stuns the carrier and clears its ball reference.
        Assert.Equal(Stunned, felix.playerState);
        Assert.Null(felix.ball);

        SoccerPlayer toby = Player("Toby");
        SoccerPlayer rako = Player("Rako");
        Place(toby, -8.5f, 3.67f);
        PlaceBall(-7.9f, 3.67f);
        scene.ball.SetPlayerParent(toby.transform);
        // Rako stands 0.9 behind Toby and faces +x, so the tackle comes from behind. The ball is
        // expected loose and moving faster than 4 in x.
        Place(rako, -9.4f, 3.67f);
        rako.playerState = Tackle;
        rako.lookDirection = new Vector3(1, 0, 0);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        Assert.Equal(Stunned, toby.playerState);
        Assert.True(scene.ball.GetComponent<Rigidbody>().linearVelocity.x > 4);
    }

    [Fact]
    public void AGoalScoresFreezesEveryoneAndResetsThePitch()
    {
        StartMatch();
        // Placing the ball at x = 20.5 scores for Team1 in one frame and hands control to Leonel.
        PlaceBall(20.5f, 0);
        PlayerLoop.Run(1);
        Assert.Equal(1, scene.match.Team1Points);
        Assert.Equal("1", scene.match.Team1PointsText.text);
        Assert.Same(Player("Leonel"), scene.match.playerControl);

        // The freeze lasts 150 frames counting the scoring frame. After 149 more, everyone is
        // still NoMove and the point has not been counted twice; the next frame switches all
        // players to AutoMove.
        PlayerLoop.Run(149);
        Assert.All(Everyone, p => Assert.Equal(NoMove, p.playerState));
        Assert.Equal(1, scene.match.Team1Points);
        PlayerLoop.Run(1);
        Assert.All(Everyone, p => Assert.Equal(AutoMove, p.playerState));
        // Another 150 frames of AutoMove bring each player back to its start spot, free to move,
        // with the ball back at x = 0.
        PlayerLoop.Run(150);
        foreach (SoccerPlayer player in Everyone)
        {
            Near(player.startPosition.x, player.transform.position.x);
            Near(player.startPosition.z, player.transform.position.z);
            Assert.Equal(Move, player.playerState);
        }
        Near(0, scene.ball.transform.position.x);

        // The mirror goal at -20.5 scores for Team2 and leaves Team1's point untouched.
        PlaceBall(-20.5f, 0);
        PlayerLoop.Run(1);
        Assert.Equal(1, scene.match.Team2Points);
        Assert.Equal("1", scene.match.Team2PointsText.text);
        Assert.Equal(1, scene.match.Team1Points);
    }
}
