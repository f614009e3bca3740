/*
 * Moves a guard over the NavMesh according to a state that Update checks each frame. While
 * patrolling, it walks the pathPoints in order. While chasing, it steers toward the object tagged
 * Player and switches to attacking once it arrives. ChasePlayer and Patroll are what other
 * components call to change the state and the agent's speed, and Start begins in patrol. The
 * animator's speed parameter tracks the agent's real velocity every frame.
 */
using UnityEngine;
using UnityEngine.AI;

public partial class GuardController : MonoBehaviour
{

    private GuardState _guardState;
    public Vector3[] pathPoints;
    /// <summary>
    /// Index of the next path point to head for. It climbs to pathPoints.Length and is then reset
    /// to 0.
    /// </summary>
    int _currentPoint;
    private NavMeshAgent _agent;
    private Animator _animator;

    public float PatrollingSpeed = 1;
    public float ChasingSpeed = 3;

    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        _animator = GetComponent<Animator>();

        _animator.SetFloat("speed", 0);

        Patroll();
    }
    void Update()
    {
        switch (_guardState)
        {
            case GuardState.Patrolling:
                Patrolling();
                break;
            case GuardState.Chasing:
                Chasing();
                break;
            case GuardState.Attacking:
                Attacking();
                break;
        }

        _animator.SetFloat("speed", _agent.velocity.magnitude);
    }

    private void Chasing()
    {
        var playerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
        // The target takes the guard's own height, so only its horizontal position is chased.
        playerPosition.y = transform.position.y;

        _agent.SetDestination(playerPosition);

        if (isAgentAtDestination())
        {
            _guardState = GuardState.Attacking;
        }
    }

    private void Patrolling()
    {
        if (isAgentAtDestination())
        {
            GoToNextPosition();
        }
    }

    public void GoToNextPosition()
    {
        // With 3 points, successive calls send the agent to 0, 1 and 2. The fourth call only
        // resets the index, so the agent heads back to point 0 on the next frame.
        if (_currentPoint < pathPoints.Length)
        {
            _agent.SetDestination(pathPoints[_currentPoint]);

            _currentPoint++;
            return;
        }

        _currentPoint = 0;
    }

    bool isAgentAtDestination()
    {
        // pathPending is checked first because remainingDistance is not valid while a path is
        // still being computed.
        return !_agent.pathPending && _agent.remainingDistance < 0.5f;
    }

    public void ChasePlayer()
    {
        _guardState = GuardState.Chasing;
        _agent.speed = ChasingSpeed;
    }

    public void Patroll()
    {
        _guardState = GuardState.Patrolling;
        _agent.speed = PatrollingSpeed;
        // An index that GoToNextPosition left at the end is wrapped here before it is used.
        if (_currentPoint >= pathPoints.Length)
        {
            _currentPoint = 0;
        }
        // A ragdolled guard's agent is off and takes no destination.
        if (_agent.enabled)
        {
            _agent.SetDestination(pathPoints[_currentPoint]);
        }

    }
}
