/*
 * While a player-tagged collider is inside the trigger, the roof draws only its shadows, hiding it
 * from view; leaving the trigger restores normal rendering.
 */
using UnityEngine;
using static UnityEngine.Rendering.ShadowCastingMode;

public class HideRoof : MonoBehaviour
{
    public MeshRenderer roof;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            roof.shadowCastingMode = ShadowsOnly;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            roof.shadowCastingMode = On;
        }
    }
}
