/*
 * Places or triggers traps under the mouse cursor with number keys, using a ray cast from the main
 * camera through the mouse position. Key 1 drops a slide trap on a floor-tagged hit while
 * slideTrapCount allows. Key 2 makes a Cage-tagged MagnetMonsterTrap magnetic. Key 3 drops a
 * carton trap 2 units above a floor hit.
 */
using UnityEngine;

public class TrapSpawner : MonoBehaviour
{
    public GameObject SlideTrapPrefab; // תא הפלא להחלקה
    /// <summary>
    /// Each slide trap placed uses one, and at 0 key 1 places nothing.
    /// </summary>
    public int slideTrapCount = 1;
    public GameObject CartonTrapPrefab; // תא הפלא הקרטון

    void Update()
    {
        // מפלט 1 החלקה
        if (Input.GetKeyDown(KeyCode.Alpha1) && slideTrapCount >= 1)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.CompareTag("floor"))
                {
                    Instantiate(SlideTrapPrefab, hit.point, Quaternion.identity);
                    // The count drops only when a trap is actually placed, not when the ray misses
                    // the floor.
                    slideTrapCount--;
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                Debug.Log(hit.collider.tag);
                if (hit.collider.CompareTag("Cage"))
                {
                    MagnetMonsterTrap magnetMonster = hit.collider.GetComponent<MagnetMonsterTrap>();
                    if (magnetMonster != null)
                    {

                        magnetMonster.isMagnetic = true;
                    }
                }
            }
        }

        // מפלט 3 קרטון
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {

                Vector3 spawnPos = hit.point;
                // Spawned 2 units above the hit point, so the carton starts above the floor.
                spawnPos.y += 2;

                if (hit.collider.CompareTag("floor"))
                {
                    Instantiate(CartonTrapPrefab, spawnPos, Quaternion.identity);
                }


            }
        }
    }
    void Start()
    {

    }
   
}
