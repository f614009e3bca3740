using UnityEngine;

public class TrapScript : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            GuardRagdollController guard = other.GetComponentInParent<GuardRagdollController>();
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
                // The impulse follows the spine's current velocity; at rest normalized is the zero
                // vector and no push results.
                Vector3 trapForce = spineRigidBody.velocity;
                spineRigidBody.AddForce(trapForce.normalized * 500, ForceMode.Impulse);
                Vector3 remainingForce = trapForce.normalized * 250;
                foreach (var rb in rigidBodies)
                {
                    // Every rigidbody under the collider, including the collider's own body when
                    // it has one, gets 250 along that direction; guardRigidbody then gets it a
                    // second time.
                    rb.AddForce(remainingForce, ForceMode.Impulse);
                }
                guardRigidbody.AddForce(remainingForce, ForceMode.Impulse);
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
