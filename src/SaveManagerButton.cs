/*
 * Click handler that saves, erases or reloads player progress depending on option. Load works by
 * reloading the scene through the player controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveManagerButton : UIButton
{
	public enum Options
	{
		Save,
		Load,
		Erase
	}

	public Options option;

	public override void ClickBehaviour()
	{
		if(option == Options.Save)
		{
			_player.SavePlayerProgress();
		}
		else if (option == Options.Load)
		{
			_player.ReloadScene();
		}
		else if (option == Options.Erase)
		{
			_player.ErasePlayerProgress();
		}
	}
}
