/*
 * Projectile spell fired straight ahead a fixed 20 units at speed 20, regardless of the clicked
 * point.
 */
using UnityEngine;

public class ThunderBallSpell : Spell
{
	protected override void Awake()
	{
		cooldown = 2.0f;
		spellRange = 20.0f;
		damage = 20;
		moveSpeed = 20.0f;
		faceMouse = true;
		freezeMovement = true;
		adjustRange = false;
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}
}
