/*
 * UI button that raises one player attribute, chosen by the public statName field, each time it is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class IncreaseStatButton : UIButton
{
	public enum StatName
	{
		Strength,
		Agility,
		Constitution
	}

	public StatName statName;

	public override void ClickBehaviour()
	{
		if(statName == StatName.Strength)
		{
			_player.IncreaseStr();
		}
		else if (statName == StatName.Agility)
		{
			_player.IncreaseAgi();
		}
		else if (statName == StatName.Constitution)
		{
			_player.IncreaseCon();
		}
	}
}
