/*
 * Creates every object through Make, which records it in objects, and fills component fields by
 * reflection through Set, so the field names here must match the scripts. The team screens come
 * first because their default rosters become the cards: the first five go to Team1 and the rest to
 * Team2 as pitch players. The ball, goals, hidden in-game UI, camera, card screen, lineup panel
 * and chaser follow, each wired to the match or the ball. Load clears the player loop first, so a
 * new scene never runs beside objects of an earlier one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match scene built in code, as the engine would load it: the objects, the values the editor
/// serializes into them, and the cards as assets. Nothing runs until the first frame.
/// </summary>
public class Scene
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    /// <summary>
    /// Indexed to match SoccerPosition: Portero 0 is GoalKeeper, Defensa 1 Defender, Mediocampo 2
    /// Midfielder and Delantero 3 Forward. A name not listed gives -1, which is no named position.
    /// </summary>
    private static readonly string[] positionNames = { "Portero", "Defensa", "Mediocampo", "Delantero" };

    /// <summary>
    /// Kept in creation order; Show walks this list rather than the player loop's.
    /// </summary>
    public readonly List<GameObject> objects = new List<GameObject>();
    public SoccerPlayerChar[] cards;
    public MatchManager match;
    public TestBall ball;
    public FollowCamera followCamera;
    public TestCardDisplay cardDisplay;
    public TestTeamManager lineup;
    public TeamManager playerTeamScreen;
    public TeamManager rivalTeamScreen;
    public AI chaser;

    public static Scene Load()
    {
        PlayerLoop.Clear();
        Scene scene = new Scene();
        scene.Build();
        return scene;
    }

    private void Build()
    {
        playerTeamScreen = TeamScreen("PlayerTeam", true);
        rivalTeamScreen = TeamScreen("RivalTeam", false);
        // The player screen goes first, so its roster fills the first cards.
        cards = Cards(playerTeamScreen).Concat(Cards(rivalTeamScreen)).ToArray();

        match = Make("MatchManager").AddComponent<MatchManager>();
        // The split is fixed at five: with a player roster of another length, cards move between
        // the teams.
        match.Team1 = cards.Take(5).Select(card => Player(card, true)).ToArray();
        match.Team2 = cards.Skip(5).Select(card => Player(card, false)).ToArray();
        // The goals sit at x -20 and 20, each with a 2 by 8 trigger box on the pitch plane.
        match.Team1Goal = Goal("Team1Goal", -20);
        match.Team2Goal = Goal("Team2Goal", 20);

        GameObject ballObject = Make("Ball");
        ballObject.transform.position = new Vector3(0, 0.35f, 0);
        // Damping 1 makes each physics step keep 1 - 1 × 0.02 = 98% of the ball's speed.
        ballObject.AddComponent<Rigidbody>().linearDamping = 1;
        SphereCollider sphere = ballObject.AddComponent<SphereCollider>();
        sphere.radius = 0.35f;
        // As a trigger, the ball gets OnTriggerStay on every step it overlaps a player or goal,
        // not OnCollisionEnter.
        sphere.isTrigger = true;
        ball = ballObject.AddComponent<TestBall>();
        Set(ball, "FieldMarker", Make("FieldMarker").transform);
        match.ball = ball;

        GameObject inGameUI = Make("InGameUI");
        // While inactive, its children are hidden from Show and get no frame calls.
        inGameUI.SetActive(false);
        Set(match, "inGameUI", inGameUI);
        match.Team1PointsText = Make("Team1Points", inGameUI.transform).AddComponent<TextMeshProUGUI>();
        match.Team2PointsText = Make("Team2Points", inGameUI.transform).AddComponent<TextMeshProUGUI>();
        match.Team1PointsText.text = "0";
        match.Team2PointsText.text = "0";

        GameObject cameraObject = Make("Camera");
        cameraObject.transform.position = new Vector3(0, 12, -14);
        followCamera = cameraObject.AddComponent<FollowCamera>();
        followCamera.target = ball.transform;
        followCamera.horizontalLimit = 0.5f;
        followCamera.verticalLimit = 0.5f;

        GameObject cardScreen = Make("CardScreen");
        cardDisplay = cardScreen.AddComponent<TestCardDisplay>();
        Set(cardDisplay, "imageCard", Make("CardImage", cardScreen.transform).AddComponent<Image>());
        foreach (string field in new[] { "nameText", "descriptionText", "positionText", "statsText" })
        {
            Set(cardDisplay, field, Make(field, cardScreen.transform).AddComponent<Text>());
        }

        GameObject panel = Make("Lineup");
        // Adding a RectTransform replaces the plain Transform, so this becomes the panel's
        // transform.
        RectTransform panelRect = panel.AddComponent<RectTransform>();
        panelRect.anchorMin = new Vector2(0.2f, 0.2f);
        panelRect.anchorMax = new Vector2(0.8f, 0.8f);
        lineup = panel.AddComponent<TestTeamManager>();
        Set(lineup, "Team1Displays", Displays("Team1Display", panelRect));
        Set(lineup, "Team2Displays", Displays("Team2Display", panelRect));

        GameObject chaserObject = Make("Chaser");
        chaserObject.transform.position = new Vector3(-5, 0.35f, 0);
        // A 2D body moves only x and y through its position, and the physics step never moves it.
        chaserObject.AddComponent<Rigidbody2D>();
        chaser = chaserObject.AddComponent<AI>();
        Set(chaser, "ballTF", ball.transform);
        Set(chaser, "moveSpeed", 2f);
    }

    private GameObject Make(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent);
        objects.Add(gameObject);
        return gameObject;
    }

    public static void Set(object target, string field, object value)
    {
        // GetField returns null for a name it does not find, so a misspelt field fails here with a
        // NullReferenceException. The value's type must also fit the field, or SetValue throws.
        target.GetType().GetField(field, Members).SetValue(target, value);
    }

    private TeamManager TeamScreen(string name, bool isteamplayer)
    {
        GameObject screen = Make(name);
        TeamManager team = screen.AddComponent<TeamManager>();
        Set(team, "isteamplayer", isteamplayer);
        // Builds field names such as porteroSlot and porteroText; each slot object carries both
        // its Image and its Text.
        foreach (string slot in new[] { "portero", "defensa", "delantero" })
        {
            GameObject slotObject = Make(name + "-" + slot, screen.transform);
            Set(team, slot + "Slot", slotObject.AddComponent<Image>());
            Set(team, slot + "Text", slotObject.AddComponent<Text>());
        }
        List<Image> midfieldSlots = new List<Image>();
        List<Text> midfieldTexts = new List<Text>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject slotObject = Make(name + "-mediocampo" + i, screen.transform);
            midfieldSlots.Add(slotObject.AddComponent<Image>());
            midfieldTexts.Add(slotObject.AddComponent<Text>());
        }
        Set(team, "mediocampistaSlots", midfieldSlots);
        Set(team, "mediocampistaTexts", midfieldTexts);
        return team;
    }

    /// <summary>
    /// The cards are the screen's default roster, made into assets.
    /// </summary>
    private static SoccerPlayerChar[] Cards(TeamManager screen)
    {
        // Called through reflection with the Members flags, which reach non-public methods too. It
        // has to fill jugadores before the next line reads it.
        screen.GetType().GetMethod("InicializarEquipoPorDefecto", Members).Invoke(screen, null);
        return screen.jugadores.Select(Card).ToArray();
    }

    private static SoccerPlayerChar Card(PlayerData data)
    {
        SoccerPlayerChar card = ScriptableObject.CreateInstance<SoccerPlayerChar>();
        card.position = (SoccerPosition)Array.IndexOf(positionNames, data.position);
        // Keepers put their REF and ALC into the DEF_REF and RES_ALC slots that DEF and RES fill
        // for outfield cards.
        bool keeper = card.position == SoccerPosition.GoalKeeper;
        card.name = data.name;
        card.species = data.species;
        // Common is the only rarity.
        card.rarity = CardRarity.Common;
        card.description = data.description;
        card.TIR = data.TIR;
        card.VEL = data.VEL;
        card.REG = data.REG;
        card.PAS = data.PAS;
        card.DEF_REF = keeper ? data.REF : data.DEF;
        card.RES_ALC = keeper ? data.ALC : data.RES;
        card.portrait = data.image;
        card.cardImage = data.imagesmall;
        return card;
    }

    private SoccerPlayer Player(SoccerPlayerChar card, bool isTeam1)
    {
        GameObject gameObject = Make(card.name);
        // LayerMask maps Players to 1, so a Raycast masked with GetMask("Players") = 2 hits only
        // these colliders.
        gameObject.layer = LayerMask.NameToLayer("Players");
        gameObject.AddComponent<Rigidbody>();
        gameObject.AddComponent<CapsuleCollider>();
        gameObject.AddComponent<SpriteRenderer>();
        SoccerPlayer player = gameObject.AddComponent<SoccerPlayer>();
        player.isTeam1 = isTeam1;
        player.character = card;
        return player;
    }

    private Transform Goal(string name, float x)
    {
        GameObject gameObject = Make(name);
        gameObject.tag = "Goal";
        gameObject.transform.position = new Vector3(x, 0, 0);
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.size = new Vector3(2, 2, 8);
        box.isTrigger = true;
        return gameObject.transform;
    }

    private TestPlayerDisplay[] Displays(string name, Transform panel)
    {
        TestPlayerDisplay[] displays = new TestPlayerDisplay[5];
        for (int i = 0; i < displays.Length; i++)
        {
            GameObject gameObject = Make(name + (i + 1));
            gameObject.AddComponent<RectTransform>().SetParent(panel);
            displays[i] = gameObject.AddComponent<TestPlayerDisplay>();
            Set(displays[i], "playerImage", gameObject.AddComponent<Image>());
            Set(displays[i], "playerText", gameObject.AddComponent<Text>());
        }
        return displays;
    }
}
