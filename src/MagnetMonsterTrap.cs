/*
 * Once isMagnetic is set, an Enemy-tagged collider entering this trigger ragdolls its guard. That
 * guard's spine rigidbody is then pushed each frame with an impulse of 4 toward the trap's
 * position shifted 2 units down on z. The trap turns red while it is magnetic.
 */
using UnityEngine;

public class MagnetMonsterTrap : MonoBehaviour
{
    public bool isMagnetic = false;
    GuardRagdollController guard;
    private Rigidbody enemyRigidbody;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy") && isMagnetic)
        {
            guard = other.GetComponentInParent<GuardRagdollController>();
            var guardRoot = other.transform.parent;
            enemyRigidbody = guardRoot.Find("mixamorig:Spine").GetComponentInChildren<Rigidbody>();

            if (guard!=null)
            {
                guard.SetRagdoll();
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        if (isMagnetic)
        {
            GetComponent<Renderer>().material.color = Color.red;
        }
        if (enemyRigidbody != null && isMagnetic)
        {
            Vector3 thispos = this.transform.position;
            thispos.z -= 2;
            // Normalizing makes the pull equally strong at any distance.
            enemyRigidbody.AddForce((thispos - enemyRigidbody.transform.position).normalized * 4, ForceMode.Impulse);
        }
    }
}
