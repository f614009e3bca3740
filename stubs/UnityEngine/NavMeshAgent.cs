// Part of the stand-in for the Unity engine: walks straight to its destination while enabled.
namespace UnityEngine.AI;

public class NavMeshAgent : Behaviour
{
    public float speed = 3.5f;
    public Vector3 velocity;
    Vector3? _destination;

    /// <summary>
    /// Always false; Unity's is true while a path is still being computed.
    /// </summary>
    public bool pathPending => false;
    public float remainingDistance => Way.magnitude;
    Vector3 Way => (_destination ?? transform.position) - transform.position;

    public void SetDestination(Vector3 target)
    {
        if (!enabled)
        {
            Debug.LogError("SetDestination can only be called on an active agent");
            return;
        }
        _destination = target;
    }

    internal void Walk()
    {
        var stride = speed * Time.deltaTime;
        var move = Way.magnitude <= stride ? Way : Way.normalized * stride;
        transform.position += move;
        velocity = move * (1 / Time.deltaTime);
    }
}
