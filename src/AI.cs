/*
 * Moves a 2D rigidbody straight toward an assigned ball transform at a fixed speed on each physics
 * step, and does nothing while no target is set.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
    [SerializeField] private Transform ballTF = null;
    [SerializeField] private float moveSpeed = 0;
    Rigidbody2D rb2D;

    private void Awake()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    private void FixedUpdate()
    {
        if(ballTF == null)
        {
            return;
        }

        // The direction is normalized, so the speed does not depend on the distance to the ball.
        Vector2 move = (ballTF.position - transform.position).normalized;

        rb2D.MovePosition(rb2D.position + moveSpeed * Time.fixedDeltaTime * move);
    }
}
