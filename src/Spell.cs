/*
 * Base class for abilities placed under a SpellcasterEntity. Awake sets default stats that
 * subclasses overwrite. Start finds the caster, records the spawn point's height above terrain and
 * picks the projectile layer. CastSpell spawns the projectile prefab at GetStartPos and hands it
 * the caster, end point, damage and speed. Level starts at 0, so a spell cannot be cast until
 * LevelUp has run once.
 */
using UnityEngine;

public abstract class Spell : MonoBehaviour
{
	public GameObject spellProjectile;
	public Sprite spellSprite;

	public int level { get; protected set; }
	public float cooldown { get; protected set; }
	public float cooldownCount { get; protected set; }

	public float spellRange { get; protected set;}
	public int damage { get; protected set; }
	public float moveSpeed { get; protected set; }

	// When true, player character turns to face the mouse position
	public bool faceMouse { get; protected set; }
	// When true, player character stops moving while charging spell cast
	public bool freezeMovement { get; protected set; }
	// When true, the spell range goes to mouse position if mouse is in range. Otherwise spell range is along vector from player to mouse position
	public bool adjustRange { get; protected set; }


	protected SpellcasterEntity _caster;
	protected Transform _startPos;
	/// <summary>
	/// Height of the spawn point above the terrain. End points are placed this far above the ground
	/// beneath them, so projectiles follow uneven terrain.
	/// </summary>
	protected float _heightOffset;
	protected int _projectileLayer;

	protected virtual void Awake()
	{
		level = 0;
		cooldown = 2.0f;
		cooldownCount = 0.0f;
		spellRange = 30.0f;
		faceMouse = true;
		freezeMovement = true;
		adjustRange = false;
		damage = 10;
		moveSpeed = 2.0f;
	}

	// Start is called before the first frame update
	protected virtual void Start()
    {
		_caster = this.gameObject.GetComponentInParent<SpellcasterEntity>();
		_startPos = this.gameObject.GetComponentInParent<Transform>();
		_heightOffset = _startPos.position.y - _caster.mapTerrain.SampleHeight(new Vector3(_startPos.position.x, 0, _startPos.position.z));

		// Ally casters get the AllyProjectile layer and every other caster EnemyProjectile;
		// SpellExplosion reads this layer to choose whom to hit.
		if (LayerMask.LayerToName(_caster.gameObject.layer) == "Ally")
		{
			_projectileLayer = LayerMask.NameToLayer("AllyProjectile");
		}
		else
		{
			_projectileLayer = LayerMask.NameToLayer("EnemyProjectile");
		}
	}

	// Update is called once per frame
	protected virtual void Update()
    {
		if (cooldownCount > 0.0f)
		{
			cooldownCount -= Time.deltaTime;
		}
    }

	public virtual void CastSpell(Vector3 targetZone)
	{
		if (!CanCast()) { return; }

		// The cooldown restarts before the projectile is built, so it is consumed even if spawning
		// fails later.
		cooldownCount = cooldown;
		Vector3 startPos = GetStartPos(targetZone);
		Vector3 endPos = GetEndPos(targetZone);

		GameObject projectile = Instantiate(this.spellProjectile, startPos, Quaternion.identity);
		projectile.layer = _projectileLayer;
		SpellProjectile spellProjectile = projectile.GetComponent<SpellProjectile>();
		spellProjectile.InitSpellProjectile(_caster, endPos, damage, moveSpeed);
	}

	protected virtual Vector3 GetStartPos(Vector3 targetZone)
	{
		return _startPos.position;
	}

	protected virtual Vector3 GetEndPos(Vector3 targetZone)
	{
		// Without adjustRange the projectile always flies the full spellRange along the forward
		// axis, ignoring how far away targetZone is.
		Vector3 fireDirection = this.transform.forward; // Straight ahead
		Vector3 endPos;

		if (adjustRange)
		{
			if (Vector3.Distance(_startPos.position, targetZone) < spellRange)
			{
				endPos = targetZone;
			}
			else
			{
				fireDirection = targetZone - _startPos.position;
				// Beyond range the point is clamped onto the line toward the target. A target 50
				// units away with range 30 lands 30 units along that direction.
				endPos = _startPos.position + (fireDirection.normalized * spellRange);
			}
		}
		else
		{
			endPos = _startPos.position + (fireDirection * spellRange);
		}

		float posY = _caster.mapTerrain.SampleHeight(new Vector3(endPos.x, 0, endPos.z));
		endPos.y = posY + this._heightOffset;

		return endPos;
	}

	public virtual bool CanCast()
	{
		if(cooldownCount > 0.0f || level == 0) { return false; }

		return true;
	}

	public void LevelUp()
	{
		// The first level only unlocks the spell; LevelUpSpell runs from the second level on.
		++level;
		if(level > 1)
		{
			LevelUpSpell();
		}
	}

	protected virtual void LevelUpSpell()
	{
		// Damage grows by a tenth per earned level, compounding. Damage 20 becomes 22 at level 2,
		// then 22 + 2.2 × 2 = 26.4, rounded to 26, at level 3.
		damage = Mathf.RoundToInt(damage + (damage / 10.0f) * (level - 1));
	}
}
