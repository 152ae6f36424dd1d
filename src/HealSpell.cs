/*
 * Heals the caster in ticks spread over the cast duration, and stops early if the caster's HP
 * reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealSpell : SelfSpell
{
	protected override void Awake()
	{
		cooldown = 15.0f;
		damage = 40;
		castDuration = 6.0f;
		castUpdateSpeed = 0.5f;
	}

	protected override IEnumerator SpellEffect()
	{
		casting = true;
		cooldownCount = cooldown;
		_particleEffects.Play();
		PlayAudioEffect();

		float timer = castDuration;
		// damage is read as a percent of max HP, split over castDuration / castUpdateSpeed ticks.
		// With 200 max HP at 40% that is 80, and over 12 ticks 6.67, rounded to 7 per tick.
		int healFraction = Mathf.RoundToInt(_caster.GetMaxHP() * damage / 100.0f);
		healFraction = Mathf.RoundToInt(healFraction / (castDuration / castUpdateSpeed));
		while (timer > 0 && _caster.GetHP() > 0)
		{
			_caster.Heal(healFraction);
			yield return new WaitForSeconds(castUpdateSpeed);
			timer -= castUpdateSpeed;
		}

		casting = false;
		_particleEffects.Clear();
		_particleEffects.Pause();
		_audioSource.Pause();
	}

	protected override void LevelUpSpell()
	{
		damage += 5;
	}
}
