/*
 * Click handler that hides the player info when hideButton is set and shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoButton : UIButton
{
	public bool hideButton;

	public override void ClickBehaviour()
	{
		if(hideButton)
		{
			_player.HidePlayerInfo();
		}
		else
		{
			_player.ShowPlayerInfo();
		}
	}
}
