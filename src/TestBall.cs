/*
 * Keeps a ball either attached to a holding SoccerPlayer or loose under physics, and every frame
 * places a flat marker on the field beneath it. Possession changes through SetPlayerParent, which
 * clears the previous holder's ball reference and sets the new one. Shooting and resetting detach
 * the ball first. A goal is counted once, and isGoal blocks repeats until the delayed reset clears
 * it.
 */
using System.Collections;
using UnityEngine;

public class TestBall : MonoBehaviour
{
    private Rigidbody rb;
    [SerializeField]
    private Transform FieldMarker;
    public bool isGoal = false;
    [SerializeField]
    private float distanceFromCenter = 0.6f;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
        {
            // While held, the ball sits distanceFromCenter along the holder's lookDirection in the
            // holder's local space and keeps its own height; lookDirection (0,0,5) with 0.6 gives
            // local x 0, z 0.6.
            Vector3 ballPosition = distanceFromCenter * player.lookDirection.normalized;
            transform.localPosition = new Vector3(ballPosition.x, transform.localPosition.y, ballPosition.z);
        }

        Vector3 fieldPosition = transform.position;
        // The marker follows the ball's x and z just above ground level, with a fixed 90 degree x
        // rotation so it lies flat.
        fieldPosition.y = 0.01f;

        FieldMarker.position = fieldPosition;
        FieldMarker.eulerAngles = new Vector3(90, 0, 0);
    }

    public void SetPlayerParent(Transform player)
    {
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer previousHolder))
        {
            previousHolder.ball = null;
        }

        transform.SetParent(player);

        if (player.TryGetComponent<SoccerPlayer>(out SoccerPlayer newHolder))
        {
            newHolder.ball = this;
        }

        // Clears leftover velocity so a caught ball does not keep moving.
        rb.linearVelocity = Vector3.zero;
        Debug.Log(player.gameObject.name + " has the ball!");
    }

    public void Shoot(Vector3 direction, float speed)
    {
        transform.SetParent(null);
        
        // VelocityChange ignores mass, adding speed times direction straight to the velocity.
        rb.AddForce(speed * direction, ForceMode.VelocityChange);
    }

    public void ShootToPoint(Vector3 initialPosition, Vector3 point)
    {
        transform.SetParent(null);

        // Speed is twice the distance: a point 5 units away gives a velocity change of 10.
        float speed = 2 * (point - initialPosition).magnitude;
        Vector3 direction = (point - initialPosition).normalized;

        rb.AddForce(speed * direction, ForceMode.VelocityChange);
    }

    public void ResetBall(float time = 6f)
    {
        if (transform.parent != null && transform.parent.TryGetComponent<SoccerPlayer>(out SoccerPlayer player))
        {
            player.ball = null;
        }

        transform.SetParent(null);

        // The ball is released at once, but it only returns to the centre after time seconds (6 by
        // default).
        StartCoroutine(ResetBallInTime(time));
    }

    private IEnumerator ResetBallInTime(float time)
    {
        yield return new WaitForSeconds(time);

        transform.position = new Vector3(0, 0.35f, 0);
        rb.linearVelocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        isGoal = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Goal") && !isGoal)
        {
            Debug.Log("GOAL!");
            // A goal counts only once the ball's x is past the goal's own x: lower for Team1Goal,
            // higher for Team2Goal.
            if (other.transform == MatchManager.Instance.Team1Goal)
            {
                if (transform.position.x < MatchManager.Instance.Team1Goal.position.x)
                {
                    MatchManager.Instance.Goal(true);
                    isGoal = true;
                }
            }
            else if (other.transform == MatchManager.Instance.Team2Goal)
            {
                if (transform.position.x > MatchManager.Instance.Team2Goal.position.x)
                {
                    MatchManager.Instance.Goal(false);
                    isGoal = true;
                }
            }
        }
    }
}
