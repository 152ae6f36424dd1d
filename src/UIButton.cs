/*
 * Base for click actions. Awake caches the PlayerController of the object tagged Player for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UIButton : MonoBehaviour
{
	protected PlayerController _player;

	protected void Awake()
    {
		_player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
	}

	public abstract void ClickBehaviour();
}
