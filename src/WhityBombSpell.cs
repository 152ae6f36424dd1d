/*
 * Area spell spawned at the clicked point, clamped to 10 units from the caster, and set on the
 * terrain at the caster's height offset.
 */
using UnityEngine;

public class WhityBombSpell : Spell
{
	protected override void Awake()
	{
		cooldown = 2.0f;
		spellRange = 10.0f;
		damage = 30;
		moveSpeed = 0.0f;
		faceMouse = true;
		freezeMovement = true;
		adjustRange = true;
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
	}

	protected override Vector3 GetStartPos(Vector3 targetZone)
	{
		Vector3 startPos;

		if (Vector3.Distance(_startPos.position, targetZone) < spellRange)
		{
			startPos = targetZone;
		}
		else
		{
			// Flattening the target to the spawn height keeps the clamp horizontal, so a click far
			// above or below still yields a full 10 units across the ground.
			targetZone.y = _startPos.position.y;
			Vector3 fireDirection = targetZone - _startPos.position;
			startPos = _startPos.position + (fireDirection.normalized * spellRange);
		}

		float posY = _caster.mapTerrain.SampleHeight(new Vector3(startPos.x, 0, startPos.z));
		startPos.y = posY + this._heightOffset;

		return startPos;
	}

	protected override Vector3 GetEndPos(Vector3 targetZone)
	{
		Vector3 startPos = GetStartPos(targetZone);
		// The end point is the start spot raised one unit, so any movement is only a short
		// vertical rise.
		startPos.y += 1;
		return startPos;
	}
}
