/*
 * Places both teams on the pitch according to how many players each has in each position. Each
 * frame it then tracks how far each team has advanced, drops designated ball chasers, and picks
 * which Team1 player the human controls. The query methods report the ball owner, a team's players
 * near a point, and a team's goalkeeper. Goal updates the score, puts every player into goal
 * behaviour, hands control to a random Team1 forward or midfielder and resets the ball. Instance
 * is assigned in Awake, so it is only available from that point on.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class MatchManager : MonoBehaviour
{
    public static MatchManager Instance;
    /// <summary>
    /// Team1 player steered by the human: set from the ball owner while playerCanControl is true,
    /// cleared when it is false, and reassigned after a goal.
    /// </summary>
    public SoccerPlayer playerControl;
    public TestBall ball;

    [SerializeField] GameObject inGameUI;

    //Match Parameters
    public bool playerCanControl = true;

    //Team 1 Parameters
    [Header("Team 1 Parameters")]
    public SoccerPlayer[] Team1;
    public int Team1Points;
    public TextMeshProUGUI Team1PointsText;
    /// <summary>
    /// Count of players per position, indexed by the integer value of SoccerPosition, so that enum
    /// must stay within 0 to 3 or the increment goes out of range.
    /// </summary>
    public int[] Team1Comp;
    public Transform Team1Goal;
    /// <summary>
    /// Largest x reached by any Team1 player, never less than its goal's x; recomputed every frame.
    /// </summary>
    public float Team1MaxReach;
    /// <summary>
    /// Cleared by UpdateShouldGetBall as soon as a player on the same team holds the ball.
    /// </summary>
    public SoccerPlayer player1ShouldGetBall;

    //Team 2 Parameters
    [Header("Team 2 Parameters")]
    public SoccerPlayer[] Team2;
    public int Team2Points;
    public TextMeshProUGUI Team2PointsText;
    public int[] Team2Comp;
    public Transform Team2Goal;
    /// <summary>
    /// Mirror of Team1MaxReach: smallest x of any Team2 player, never more than its goal's x.
    /// </summary>
    public float Team2MaxReach;
    public SoccerPlayer player2ShouldGetBall;

    void Awake()
    {
        Instance = this;
        PrepareTeams();
    }

    public void PrepareTeams()
    {
        // The counts must be complete before the loop below, because each player's slot offset
        // subtracts the counts of earlier positions.
        Team1Comp = new int[4];
        foreach (var p in Team1)
        {
            Team1Comp[(int)p.character.position]++;
        }

        // Players fan out along z across a 22-unit band, and a player's slot within its line is i
        // minus the counts of earlier lines, so the array must be ordered goalkeepers, defenders,
        // midfielders, forwards. With one keeper and four defenders, the keeper gets z = 0, the
        // defender at i = 1 gets 22 * ((2 - 1) / 5 - 0.5) = -6.6, and the one at i = 4 gets 6.6.
        for (int i = 0; i < Team1.Length; i++)
        {
            Team1[i].startPosition = Vector3.zero;
            switch (Team1[i].character.position)
            {
                case SoccerPosition.GoalKeeper:
                    Team1[i].startPosition.x = -17.5f;
                    Team1[i].startPosition.z = 22 * ((i + 1f) / (Team1Comp[0] + 1) - 0.5f);
                    break;
                case SoccerPosition.Defender:
                    Team1[i].startPosition.x = -12.5f;
                    Team1[i].startPosition.z = 22 * ((i + 1f - Team1Comp[0]) / (Team1Comp[1] + 1) - 0.5f);
                    break;
                case SoccerPosition.Midfielder:
                    Team1[i].startPosition.x = -8.5f;
                    Team1[i].startPosition.z = 22 * ((i + 1f - Team1Comp[0] - Team1Comp[1]) / (Team1Comp[2] + 1) - 0.5f);
                    break;
                case SoccerPosition.Forward:
                    Team1[i].startPosition.x = -3.5f;
                    Team1[i].startPosition.z = 22 * ((i + 1f - Team1Comp[0] - Team1Comp[1] - Team1Comp[2]) / (Team1Comp[3] + 1) - 0.5f);
                    break;
            }
            // Only x and z come from the layout; the player's current height is kept.
            Team1[i].transform.position = new Vector3(Team1[i].startPosition.x, Team1[i].transform.position.y, Team1[i].startPosition.z);
        }

        // Team2 repeats the same layout on positive x, with its own line depths.
        Team2Comp = new int[4];
        foreach (var p in Team2)
        {
            Team2Comp[(int)p.character.position]++;
        }

        for (int i = 0; i < Team2.Length; i++)
        {
            Team2[i].startPosition = Vector3.zero;
            switch (Team2[i].character.position)
            {
                case SoccerPosition.GoalKeeper:
                    Team2[i].startPosition.x = 17.0f;
                    Team2[i].startPosition.z = 22 * ((i + 1f) / (Team2Comp[0] + 1) - 0.5f);
                    break;
                case SoccerPosition.Defender:
                    Team2[i].startPosition.x = 12.0f;
                    Team2[i].startPosition.z = 22 * ((i + 1f - Team2Comp[0]) / (Team2Comp[1] + 1) - 0.5f);
                    break;
                case SoccerPosition.Midfielder:
                    Team2[i].startPosition.x = 6.0f;
                    Team2[i].startPosition.z = 22 * ((i + 1f - Team2Comp[0] - Team2Comp[1]) / (Team2Comp[2] + 1) - 0.5f);
                    break;
                case SoccerPosition.Forward:
                    Team2[i].startPosition.x = 3.5f;
                    Team2[i].startPosition.z = 22 * ((i + 1f - Team2Comp[0] - Team2Comp[1] - Team2Comp[2]) / (Team2Comp[3] + 1) - 0.5f);
                    break;
            }
            Team2[i].transform.position = new Vector3(Team2[i].startPosition.x, Team2[i].transform.position.y, Team2[i].startPosition.z);
        }
    }

    void Update()
    {
        // The order matters: reach and chaser bookkeeping are refreshed before control is
        // reassigned from the current ball owner.
        CalcTeamsMaxReach();
        UpdateShouldGetBall();
        UpdatePlayerControl();
    }


    void UpdatePlayerControl()
    {
        // When the ball is loose or held by Team2, playerControl keeps its previous value rather
        // than being cleared.
        if (playerCanControl)
        {
            SoccerPlayer ballOwner = GetBallOwner();
            if (ballOwner != null && ballOwner.isTeam1)
            {
                playerControl = ballOwner;
                return;
            }
        }
        else
        {
            playerControl = null;
        }
    }

    public void Goal(bool toTeam1Goal)
    {
        // toTeam1Goal names the goal the ball entered, so false scores for Team1 and true scores
        // for Team2.
        if (!toTeam1Goal)
        {
            Team1Points += 1;
            Team1PointsText.text = Team1Points.ToString();
        }
        else
        {
            Team2Points += 1;
            Team2PointsText.text = Team2Points.ToString();
        }

        foreach (var p in Team1)
        {
            p.StartGoalBehavior();
        }

        foreach (var p in Team2)
        {
            p.StartGoalBehavior();
        }


        // Control goes to a random Team1 forward; the integer Random.Range excludes its upper
        // bound, so every index is reachable. With no forwards a midfielder is picked, and with
        // neither playerControl is left unchanged.
        List<SoccerPlayer> candidates = Team1.ToList().FindAll(x => x.character.position == SoccerPosition.Forward);

        if (candidates.Count > 0)
        {
            playerControl = candidates[Random.Range(0, candidates.Count)];
        }
        else
        {
            candidates = Team1.ToList().FindAll(x => x.character.position == SoccerPosition.Midfielder);
            if (candidates.Count > 0)
            {
                playerControl = candidates[Random.Range(0, candidates.Count)];
            }
        }

        ball.ResetBall(6);
    }

    public void StartMatch()
    {
        foreach (var p in Team1)
        {
            p.SetToInitialPosition(0f);
        }

        foreach (var p in Team2)
        {
            p.SetToInitialPosition(0f);
        }

        inGameUI.SetActive(true);

    }

    public SoccerPlayer GetBallOwner()
    {
        // The ball counts as owned only while it is parented to an object that has a SoccerPlayer
        // component.
        if (ball.transform.parent != null && ball.transform.parent.TryGetComponent<SoccerPlayer>(out var player))
        {
            return player;
        }
        return null;
    }

    /// <summary>
    /// Scans one team, skips blacklisted players and keeps the nearest one; minDistance starts at
    /// range, so nobody beyond it qualifies. Because the test uses &lt;=, ties go to the later
    /// player. Returns null when no one qualifies, and blackList must not be null.
    /// </summary>
    public SoccerPlayer GetClosestPlayer(Vector3 position, bool fromTeam1, List<SoccerPlayer> blackList, float range = float.MaxValue)
    {
        SoccerPlayer closestPlayer = null;

        SoccerPlayer[] team = fromTeam1 ? Team1 : Team2;

        float minDistance = range;

        foreach (var player in team)
        {
            if (!blackList.Contains(player))
            {
                float playerDistance = Vector3.Distance(player.transform.position, position);
                if (playerDistance <= minDistance)
                {
                    closestPlayer = player;
                    minDistance = playerDistance;
                }
            }
        }

        return closestPlayer;
    }

    /// <summary>
    /// Collects every non-blacklisted player of one team whose distance is at most range; the
    /// result is empty when none match.
    /// </summary>
    public SoccerPlayer[] GetClosePlayers(Vector3 position, bool fromTeam1, List<SoccerPlayer> blackList, float range = float.MaxValue)
    {
        List<SoccerPlayer> closestPlayers = new List<SoccerPlayer>();

        SoccerPlayer[] team = fromTeam1 ? Team1 : Team2;

        foreach (var player in team)
        {
            if (!blackList.Contains(player))
            {
                float playerDistance = Vector3.Distance(player.transform.position, position);
                if (playerDistance <= range)
                {
                    closestPlayers.Add(player);
                }
            }
        }

        closestPlayers.OrderByDescending(x => Vector3.Distance(x.transform.position, position));

        return closestPlayers.ToArray();
    }

    void CalcTeamsMaxReach()
    {
        // Starting from the goal's x means an empty team, or one standing entirely behind its
        // goal, reports the goal line. Team1 attacks toward larger x, so its maximum x is its
        // furthest advance.
        Team1MaxReach = Team1Goal.position.x;
        foreach (var player in Team1)
        {
            if (player.transform.position.x > Team1MaxReach)
            {
                Team1MaxReach = player.transform.position.x;
            }
        }

        // Team2 attacks toward smaller x, so its reach is the minimum x.
        Team2MaxReach = Team2Goal.position.x;
        foreach (var player in Team2)
        {
            if (player.transform.position.x < Team2MaxReach)
            {
                Team2MaxReach = player.transform.position.x;
            }
        }
    }

    void UpdateShouldGetBall()
    {
        var owner = GetBallOwner();
        if (owner != null)
        {
            // A chaser is dropped once its own team has possession; while the ball is loose or
            // held by the opponent, it stays set.
            if (player1ShouldGetBall != null && player1ShouldGetBall.isTeam1 == owner.isTeam1)
            {
                player1ShouldGetBall = null;
            }
            if (player2ShouldGetBall != null && player2ShouldGetBall.isTeam1 == owner.isTeam1)
            {
                player2ShouldGetBall = null;
            }
        }
    }


    /// <summary>
    /// Returns the first goalkeeper in the team array, or null when the team has none.
    /// </summary>
    public SoccerPlayer GetTeamGoalKeeper(bool fromTeam1)
    {
        if (fromTeam1)
        {
            return Team1.ToList().Find(x => x.character.position == SoccerPosition.GoalKeeper);
        }
        else
        {
            return Team2.ToList().Find(x => x.character.position == SoccerPosition.GoalKeeper);
        }
    }

    void OnDrawGizmos()
    {
        // Skipped outside play mode; during play, a yellow wire sphere of radius 5 marks the
        // controlled player.
        if (!Application.isPlaying)
        {
            return;
        }

        if (playerControl != null)
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(playerControl.transform.position, 5);
        }
    }
}
