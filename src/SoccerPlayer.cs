/*
 * Drives one soccer player in a 3D match. Each frame, Update reads key presses for the controlled
 * player, picks a velocity from the current state, flips the sprite and moves the Rigidbody. The
 * player set as MatchManager.Instance.playerControl follows input. Every other player runs a
 * routine chosen by character.position that chases, supports, passes or shoots. Coroutines move
 * playerState between Move, Shoot, Tackle, Stunned, NoMove and AutoMove on timers, and the trigger
 * and collision callbacks attach or knock away the TestBall depending on that state. Intended pass
 * receivers are shared through MatchManager's player1ShouldGetBall and player2ShouldGetBall, which
 * the chase rules read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(SpriteRenderer))]
public class SoccerPlayer : MonoBehaviour
{
    private Rigidbody rb;
    private CapsuleCollider cc;
    [HideInInspector] public SpriteRenderer sr;

    /// <summary>
    /// Derived in SetInitialInfo from character and lvl. shotForce is the speed of shots along a
    /// direction, passForce the speed of passes aimed at a point, and moveSpeed is in units per
    /// second.
    /// </summary>
    private float shotForce;
    private float moveSpeed;
    private float passForce;

    /// <summary>
    /// Non-null while this player carries the ball. Both StartShootBall overloads and LoseBall
    /// clear it, and the tackle and role checks use it to tell the carrier apart.
    /// </summary>
    [SerializeField] public TestBall ball;
    [SerializeField] public bool isTeam1;
    public SoccerPlayerChar character;
    public Vector3 startPosition;
    /// <summary>
    /// Velocity for this frame in units per second, applied by Update through MovePosition. Role
    /// routines set only its direction, and ManageMove rescales it to moveSpeed.
    /// </summary>
    [HideInInspector] public Vector3 moveVector = Vector3.zero;
    /// <summary>
    /// Holds the last non-zero heading and is kept while standing still. It is the aim for the
    /// controlled player's shots and tackles and for the knock-away in OnCollisionEnter.
    /// </summary>
    [HideInInspector] public Vector3 lookDirection = Vector3.zero;

    /// <summary>
    /// lvl 1 gives the base stats, and lvl 13 lifts every stat to 20 before the 0.3 move factor.
    /// </summary>
    public int lvl = 1;

    bool wantsToPass;
    bool wantsToShoot;

    /// <summary>
    /// Seconds left before another tackle is allowed. Tackle sets it to tackleCDTime when the lunge
    /// ends, and ManageTimers counts it down.
    /// </summary>
    protected float tackleCD;
    protected float tackleCDTime = 1.5f;
    /// <summary>
    /// Holds a PlayerStates value as an int. Movement, the input checks and the contact callbacks
    /// all branch on it.
    /// </summary>
    public int playerState;

    /// <summary>
    /// NoMove, Stunned and AutoMove make the contact handlers ignore touches. Tackle and Shoot
    /// leave moveVector to the coroutine or to the previous frame.
    /// </summary>
    public enum PlayerStates
    {
        NoMove = 0,
        Move,
        AutoMove,
        Tackle,
        Stunned,
        Shoot
    }

    // Start is called before the first frame update
    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CapsuleCollider>();
        sr = GetComponent<SpriteRenderer>();

        // The first facing points toward the opposing half: +x for team 1 and -x for team 2, the
        // same forward direction the role routines use.
        lookDirection = new Vector3(isTeam1 ? 1 : -1, 0, 0);
        // character must be assigned before Start, because the stats are read from it here.
        SetInitialInfo();
    }

    private void SetInitialInfo()
    {
        // Each stat moves linearly from the character's base value toward 20 as lvl goes from 1 to
        // 13; the Pow with exponent 1 leaves the fraction unchanged. Example: TIR 8 at lvl 7 gives
        // 8 + 12 * 0.5 = 14, and VEL 10 at lvl 1 gives moveSpeed 0.3 * 10 = 3.
        shotForce = 1 * (float)(character.TIR + (20 - character.TIR) * System.Math.Pow((lvl - 1) / 12f, 1));
        moveSpeed = 0.3f * (float)(character.VEL + (20 - character.VEL) * System.Math.Pow((lvl - 1) / 12f, 1));
        passForce = 1 * (float)(character.PAS + (20 - character.PAS) * System.Math.Pow((lvl - 1) / 12f, 1));
    }

    public void UpdateCharacter(SoccerPlayerChar newCharacter)
    {
        // Swapping the character recomputes the stats at the current lvl. Assigning character
        // directly would leave the old values in place.
        character = newCharacter;
        SetInitialInfo();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input flags are raised before Movement reads them and cleared by ResetValues at the end
        // of the frame, so a key press only acts on the frame it happens.
        CheckBallPass();
        CheckBallShot();

        Movement();

        // The sprite faces the horizontal move direction. When not moving sideways it turns toward
        // the ball, and a ball with the same x keeps the old facing.
        if (moveVector.x > float.Epsilon)
        {
            sr.flipX = false;
        }
        else if (moveVector.x < -float.Epsilon)
        {
            sr.flipX = true;
        }
        else
        {
            Vector3 ballDiff = MatchManager.Instance.ball.transform.position - transform.position;
            if (ballDiff.x > float.Epsilon)
            {
                sr.flipX = false;
            }
            else if (ballDiff.x < -float.Epsilon)
            {
                sr.flipX = true;
            }
        }

        if (ball != null)
        {
            // Carrying the ball costs speed: the velocity is cut to 90% on every frame the ball is
            // held.
            moveVector *= 0.9f;
        }

        // Only real movement updates the facing, so an idle player keeps aiming where it last
        // went.
        if (moveVector.magnitude > float.Epsilon)
        {
            lookDirection = moveVector.normalized;
        }

        rb.MovePosition(rb.position + moveVector * Time.deltaTime);

        ManageTimers();
        ResetValues();
    }

    private void ResetValues()
    {
        wantsToPass = false;
        wantsToShoot = false;
    }

    private void CheckBallPass()
    {
        if (MatchManager.Instance.playerControl != null &&
                    MatchManager.Instance.playerControl == this &&
                    playerState == (int)PlayerStates.Move &&
                    Input.GetKeyDown(KeyCode.K))
        {
            wantsToPass = true;
        }
    }

    private void CheckBallShot()
    {
        if (MatchManager.Instance.playerControl != null &&
                    MatchManager.Instance.playerControl == this &&
                    playerState == (int)PlayerStates.Move &&
                    Input.GetKeyDown(KeyCode.J))
        {
            wantsToShoot = true;
        }
    }

    private void ManageTimers()
    {
        // The timer may stop slightly below zero. Tackles check tackleCD <= 0, so any non-positive
        // value means ready.
        if (tackleCD > 0)
        {
            tackleCD -= Time.deltaTime;
        }
    }

    private void Movement()
    {
        // Tackle and Shoot leave moveVector untouched here. The Tackle coroutine writes it every
        // frame, and during Shoot the previous frame's vector keeps being applied.
        switch (playerState)
        {
            case (int)PlayerStates.NoMove:
                {
                    moveVector = Vector3.zero;
                    break;
                }
            case (int)PlayerStates.Move:
                {
                    ManageMove();
                    break;
                }
            case (int)PlayerStates.AutoMove:
                {
                    ManageAutoMove();
                    break;
                }
            case (int)PlayerStates.Tackle:
                {
                    break;
                }
            case (int)PlayerStates.Stunned:
                {
                    moveVector = Vector3.zero;
                    break;
                }
            case (int)PlayerStates.Shoot:
                {
                    break;
                }
            default:
                break;
        }
    }

    private void ManageAutoMove()
    {
        // Walks back to startPosition on the ground plane at twice moveSpeed and stops within 1
        // unit. Example: 5 units away with moveSpeed 3 gives a vector of length 6.
        moveVector = startPosition - transform.position;
        moveVector.y = 0;

        if (moveVector.magnitude <= 1)
        {
            moveVector = Vector3.zero;
            return;
        }

        moveVector = 2*moveSpeed*moveVector.normalized;
    }

    private void ManageMove()
    {
        if (MatchManager.Instance.playerControl != null && MatchManager.Instance.playerControl == this)
        {
            // Input is normalized so diagonal moves are no faster than straight ones, then scaled
            // to moveSpeed.
            moveVector.x = Input.GetAxis("Horizontal");
            moveVector.z = Input.GetAxis("Vertical");
            moveVector = moveVector.normalized;
            moveVector *= moveSpeed;
            // With the ball, J shoots along the facing at shotForce; without it, J starts a tackle
            // once the cooldown is over. Both branches return, so a pass request in the same frame
            // is ignored.
            if (ball != null)
            {
                if (wantsToShoot)
                {
                    StartShootBall(lookDirection.normalized, shotForce);
                    return;
                }
            }
            else
            {
                if (tackleCD <= 0 && wantsToShoot)
                {
                    StartTackle(lookDirection.normalized, 2);
                    return;
                }
            }

            if(wantsToPass)
            {
                SwitchPlayer();
                return;
            }
        }
        else
        {
            
            // Players not under control run a role routine, and midfielders share the defender
            // routine.
            switch (character.position)
            {
                case SoccerPosition.GoalKeeper:
                    GoalKeeperBehavior();
                    break;
                case SoccerPosition.Defender:
                    DefenderBehavior();
                    break;
                case SoccerPosition.Midfielder:
                    DefenderBehavior();
                    break;
                case SoccerPosition.Forward:
                    ForwardBehavior();
                    break;
                default:
                    break;
            }
            
            // Role routines only pick a direction, and this rescales it to moveSpeed. A zero
            // vector stays zero, and a vector the routine left unset keeps last frame's direction.
            moveVector = moveVector.normalized;
            moveVector *= moveSpeed;
        }
    }

    /// <summary>
    /// Steers around opponents by casting 6-unit rays on the Players layer along moveVector. Each
    /// opponent hit turns the vector 20 degrees about the vertical axis, for up to 5 tries. A clear
    /// ray or a teammate hit ends the search and keeps the current heading.
    /// </summary>
    private void RotateIfCollision()
    {
        bool allBlocked = true;

        Vector3 originalMoveVector = moveVector;
        for (int i = 0; i < 5; i++)
        {
            RaycastHit hit;
            // The raycast result is not checked, so a missed ray leaves hit.collider
            // null, and that case is treated as a clear path.
            Physics.Raycast(transform.position, moveVector.normalized, out hit, 6, LayerMask.GetMask("Players"));
            if (hit.collider != null && hit.collider.TryGetComponent(out SoccerPlayer hitPlayer))
            {
                if (hitPlayer.isTeam1 != isTeam1)
                {
                    Debug.Log("Blocked by :" + hit.collider.gameObject.name);
                    moveVector = Quaternion.Euler(0, 20, 0) * moveVector;
                    continue;
                }
                else
                {
                    allBlocked = false;
                    break;
                }
            }
            else
            {
                allBlocked = false;
                break;
            }

        }

        // If all five tries met opponents, the search restarts from the original heading and turns
        // the other way in 10-degree steps for up to 9 tries. If those are all blocked as well,
        // the vector ends 90 degrees from the original.
        if (allBlocked)
        {
            moveVector = originalMoveVector;
            for (int i = 0; i < 9; i++)
            {
                RaycastHit hit;
                Physics.Raycast(transform.position, moveVector.normalized, out hit, 6, LayerMask.GetMask("Players"));
                if (hit.collider != null && hit.collider.TryGetComponent(out SoccerPlayer hitPlayer))
                {
                    if (hitPlayer.isTeam1 == isTeam1)
                    {
                        break;
                    }
                    else
                    {
                        Debug.Log("Blocked by :" + hit.collider.gameObject.name);
                        moveVector = Quaternion.Euler(0, -10, 0) * moveVector;
                        continue;
                    }
                }
                else
                {
                    break;
                }

            }
        }
    }

    private void GoalKeeperBehavior()
    {
        if (ball != null)
        {
            // Holding the ball, the keeper asks GetClosestPlayer for a teammate near the ball,
            // with itself in the list and 10 as the distance argument. A player found is marked as
            // the team's intended receiver and gets a pass at passForce; otherwise the keeper
            // stands still holding the ball.
            SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position,
                        isTeam1, new List<SoccerPlayer> { this }, 10);
            if (closestPlayer != null)
            {
                Debug.Log($"{gameObject.name} passes the ball to {closestPlayer.gameObject.name}");
                if (isTeam1)
                {
                    MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                }
                else
                {
                    MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                }
                StartShootBall(closestPlayer.transform.position);
                return;
            }
            moveVector = Vector3.zero;
        }
        else
        {
            // Without the ball, the keeper shadows it inside a 5 by 8 box in front of its own
            // goal. The box reaches toward the middle of the pitch whichever side the goal is on.
            Transform myGoal = isTeam1 ? MatchManager.Instance.Team1Goal : MatchManager.Instance.Team2Goal;
            Vector2 goalRangeMax = new Vector2(5, 8);

            Vector3 position = MatchManager.Instance.ball.transform.position;
            if (myGoal.position.x > 0)
            {
                position.x = System.Math.Clamp(position.x, myGoal.position.x - goalRangeMax.x, myGoal.position.x);
            }
            else
            {
                position.x = System.Math.Clamp(position.x, myGoal.position.x, myGoal.position.x + goalRangeMax.x);
            }

            // Example: a goal at (-20, 0, 0) and a ball at (3, 0, 7) give the target (-15, ball y,
            // 4), since x stays within 5 of the goal and z within 4 of its centre.
            position.z = System.Math.Clamp(position.z, myGoal.position.z - 0.5f * goalRangeMax.y, myGoal.position.z + 0.5f * goalRangeMax.y);

            Vector3 toTarget = position - transform.position;
            toTarget.y = 0;

            // Stopping within one frame's step avoids jitter around the target, because ManageMove
            // rescales any non-zero vector to full speed.
            if (toTarget.magnitude > Time.deltaTime * moveSpeed)
            {
                moveVector = toTarget;
            }
            else
            {
                moveVector = Vector3.zero;
            }
        }
    }

    private void DefenderBehavior()
    {
        if (ball != null)
        {
            // Looks for the teammate nearest the ball, leaving out itself and its own goalkeeper,
            // with no distance limit.
            SoccerPlayer closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position,
                        isTeam1, new List<SoccerPlayer> { this, MatchManager.Instance.GetTeamGoalKeeper(isTeam1) }, float.MaxValue);
            if (closestPlayer != null)
            {
                Vector3 toClosestTeammate = closestPlayer.transform.position - transform.position;
                toClosestTeammate.y = 0;
                // Passes only to a teammate within 6 units on the ground plane. A farther teammate
                // makes the defender dribble toward the opposing half instead.
                if (toClosestTeammate.magnitude <= 6)
                {
                    // The ball-to-receiver direction is also the movement, so a blocked pass
                    // leaves the defender carrying the ball toward that teammate.
                    moveVector = (closestPlayer.transform.position - ball.transform.position).normalized;
                    moveVector.y = 0;

                    RaycastHit hit;

                    // The ray runs from the ball toward the receiver. An opponent hit on that ray
                    // cancels the pass.
                    Physics.Raycast(ball.transform.position, moveVector, out hit, 6, LayerMask.GetMask("Players"));

                    if (hit.collider != null && hit.collider.TryGetComponent(out SoccerPlayer hitPlayer))
                    {
                        // A teammate first on the line does not stop the pass, and the else branch
                        // below passes when the ray hits nothing.
                        if (hitPlayer.isTeam1 == isTeam1)
                        {
                            Debug.Log($"{gameObject.name} passes the ball to {closestPlayer.gameObject.name}");
                            if (isTeam1)
                            {
                                MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                            }
                            else
                            {
                                MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                            }
                            StartShootBall(closestPlayer.transform.position);
                        }
                        else
                        {
                            Debug.Log($"Blocked Teammate by: {hit.collider.gameObject.name}");
                        }
                    }
                    else
                    {
                        Debug.Log($"{gameObject.name} passes the ball to {closestPlayer.gameObject.name}");
                        if (isTeam1)
                        {
                            MatchManager.Instance.player1ShouldGetBall = closestPlayer;
                        }
                        else
                        {
                            MatchManager.Instance.player2ShouldGetBall = closestPlayer;
                        }
                        StartShootBall(closestPlayer.transform.position);
                    }
                }
                else
                {
                    moveVector = new Vector3(isTeam1 ? 1 : -1, 0, 0);
                }
            }
            else
            {
                // With no teammate returned, the defender dribbles forward and shoots if already
                // within 8 units of the opposing goal.
                moveVector = new Vector3(isTeam1 ? 1 : -1, 0, 0);

                ShootToGoal();
            }

            
            // This runs after a pass or shot too, and adjusts the vector the defender keeps moving
            // along.
            RotateIfCollision();
            return;
        }
        else
        {
            if (MatchManager.Instance.GetBallOwner() != null)
            {
                SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();
                TestBall actualBall = MatchManager.Instance.ball;
                if (ballOwner.isTeam1 != isTeam1)
                {
                    Vector3 ballStealDiff = actualBall.transform.position - transform.position;
                    ballStealDiff.y = 0;
                    // The defender chases only when the ball is in its own half, is closer than 3
                    // or farther than 10 units, or this player is the intended receiver. Otherwise
                    // moveVector keeps its previous value.
                    if ((isTeam1 ? actualBall.transform.position.x < 0 : actualBall.transform.position.x > 0)
                        || ballStealDiff.magnitude < 3 || ballStealDiff.magnitude > 10 ||
                        this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                    {
                        moveVector = ballStealDiff;
                        // Tackles only when the cooldown is over, the ball is parented to a
                        // carrier and the ball is within 1.5 units.
                        if (tackleCD <= 0 && actualBall.transform.parent != null && ballStealDiff.magnitude < 1.5f)
                        {
                            StartTackle(ballStealDiff.normalized, 2);
                        }
                    }
                }
                else
                {
                    Transform goal1 = MatchManager.Instance.Team1Goal;
                    Transform goal2 = MatchManager.Instance.Team2Goal;
                    Vector3 position = Vector3.zero;
                    // The support spot sits 3 units behind the carrier toward its own goal, held
                    // at least 1 unit inside both goals' x positions.
                    position.x = System.Math.Clamp(isTeam1 ? ballOwner.transform.position.x - 3 : ballOwner.transform.position.x + 3,
                        goal1.position.x + 1, goal2.position.x - 1);
                    // The defender keeps its own lane unless |z| is over 6, in which case it aims
                    // for z 0. Within 3 units of the carrier's lane, it moves to exactly 3 away on
                    // its current side. Example: a carrier at z 1 and a defender at z 2 give a
                    // target z of 4.
                    position.z = System.Math.Abs(transform.position.z) > 6 ? 0 : transform.position.z;

                    if (System.Math.Abs(ballOwner.transform.position.z - transform.position.z) < 3)
                    {
                        if (transform.position.z >= ballOwner.transform.position.z)
                        {
                            position.z = ballOwner.transform.position.z + 3;
                        }
                        else
                        {
                            position.z = ballOwner.transform.position.z - 3;
                        }
                    }

                    moveVector = position - transform.position;
                    moveVector.y = 0;
                    return;
                }
            }
            else
            {
                // A loose ball uses the same chase rule, without the far-distance case and without
                // tackling, since nobody carries it.
                TestBall actualBall = MatchManager.Instance.ball;
                Vector3 ballStealDiff = actualBall.transform.position - transform.position;
                            ballStealDiff.y = 0;
                            if ((isTeam1 ? actualBall.transform.position.x < 0 : actualBall.transform.position.x > 0)
                                || ballStealDiff.magnitude < 3 || 
                                this == (isTeam1 ? MatchManager.Instance.player1ShouldGetBall : MatchManager.Instance.player2ShouldGetBall))
                            {
                                moveVector = ballStealDiff;
                            }
            }
        }
    }

    private void ForwardBehavior()
    {
        if (ball != null)
        {
            Vector3 toGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position;
            toGoal.y = 0;
            // Within 8 units of the opposing goal the forward shoots at shotForce. Farther out it
            // dribbles toward the goal.
            if (toGoal.magnitude < 8)
            {
                StartShootBall(toGoal.normalized, shotForce);
            }
            else
            {
                moveVector = toGoal;

                bool enemiesCloseToBall = false;

                SoccerPlayer[] enemyPlayers = MatchManager.Instance.GetClosePlayers(ball.transform.position, !isTeam1, new List<SoccerPlayer>(), 15f);

                // More than 2 opponents within 15 units of the ball make the forward pass to the
                // first teammate that GetClosePlayers returns within 15 units, and mark that
                // teammate as the intended receiver.
                if (enemyPlayers.Length > 2)
                {
                    enemiesCloseToBall = true;
                }

                if (enemiesCloseToBall)
                {
                    List<SoccerPlayer> closestTeammates = MatchManager.Instance
                        .GetClosePlayers(ball.transform.position, isTeam1, new List<SoccerPlayer> { this }, 15f).ToList();
                    if (closestTeammates.Count > 0)
                    {
                        
                        Debug.Log($"{gameObject.name} passes the ball to {closestTeammates[0].gameObject.name}");
                        if (isTeam1)
                        {
                            MatchManager.Instance.player1ShouldGetBall = closestTeammates[0];
                        }
                        else
                        {
                            MatchManager.Instance.player2ShouldGetBall = closestTeammates[0];
                        }
                        StartShootBall(closestTeammates[0].transform.position);
                    }
                }
            }
            // This runs whether or not a shot or pass happened, and steers the current heading
            // around opponents.
            RotateIfCollision();
        }
        else
        {
            if (MatchManager.Instance.GetBallOwner() != null)
            {
                SoccerPlayer ballOwner = MatchManager.Instance.GetBallOwner();
                // Forwards always chase an opposing carrier, with the same tackle conditions as
                // defenders.
                if (ballOwner.isTeam1 != isTeam1)
                {
                    Vector3 ballStealDiff = MatchManager.Instance.ball.transform.position - transform.position;
                    ballStealDiff.y = 0;
                    moveVector = ballStealDiff;
                    if (tackleCD <= 0 && MatchManager.Instance.ball.transform.parent != null && ballStealDiff.magnitude < 1.5f)
                    {
                        StartTackle(ballStealDiff.normalized, 2);
                    }
                }
                else
                {
                    Transform goal1 = MatchManager.Instance.Team1Goal;
                    Transform goal2 = MatchManager.Instance.Team2Goal;
                    Vector3 position = Vector3.zero;
                    // The support spot's x sits 3 units past the team's max-reach value in its
                    // attacking direction, not relative to the carrier. It is clamped as for
                    // defenders.
                    position.x = System.Math.Clamp(isTeam1 ? MatchManager.Instance.Team1MaxReach + 3 : MatchManager.Instance.Team2MaxReach - 3, goal1.position.x + 1, goal2.position.x - 1);
                    // The lane rule matches the defenders' with tighter numbers: reset to z 0
                    // beyond 4, and keep 2 units from the carrier's lane.
                    position.z = System.Math.Abs(transform.position.z) > 4 ? 0 : transform.position.z;

                    if (System.Math.Abs(ballOwner.transform.position.z - transform.position.z) < 2)
                    {
                        if (transform.position.z >= ballOwner.transform.position.z)
                        {
                            position.z = ballOwner.transform.position.z + 2;
                        }
                        else
                        {
                            position.z = ballOwner.transform.position.z - 2;
                        }
                    }

                    moveVector = position - transform.position;
                    moveVector.y = 0;
                    return;
                }
            }
            else
            {
                // Forwards always chase a loose ball.
                Vector3 ballStealDiff = MatchManager.Instance.ball.transform.position - transform.position;
                ballStealDiff.y = 0;
                moveVector = ballStealDiff;
            }
        }
    }

    private void ShootToGoal()
    {
        // Shoots at shotForce only within 8 units of the opposing goal; otherwise nothing changes.
        Vector3 toGoal = (isTeam1 ? MatchManager.Instance.Team2Goal : MatchManager.Instance.Team1Goal).position - transform.position;
        toGoal.y = 0;
        if (toGoal.magnitude < 8)
        {
            StartShootBall(toGoal.normalized, shotForce);
        }
    }

    private void SwitchPlayer()
    {
        SoccerPlayer closestPlayer;
        // With the ball, control follows the pass to the teammate nearest the ball. Without it,
        // control goes to the teammate nearest this player. If no teammate is found, control stays
        // where it is.
        if (ball != null)
        {
            closestPlayer = MatchManager.Instance.GetClosestPlayer(ball.transform.position,
                        isTeam1, new List<SoccerPlayer> { this }, float.MaxValue);
            if (closestPlayer != null)
            {
                StartShootBall(closestPlayer.transform.position);
            }
        }
        else
        {
            closestPlayer = MatchManager.Instance.GetClosestPlayer(transform.position, isTeam1, new List<SoccerPlayer>{ this }, float.MaxValue);
        }
        
        SwitchToPlayer(closestPlayer);
    }

    private void SwitchToPlayer(SoccerPlayer newPlayer)
    {
        if (newPlayer != null)
        {
            MatchManager.Instance.playerControl = newPlayer;
            Debug.Log("Switching to player: " + newPlayer.gameObject.name);
        }
    }

    /// <summary>
    /// Passes toward a point: the flat direction to it, at passForce. The one-second Shoot state
    /// stops OnTriggerStay from re-attaching the loose ball to the kicker.
    /// </summary>
    private void StartShootBall(Vector3 point)
    {
        playerState = (int)PlayerStates.Shoot;
        var newPoint = point - transform.position;
        newPoint.y = 0;
        ball.Shoot(newPoint.normalized, passForce);
        ball = null;

        StartCoroutine(Shoot());
    }

    private void StartShootBall(Vector3 direction, float speed)
    {
        playerState = (int)PlayerStates.Shoot;
        ball.Shoot(direction.normalized, speed);
        ball = null;

        StartCoroutine(Shoot());
    }

    /// <summary>
    /// Returns to Move only if nothing changed the state during the wait, so a stun or goal reset
    /// in that second is not overridden.
    /// </summary>
    IEnumerator Shoot()
    {
        yield return new WaitForSeconds(1f);
        if (playerState == (int)PlayerStates.Shoot)
        {
            playerState = (int)PlayerStates.Move;
        }
    }

    private void StartTackle(Vector3 direction, float forceMult)
    {
        // Setting the velocity here lets the lunge begin in the same frame it is requested.
        moveVector = direction * forceMult;
        StartCoroutine(Tackle(direction, forceMult));
    }

    /// <summary>
    /// The lunge speed falls linearly from forceMult * moveSpeed to zero over about half a second,
    /// because speedMult drops by 2 per second. Example: moveSpeed 3 and forceMult 2 start at 6
    /// units per second. The cooldown starts only after the lunge ends.
    /// </summary>
    IEnumerator Tackle(Vector3 direction, float forceMult)
    {
        playerState = (int)PlayerStates.Tackle;
        float speedMult = 1.0f;

        while (speedMult > 0)
        {
            moveVector = forceMult * moveSpeed * speedMult * direction.normalized;

            speedMult -= 2 * Time.deltaTime;
            yield return null;
        }

        tackleCD = tackleCDTime;
        playerState = (int)PlayerStates.Move;
    }

    /// <summary>
    /// Holds Stunned for the given seconds, then sets Move. While stunned, Movement zeroes the
    /// velocity and contacts are ignored.
    /// </summary>
    IEnumerator Stunned(float time)
    {
        playerState = (int)PlayerStates.Stunned;
        float stunTime = time;

        while (stunTime > 0)
        {
            stunTime -= Time.deltaTime;
            yield return null;
        }

        playerState = (int)PlayerStates.Move;
    }

    /// <summary>
    /// After a goal, the player is frozen for 3 seconds, then walks toward startPosition in
    /// AutoMove for 3 more, and is then placed on its start spot and returned to Move.
    /// </summary>
    public void StartGoalBehavior()
    {
        playerState = (int)PlayerStates.NoMove;
        StartCoroutine(GoalBehavior());
    }

    IEnumerator GoalBehavior()
    {
        playerState = (int)PlayerStates.NoMove;
        yield return new WaitForSeconds(3);

        playerState = (int)PlayerStates.AutoMove;

        SetToInitialPosition(3);
    }

    public void SetToInitialPosition(float waitTime)
    {
        StartCoroutine(ResetPositionAfterGoal(waitTime));
    }

    IEnumerator ResetPositionAfterGoal(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Only x and z are restored and the height is kept, so a player still short of its spot
        // after walking is snapped onto it.
        transform.position = new Vector3(startPosition.x, transform.position.y, startPosition.z);
        playerState = (int)PlayerStates.Move;
    }

    /// <summary>
    /// Stuns the former carrier for 0.8 seconds and drops its reference; the caller decides where
    /// the ball goes next.
    /// </summary>
    public void LoseBall()
    {
        StartCoroutine(Stunned(0.8f));
        ball = null;
    }

    private void OnTriggerStay(Collider other)
    {
        // Contacts are ignored while stunned, frozen or returning after a goal, and a ball flagged
        // as a goal is left alone.
        if (playerState == (int)PlayerStates.Stunned ||
            playerState == (int)PlayerStates.NoMove ||
            playerState == (int)PlayerStates.AutoMove)
        {
            return;
        }

        if (other.TryGetComponent(out TestBall actualBall))
        {
            if (actualBall.isGoal)
            {
                return;
            }

            // A loose ball is picked up on touch unless this player just kicked it. A carried ball
            // can only be taken by a tackling opponent who holds no ball, and that stuns the
            // carrier.
            if (actualBall.transform.parent == null)
            {
                if (playerState != (int)PlayerStates.Shoot)
                {
                    actualBall.SetPlayerParent(transform);
                }
            }
            else
            {
                if (playerState == (int)PlayerStates.Tackle)
                {
                    if (actualBall.transform.parent.TryGetComponent(out SoccerPlayer player))
                    {
                        if (player.isTeam1 != isTeam1 && ball == null)
                        {
                            player.LoseBall();
                            actualBall.SetPlayerParent(transform);
                        }
                    }
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (playerState == (int)PlayerStates.Stunned || 
            playerState == (int)PlayerStates.NoMove ||
            playerState == (int)PlayerStates.AutoMove)
        {
            return;
        }

        if (collision.gameObject.TryGetComponent(out SoccerPlayer player))
        {
            // Body contact while tackling the opposing carrier knocks the ball loose along this
            // player's facing at speed 5 instead of taking it.
            if (player.ball != null && MatchManager.Instance.GetBallOwner() != null &&
                MatchManager.Instance.GetBallOwner() == player && playerState == (int)PlayerStates.Tackle &&
                ball == null && player.isTeam1 != isTeam1)
            {
                player.LoseBall();
                MatchManager.Instance.ball.Shoot(lookDirection.normalized, 5);
            }
        }
    }

    private void OnDrawGizmos()
    {
        // In play mode, draws a red 5-unit line along the carrier's movement direction.
        if (!Application.isPlaying)
        {
            return;
        }
        if (ball != null)
        {
            Gizmos.color = Color.red;
            Vector3 from = transform.position;
            Gizmos.DrawLine(from, from + 5 * moveVector.normalized);
        }
    }
}
