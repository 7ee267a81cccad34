/*
 * Checks what the screens show: the card screen's texts, sprite and add-to-team action, the lineup
 * and team screens, the follow camera and the ball chaser. Each check reads the Text or Image
 * component of a scene object found by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
    private string TextOf(string name)
    {
        return Object(name).GetComponent<Text>().text;
    }

    private string SpriteOf(string name)
    {
        // Compares by sprite name; a missing Image or sprite throws and fails the test.
        return Object(name).GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void TheCardScreenShowsACardAndSwapsItIntoTeamOneByPosition()
    {
        SoccerPlayerChar coraza = scene.cards.First(c => c.name == "Coraza");
        scene.cardDisplay.MostrarCarta(coraza);
        Assert.Equal("Coraza", TextOf("nameText"));
        Assert.StartsWith("Nació bajo el sol abrasador", TextOf("descriptionText"));
        Assert.Equal("Posición: Defender", TextOf("positionText"));
        // Average (5+5+6+8+13+13)/6 = 50/6 ≈ 8.33, shown as 8.3.
        Assert.Equal("TIR: 5/100\nVEL: 5/100\nREG: 6/100\nPAS: 8/100\nDEF: 13/100\nRES: 13/100\nPromedio: 8.3/100", TextOf("statsText"));
        Assert.Equal("defensa2", SpriteOf("CardImage"));

        // Rudo is moved off first to show that the defender card takes Team1 slot 1 and that the
        // slot's player returns to its start spot (-12.5, 0).
        Place(Player("Rudo"), 0, 9);
        scene.cardDisplay.AgregarCartaAlEquipo();
        Assert.Same(coraza, scene.match.Team1[1].character);
        Near(-12.5f, Player("Rudo").transform.position.x);
        Near(0, Player("Rudo").transform.position.z);
    }

    [Fact]
    public void AddingWithNoCardShownWarnsAndChangesNothing()
    {
        SoccerPlayerChar[] team = scene.match.Team1.Select(p => p.character).ToArray();
        // Output captures the console so the warning can be read, and the team must keep the same
        // cards in the same order.
        Assert.Contains("Warning: No hay carta seleccionada para agregar.", Output(scene.cardDisplay.AgregarCartaAlEquipo));
        Assert.Equal(team, scene.match.Team1.Select(p => p.character));
    }

    [Fact]
    public void TheLineupPlacesEachDisplayAtItsPlayersSpotScaledToThePanel()
    {
        Vector3 lupo = Object("Team1Display3").transform.localPosition;
        // Pitch positions scale to panel pixels at 1920 × 0.6 / 44 ≈ 26.18 per unit in x, so -8.5
        // maps to about -222.5. In y the scale is 1080 × 0.6 / 22 ≈ 29.45, so -3.667 maps to about
        // -108.0.
        Near(-8.5f / 22 / 2 * 0.6f * 1920, lupo.x);
        Near(-3.667f / 11 / 2 * 0.6f * 1080, lupo.y);
        Assert.Equal("Lupo", TextOf("Team1Display3"));
        Assert.Equal("mediocampo2-small", SpriteOf("Team1Display3"));
        // The same x scale puts Rayo's 3.5 at about 91.6.
        Near(3.5f / 22 / 2 * 0.6f * 1920, Object("Team2Display5").transform.localPosition.x);
        Assert.Equal("Rayo", TextOf("Team2Display5"));
    }

    [Fact]
    public void TeamScreensFillTheirSlotsAndAgregarJugadorReplacesOrAppends()
    {
        Assert.Equal("Félix", TextOf("PlayerTeam-portero"));
        Assert.Equal("portero1-small", SpriteOf("PlayerTeam-portero"));
        Assert.Equal("Lupo", TextOf("PlayerTeam-mediocampo1"));
        Assert.Equal("Toby", TextOf("PlayerTeam-mediocampo2"));
        Assert.Equal("Coraza", TextOf("RivalTeam-defensa"));
        Assert.Equal("Rako", TextOf("RivalTeam-mediocampo2"));
        Assert.Equal("delantero2-small", SpriteOf("RivalTeam-delantero"));

        TeamManager team = scene.playerTeamScreen;
        // A "Mediocampo" player takes the first midfield slot, where Lupo was, leaving five
        // players with Toby still second.
        team.AgregarJugador(new PlayerData { name = "Nuevo", position = "Mediocampo" });
        Assert.Equal(5, team.jugadores.Count);
        Assert.Equal("Nuevo", TextOf("PlayerTeam-mediocampo1"));
        Assert.Equal("Toby", TextOf("PlayerTeam-mediocampo2"));

        // A position with no matching slot is appended at index 5. A null player is refused with a
        // warning, and the count stays at 6.
        team.AgregarJugador(new PlayerData { name = "Libre", position = "Líbero" });
        Assert.Equal("Libre", team.jugadores[5].name);
        Assert.Contains("Warning: Intentando agregar jugador nulo.", Output(() => team.AgregarJugador(null)));
        Assert.Equal(6, team.jugadores.Count);
    }

    [Fact]
    public void TheCameraFollowsTheBallAndThenItsCarrier()
    {
        PlaceBall(4, 2);
        PlayerLoop.Run(1);
        Vector3 camera = scene.followCamera.transform.position;
        // For a free ball at (4, 2), the camera is expected at (2, 12, -13).
        Near(2, camera.x);
        Near(12, camera.y);
        Near(-13, camera.z);

        // Once Leonel carries the ball, the camera follows Leonel from the next frame on.
        scene.ball.SetPlayerParent(Player("Leonel").transform);
        PlayerLoop.Run(1);
        Near(-1.75f, scene.followCamera.transform.position.x);
        Near(-14, scene.followCamera.transform.position.z);
    }

    [Fact]
    public void TheChaserStepsTowardTheBallEachPhysicsStepAndStaysStillWithoutOne()
    {
        Transform chaser = scene.chaser.transform;
        PlayerLoop.Run(10);
        // The constructor's frame plus ten more make 11 steps of 2 × 0.02 = 0.04 each. The chaser
        // goes from x = -5 to -4.56 and holds y = 0.35.
        Near(-5 + 11 * 2 * 0.02f, chaser.position.x, 0.001f);
        Near(0.35f, chaser.position.y, 0.001f);

        // Scene.Set clears the ballTF field by name; with no target, the chaser must not move over
        // ten more frames.
        Scene.Set(scene.chaser, "ballTF", null);
        PlayerLoop.Run(10);
        Near(-5 + 11 * 2 * 0.02f, chaser.position.x, 0.001f);
    }
}
