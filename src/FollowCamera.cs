using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Vector3 center;
    [Range(.1f,1f)] public float horizontalLimit;
    [Range(.1f,1f)] public float verticalLimit;

    private Vector3 startPos;
    public Transform target;

    void Start()
    {
        startPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        FollowTarget();
        Rotate();
    }

    /// <summary>
    /// Hace que la cámara siga el movimiento de los jugadores, dentro de un rango.
    /// </summary>
    private void FollowTarget()
    {
        // Follows the parent when there is one, so a target held by a carrier follows the carrier.
        Vector3 targetPos = target.parent!=null? target.parent.position: target.position;
        // X follows only a fraction of the target's offset from center and ignores startPos.x; z
        // adds a fraction to the starting z; e.g. a 20-unit offset with limit 0.5 moves the camera
        // 10. Height stays fixed.
        transform.position = new Vector3(horizontalLimit * (targetPos - center).x, startPos.y, startPos.z + verticalLimit * (targetPos - center).z);
    }

    private void Rotate()
    {
    }

    public void SetNewTarget(Transform newTarget)
    {
        target = newTarget;
    }
}
