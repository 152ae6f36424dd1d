/*
 * Self-cast buff that multiplies the caster's damage by a factor for a fixed time, then divides
 * the boost back out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BerserkSpell : SelfSpell
{
	private float _dmgBoost = 2.0f;

	protected override void Awake()
    {
		cooldown = 30.0f;
		damage = 2;
		castDuration = 8.0f;
	}

	protected override IEnumerator SpellEffect()
	{		
		casting = true;
		cooldownCount = cooldown;
		_particleEffects.Play();
		PlayAudioEffect();

		_caster.BoostStat(_dmgBoost);
		yield return new WaitForSeconds(castDuration);
		// Multiplying by the reciprocal reverts the boost, so a max damage of 7 becomes 14 during
		// the cast and 7 again afterwards.
		_caster.BoostStat(1 / _dmgBoost);

		casting = false;
		_particleEffects.Clear();
		_particleEffects.Pause();
		_audioSource.Pause();
	}

	protected override void LevelUpSpell()
	{
		castDuration += 0.5f;
	}
}
