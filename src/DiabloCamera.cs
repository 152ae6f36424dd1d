/*
 * Keeps the camera at a fixed offset above and behind the player-tagged object, tilted 60 degrees
 * down, repositioning in LateUpdate after that frame's movement.
 */
using UnityEngine;

public class DiabloCamera : MonoBehaviour
{
    GameObject target;
    Vector3 offset;

    void Start()
    {
        offset = new Vector3(0, 26.25f, -14);
        target = GameObject.FindGameObjectWithTag("Player");
        transform.rotation = Quaternion.Euler(60f, 0, 0);
    }

    void LateUpdate()
    {
        Vector3 newPos = target.transform.position + offset;
        this.transform.position = newPos;
    }
}
