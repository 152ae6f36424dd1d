/*
 * Area projectile that waits for its particle start delay, then damages every opposing humanoid
 * within its sphere collider's radius once. It destroys itself after the particle duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpellExplosion : SpellProjectile
{
	public ParticleSystem _explosionParticle;

	private float _explosionRange = 4.0f;

    // Start is called before the first frame update
    void Start()
    {
		SphereCollider detectionCollider = this.gameObject.GetComponent<SphereCollider>();
		// The collider's radius replaces the 4.0 default, so the damage area matches the trigger
		// size set on the prefab.
		_explosionRange = detectionCollider.radius;

		StartCoroutine(DoExplosion());
	}

	IEnumerator DoExplosion()
	{
		yield return new WaitForSeconds(_explosionParticle.main.startDelay.constant);
		int layerMask;
		// Targets come from the layer Spell.Start assigned: ally projectiles hit the Enemy layer,
		// all others the Ally layer.
		if (this.gameObject.layer == LayerMask.NameToLayer("AllyProjectile"))
		{
			layerMask = 1 << LayerMask.NameToLayer("Enemy");
		}
		else
		{
			layerMask = 1 << LayerMask.NameToLayer("Ally");
		}

		Collider[] collisions = Physics.OverlapSphere(this.transform.position, _explosionRange, layerMask);
		foreach (Collider c in collisions)
		{
			DoDamageToHumanoid(c);
		}
		yield return new WaitForSeconds(_explosionParticle.main.duration);

		Destroy(this.gameObject);
	}
}
