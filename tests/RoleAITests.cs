/*
 * Checks the computer-controlled team's choices by role: a keeper passes or holds, a defender
 * dribbles or passes, and a forward passes or shoots. Also checks that a player turns away from an
 * opponent straight ahead. The constructor starts the match, so every player begins on its
 * formation spot.
 */
using UnityEngine;
using Xunit;

public class RoleAITests : SceneTest
{
    public RoleAITests()
    {
        StartMatch();
    }

    [Fact]
    public void AKeeperPassesWithinTenAndOtherwiseGuardsItsBox()
    {
        // The ball lies 0.6 in front of Ulmo at x = 17. Coraza, at 12, is within ten, so Ulmo
        // passes at once and the ball moves toward -x.
        PlaceBall(16.4f, 0);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        Assert.Same(Player("Coraza"), scene.match.player2ShouldGetBall);
        Assert.True(scene.ball.GetComponent<Rigidbody>().linearVelocity.x < 0);

        // With the ball far off at z = 30, Félix is expected to settle at (-15, 4) within 150
        // frames.
        PlaceBall(-10, 30);
        PlayerLoop.Run(150);
        Near(-15, Player("Félix").transform.position.x, 0.05f);
        Near(4, Player("Félix").transform.position.z, 0.05f);
    }

    [Fact]
    public void AKeeperWithNoTeammateWithinTenHoldsTheBallAndStandsStill()
    {
        // Moves every Team2 outfielder to (-10, 0), about 27 from Ulmo, so no teammate is within
        // ten.
        foreach (string name in new[] { "Coraza", "Raxo", "Rako", "Rayo" })
        {
            Place(Player(name), -10, 0);
        }
        PlaceBall(16.4f, 3);
        PlayerLoop.Run(50);
        Assert.Same(Player("Ulmo").transform, scene.ball.transform.parent);
        Vector3 position = Player("Ulmo").transform.position;
        PlayerLoop.Run(50);
        Near(position.x, Player("Ulmo").transform.position.x);
        Near(position.z, Player("Ulmo").transform.position.z);
    }

    [Fact]
    public void ADefenderDribblesTowardTheOtherGoalAndPassesWithinSix()
    {
        SoccerPlayer coraza = Player("Coraza");
        PlaceBall(11.4f, 0);
        // Ten frames let Coraza, at 12, take the ball from 11.4 and start carrying it toward -x
        // along z = 0.
        PlayerLoop.Run(10);
        Assert.Same(coraza.transform, scene.ball.transform.parent);
        Assert.True(coraza.transform.position.x < 11.9f);
        Near(0, coraza.transform.position.z);

        // Raxo at (9, 2) is at most about 3.5 from Coraza, who is below x = 11.9, so the pass goes
        // out on the next frame.
        Place(Player("Raxo"), 9, 2);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        Assert.Same(Player("Raxo"), scene.match.player2ShouldGetBall);
    }

    [Fact]
    public void ADefenderKeepsTheBallWhenAnOpponentStandsInThePassingLane()
    {
        PlaceBall(11.4f, 0);
        PlayerLoop.Run(10);
        // Rudo of Team1 stands on the straight line between Coraza and Raxo, which keeps the pass
        // from being made even though Raxo is within six.
        Place(Player("Raxo"), 7, 0);
        Place(Player("Rudo"), 8.5f, 0);
        PlayerLoop.Run(1);
        Assert.Same(Player("Coraza").transform, scene.ball.transform.parent);
        Assert.Null(scene.match.player2ShouldGetBall);
    }

    [Fact]
    public void AForwardPassesWhenMoreThanTwoOpponentsAreWithinFifteen()
    {
        // Around Rayo at (2, 0), four Team1 players lie within fifteen: Rudo at about 2.3, Leonel
        // at 5.5, and Lupo and Toby at about 11.1. Félix, at 19.5, does not count.
        Place(Player("Rayo"), 2, 0);
        Place(Player("Rudo"), 1.4f, 2.2f);
        PlaceBall(1.4f, 0);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        Assert.Same(Player("Coraza"), scene.match.player2ShouldGetBall);
    }

    [Fact]
    public void AForwardWithinEightOfTheGoalShoots()
    {
        SoccerPlayer rayo = Player("Rayo");
        // Rayo is placed within eight of the Team1 end, with the ball 0.6 in front of it toward
        // that end.
        Place(rayo, -13, 3);
        PlaceBall(-13.6f, 3);
        PlayerLoop.Run(1);
        Assert.Null(scene.ball.transform.parent);
        Assert.Equal((int)SoccerPlayer.PlayerStates.Shoot, rayo.playerState);
        Vector3 velocity = scene.ball.GetComponent<Rigidbody>().linearVelocity;
        // The expected shot direction leans about 23 degrees from -x toward -z.
        Near(-0.919f, velocity.normalized.x);
        Near(-0.394f, velocity.normalized.z);
    }

    [Fact]
    public void AnOpponentStraightAheadTurnsTheHeadingByTwentyDegrees()
    {
        // Rudo at (9, 0) sits directly ahead of Coraza along -x. The expected heading (-0.940,
        // 0.342) is -x turned by 20 degrees, since cos 20° ≈ 0.940 and sin 20° ≈ 0.342.
        Place(Player("Rudo"), 9, 0);
        PlaceBall(11.4f, 0);
        PlayerLoop.Run(1);
        Vector3 heading = Player("Coraza").lookDirection;
        Near(-0.940f, heading.x);
        Near(0.342f, heading.z);
    }
}
