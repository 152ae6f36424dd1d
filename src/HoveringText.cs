using UnityEngine;
using UnityEngine.UI;

public class HoveringText : MonoBehaviour
{
	protected TextMesh _text;
	private Quaternion _startRotation;

    // Start is called before the first frame update
    protected virtual void Start()
    {
		// GetComponentInParent includes this object, so this captures its own initial rotation.
		_startRotation = this.gameObject.GetComponentInParent<Transform>().rotation;
		_text = this.gameObject.GetComponent<TextMesh>();
	}

    // Update is called once per frame
    protected virtual void Update()
    {
		// Reapplies the start rotation each frame so the text does not turn with its parent.
		this.transform.rotation = _startRotation;
	}

}
