/*
 * Shows a message that drifts upward for about two seconds and then clears. Callers run
 * DoAnimation as a coroutine after Start. Start relies on the base Start having already found the
 * TextMesh, because it reads the text's default color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimatedHoveringText : HoveringText
{
	private float _startY;
	private Color _baseColor;

	// Start is called before the first frame update
	protected override void Start()
    {
		base.Start();

		_startY = this.transform.localPosition.y;
		_baseColor = _text.color;
		_text.text = string.Empty;
	}

	protected override void Update()
	{
		base.Update();
	}

	public virtual IEnumerator DoAnimation(string message, Color color)
	{
		// Each run first snaps back to the recorded start height, so a restarted animation does
		// not keep climbing from where the last one stopped.
		Vector3 resetPos = this.transform.localPosition;
		resetPos.y = _startY;
		this.transform.localPosition = resetPos;

		_text.text = message;
		_text.color = color;
		float timer = 2.0f;
		while (timer > 0.0f)
		{
			this.transform.Translate(Vector3.up * 0.01f);
			yield return new WaitForEndOfFrame();
			timer -= Time.deltaTime;
		}
		_text.text = string.Empty;
	}

	public IEnumerator DoAnimation(string message)
	{
		yield return StartCoroutine(DoAnimation(message, _baseColor));
	}
}
