/*
 * Click handler that levels up the spell in one of four slots. The enum order Q, W, E, R maps to
 * slot indices 0 to 3 on the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpellLevelUpButton : UIButton
{
	public enum SpellType
	{
		Q,
		W,
		E,
		R
	}

	public SpellType spellType;

	public override void ClickBehaviour()
	{
		if (spellType == SpellType.Q)
		{
			_player.SpellLevelUp((int)SpellType.Q);
		}
		else if (spellType == SpellType.W)
		{
			_player.SpellLevelUp((int)SpellType.W);
		}
		else if (spellType == SpellType.E)
		{
			_player.SpellLevelUp((int)SpellType.E);
		}
		else if (spellType == SpellType.R)
		{
			_player.SpellLevelUp((int)SpellType.R);
		}
	}
}
