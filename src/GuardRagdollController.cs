/*
 * Switches a guard between animated, agent-driven movement and a physics ragdoll. While every
 * child Rigidbody is kinematic, the Animator, NavMeshAgent and GuardController are enabled. When
 * the bodies are handed to physics, all three are disabled. The isRagdoll flag is applied in
 * Update once per change, while SetRagdoll and SetKinematic take effect at once.
 */
using UnityEngine;
using UnityEngine.AI;

public class GuardRagdollController : MonoBehaviour
{
    private Animator _animator;
    private NavMeshAgent _navmeshAgent;
    private GuardController _guardController;

    public bool isRagdoll = false;
    /// <summary>
    /// Last applied value of isRagdoll. Comparing against it keeps each change from being applied
    /// more than once.
    /// </summary>
    bool previousRagdollState = false;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        _navmeshAgent = GetComponent<NavMeshAgent>();
        _guardController = GetComponent<GuardController>();

        if (!_animator)
        {
            Debug.LogError("No animator found on " + gameObject.name);
            throw new System.Exception();
        }
    }

    private void Update()
    {
        if (isRagdoll != previousRagdollState)
        {
            previousRagdollState = isRagdoll;

            if (isRagdoll)
            {
                SetRagdoll();
            }
            else
            {
                SetKinematic();
            }
        }
    }

    public void SetRagdoll()
    {
        SetKinematicValue(false);
    }

    public void SetKinematic()
    {
        SetKinematicValue(true);
    }

    private void SetKinematicValue(bool value)
    {
        _animator.enabled = value;
        _navmeshAgent.enabled = value;
        _guardController.enabled = value;

        foreach (var rb in GetComponentsInChildren<Rigidbody>())
        {
            rb.isKinematic = value;
        }
    }
}
