/*
 * Trigger that gives the parent enemy a player-tagged collider as its target once the enemy is
 * active and not yet aggressive, then switches itself off so detection stops.
 */
using UnityEngine;

public class DetectionScript : MonoBehaviour {
    private EnemyAI enemy;

    // Start is called before the first frame update
    void Start () {
        enemy = gameObject.GetComponentInParent<EnemyAI>();
    }

    void OnTriggerStay (Collider collider) {
        if (enemy != null &&
            enemy.GetIsActivated() &&
            !enemy.GetIsAggro() &&
            collider.tag == "Player") {

            enemy.SetTarget(collider.gameObject);
            gameObject.SetActive(false);
        }
    }
}
