/*
 * Base for spells that act on the caster instead of firing a projectile. Start spawns the
 * spellProjectile prefab as a paused effect parented to the caster, and CastSpell runs the
 * subclass's SpellEffect coroutine. Subclasses set casting and cooldownCount themselves inside
 * that coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class SelfSpell : Spell
{
	public AudioClip audioClip;

	protected AudioSource _audioSource = null;
	protected ParticleSystem _particleEffects = null;

	protected float castDuration;
	protected float castUpdateSpeed;

	protected bool casting = false;

	protected override void Awake()
	{
		faceMouse = false;
		freezeMovement = false;
		adjustRange = false;

		moveSpeed = 0.0f;
		spellRange = 0.0f;
		castDuration = 6.0f;
		castUpdateSpeed = 0.5f;
	}

	protected override void Start()
	{
		base.Start();

		GameObject effects = Instantiate(this.spellProjectile, _caster.transform.position, Quaternion.identity);
		effects.transform.SetParent(_caster.transform);

		_particleEffects = effects.GetComponent<ParticleSystem>();
		_particleEffects.Clear();
		_particleEffects.Pause();

		_audioSource = this.gameObject.GetComponentInParent<AudioSource>();
	}

	protected override void Update()
	{
		// The cooldown is held while casting, so it starts counting only once the effect ends.
		// Berserk, for example, cannot be cast again for 8 + 30 seconds.
		if (cooldownCount > 0.0f && !casting)
		{
			cooldownCount -= Time.deltaTime;
		}
	}

	public override void CastSpell(Vector3 targetZone)
	{
		if (!CanCast()) { return; }

		StartCoroutine(SpellEffect());
	}

	protected abstract IEnumerator SpellEffect();

	/// <summary>
	/// Pausing first lets the clip be swapped even if the shared parent AudioSource is currently
	/// playing something else.
	/// </summary>
	protected void PlayAudioEffect()
	{
		if (_audioSource != null && audioClip != null)
		{
			_audioSource.Pause();
			_audioSource.clip = audioClip;
			_audioSource.Play();
		}
	}
}
