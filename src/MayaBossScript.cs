/*
 * Uses the same level curve as HumanoidEntity.LevelUp with doubled base values, armor 20 and 10 HP
 * per constitution, so level 1 gives stats of 20 and 200 HP.
 */
using UnityEngine;

/*
 * Behaviour controller for Enemy_Maya_Boss
 */
public class MayaBossScript : EnemyAI
{
	protected override void LevelUp(int lvl)
	{
		float percent = 0.8f + (0.2f * lvl);
		_lvl = lvl;

		_strength = Mathf.RoundToInt(20 * percent);
		_agility = Mathf.RoundToInt(20 * percent);
		_constitution = Mathf.RoundToInt(20 * percent);
		_armor = 20;
		_xp = Mathf.RoundToInt(100 * percent);
		_gold = Mathf.RoundToInt(100 * percent);

		_maxHp = 10 * (_constitution + _constitutionBonus);
		_hp = _maxHp;

		UpdateMinMaxDmg();
	}
}
