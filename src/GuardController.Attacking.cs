using UnityEngine;

public enum GuardState
{
    Patrolling,
    Chasing,
    Attacking
}

public partial class GuardController
{
    /// <summary>
    /// Stands still where it reached the player; chases again once the player is 0.5 or more away.
    /// </summary>
    private void Attacking()
    {
        _agent.SetDestination(transform.position);

        var playerPosition = GameObject.FindGameObjectWithTag("Player").transform.position;
        playerPosition.y = transform.position.y;

        if ((playerPosition - transform.position).magnitude >= 0.5f)
        {
            ChasePlayer();
        }
    }
}
