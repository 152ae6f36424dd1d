/*
 * Destroys its own game object two seconds after the component starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class AutoDestroy : MonoBehaviour {
    void Start () {
        Destroy(gameObject, 2);
    }
}
