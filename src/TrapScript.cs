using UnityEngine;
using UnityEngine.AI;

public class TrapScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            GuardRagdollController guard = other.GetComponentInParent<GuardRagdollController>();
            // The guard's walking velocity, read before SetRagdoll switches its agent off; the
            // bones were kinematic until now and have no velocity of their own.
            Vector3 trapForce = other.GetComponentInParent<NavMeshAgent>().velocity;
            if (guard != null)
            {
                guard.SetRagdoll();
            }
            var guardRigidbody = other.GetComponent<Rigidbody>();
            var parent = other.transform.parent;
            var rigidBodies = other.GetComponentsInChildren<Rigidbody>();
            // Like the magnet trap, needs a "mixamorig:Spine" child under the collider's parent.
            var spineRigidBody = parent.Find("mixamorig:Spine").GetComponentInChildren<Rigidbody>();
            if (spineRigidBody != null && guardRigidbody != null && rigidBodies != null)
            {
                spineRigidBody.AddForce(trapForce.normalized * 500, ForceMode.Impulse);
                Vector3 remainingForce = trapForce.normalized * 250;
                foreach (var rb in rigidBodies)
                {
                    // Every rigidbody under the collider, the collider's own body included, gets
                    // 250 along that direction.
                    rb.AddForce(remainingForce, ForceMode.Impulse);
                }
                // The trap is destroyed only if all three rigidbody lookups succeeded; otherwise
                // it stays and can fire again.
                Destroy(gameObject);
            }

        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
