/*
 * When a Player-tagged collider enters this trigger, the GuardController on a parent is told to
 * chase. Once the player has been out of the trigger for more than timeToForget seconds, the guard
 * is sent back to patrol.
 */
using UnityEngine;

public class GuardVisionController : MonoBehaviour
{
    public float timeToForget = 5;
    /// <summary>
    /// Starts at float.MaxValue, where adding deltaTime leaves it unchanged, so the forget check
    /// cannot fire before the player is first seen.
    /// </summary>
    float timeSincePlayerSeen = float.MaxValue;
    private GuardController _guardController;
    bool isPlayerInSight = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _guardController.ChasePlayer();
            isPlayerInSight = true;
            timeSincePlayerSeen = 0;
        }
    }
         
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInSight = false;
        }
    }

    void Start()
    {
        _guardController = GetComponentInParent<GuardController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!isPlayerInSight)
        {
            timeSincePlayerSeen += Time.deltaTime;

            // Patroll is called once, in the frame the timer passes timeToForget.
            if (timeSincePlayerSeen > timeToForget && timeSincePlayerSeen - Time.deltaTime <= timeToForget)
            {
                isPlayerInSight = false;
                _guardController.Patroll();
            }
        }
    }
}
