/*
 * A spell projectile that takes 5 MP from the shared STA.STATUS when it spawns and ends on its
 * first tagged hit. Walls spawn the COLIDE[0] effect, enemies also lose POWER_MAGIC HP, and
 * cracked walls spawn COLIDE[1] and are destroyed along with it.
 */
using UnityEngine;

public class MAGICS : MonoBehaviour
{
    public GameObject[] COLIDE;
    private MAKI MAKI;

    void Start()
    {
        MAKI = GameObject.Find("MAKI").GetComponent<MAKI>();
        STA.STATUS.MP -= 5;
    }

    void OnTriggerEnter(Collider COL)
    {
        if (COL.gameObject.tag == "WALL")
        {
            Instantiate(COLIDE[0], transform.position, Quaternion.identity);
            Destroy(gameObject);
        }

        if (COL.gameObject.tag == "ENEMY")
        {
            Instantiate(COLIDE[0], transform.position, Quaternion.identity);
            // Transform.forward has unit length, so this pushes the enemy 0.5 units in the PLAYER
            // object's facing direction.
            COL.gameObject.transform.position += GameObject.Find("PLAYER").transform.forward / 2;
            COL.gameObject.GetComponent<ENEMY>().HP -= STA.STATUS.POWER_MAGIC;
            Destroy(gameObject);
        }

        if (COL.gameObject.tag == "WALL_CRACKED")
        {
            Instantiate(COLIDE[1], transform.position, Quaternion.identity);
            Destroy(COL.gameObject);
            Destroy(gameObject);
        }
    }
}
