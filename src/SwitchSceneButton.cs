/*
 * Click handler that asks the player controller to switch scenes.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSceneButton : UIButton
{
	public override void ClickBehaviour()
	{
		_player.SwitchScene();
	}
}
