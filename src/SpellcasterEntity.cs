/*
 * Humanoid with up to four spell slots and a charge-then-cast flow. ChargeCast validates a slot,
 * turns or halts the caster as that spell requires, and marks it charged. UseSpell later fires the
 * charged spell and clears it. _spellCharged holds -1 when nothing is charged. Moving or attacking
 * cancels a charge for spells that freeze movement, and animator flags are refreshed after each
 * state change.
 */
using UnityEngine;

public class SpellcasterEntity : HumanoidEntity
{
	private const int MAX_ASSIGNED_SPELLS = 4;

	public Terrain mapTerrain { get; protected set; }

	private Spell[] usableSpells;
	private Spell[] assignedSpells = null;

	private Vector3 _castTargetZone;
	private int _spellCharged = -1;

	protected virtual void Awake()
	{
		mapTerrain = GameObject.FindGameObjectWithTag("Map").GetComponent<Terrain>();
	}

	// Start is called before the first frame update
	protected override void Start()
    {
		base.Start();

		// GetComponentsInChildren also returns Spell components on this object itself, in
		// hierarchy order.
		usableSpells = this.GetComponentsInChildren<Spell>();
		assignedSpells = new Spell[MAX_ASSIGNED_SPELLS];

		int i = 0;
		foreach(Spell s in usableSpells)
		{
			if(s != null)
			{
				assignedSpells[i] = s;
				++i;
			}

			// Spells past the fourth are ignored. If fewer exist, the trailing slots stay null and
			// IsSpellKeyAssigned rejects them.
			if(i >= MAX_ASSIGNED_SPELLS)
			{
				break;
			}
		}
    }

    // Update is called once per frame
    protected override void Update()
    {
		base.Update();
    }

	protected override bool NeedIdleAnim()
	{
		if (_navAgent.enabled && _navAgent.remainingDistance <= 0.01f && !_navAgent.pathPending && _spellCharged < 0)
		{
			return true;
		}

		return false; 
	}

	protected override void BeStill()
	{
		_navAgent.ResetPath();
		_navAgent.isStopped = true;
		_navAgent.speed = _reducedMoveSpeed;
		_isAttacking = false;
		_target = null;
		_spellCharged = -1;

		ChangeAnimState();
	}

	protected override void StartMove(Vector3 targetPos)
	{
		MoveNav(targetPos);
		_target = null;
		_isAttacking = false;

		if(_spellCharged >= 0)
		{
			// A charged spell survives a move only if it lets the caster keep moving; spells that
			// freeze movement are dropped.
			if (assignedSpells[_spellCharged] == null || assignedSpells[_spellCharged].freezeMovement)
			{
				_spellCharged = -1;
			}
		}

		ChangeAnimState();
	}

	protected override void DoAttack()
	{
		_navAgent.speed = _reducedMoveSpeed;
		if(this.gameObject.tag == "Player")
		{
			_navAgent.stoppingDistance = 2.0f;
		}

		if (_spellCharged >= 0)
		{
			if (assignedSpells[_spellCharged] == null || assignedSpells[_spellCharged].freezeMovement)
			{
				_spellCharged = -1;
			}
		}

		ChangeAnimState(true);
	}

	protected override void ChangeAnimState(bool isAttacking = false)
	{
		_animator.SetBool("isSpellcasting", _spellCharged >= 0);
		_animator.SetBool("isAttacking", isAttacking);
		// isMoving is derived from speed. BeStill and DoAttack set the reduced speed, so any other
		// speed reads as moving.
		_animator.SetBool("isMoving", _navAgent.speed != _reducedMoveSpeed);
		_animator.SetBool("alive", _hp > 0);
	}

	protected bool CanUseSpell(int spellKey)
	{
		if (!IsSpellKeyAssigned(spellKey)) { return false; }

		return assignedSpells[spellKey].CanCast();
	}

	public virtual void ChargeCast(int spellKey, Vector3 targetZone)
	{
		if (!CanUseSpell(spellKey)) { return; }

		if (assignedSpells[spellKey].freezeMovement)
		{
			_navAgent.destination = this.transform.position;
		}

		if(assignedSpells[spellKey].faceMouse)
		{
			this.transform.LookAt(new Vector3(targetZone.x, this.transform.position.y, targetZone.z));
		}

		if(assignedSpells[spellKey].adjustRange)
		{
			// Only range-adjusting spells store the clicked point. Otherwise _castTargetZone keeps
			// an earlier value, which Spell.GetEndPos ignores when adjustRange is false.
			_castTargetZone = targetZone;
		}

		_spellCharged = spellKey;
		ChangeAnimState();
	}

	protected virtual void UseSpell()
	{
		if (_spellCharged < 0) { return; }

		assignedSpells[_spellCharged].CastSpell(_castTargetZone);
		_spellCharged = -1;

		ChangeAnimState();
	}

	public virtual bool LevelUpSpell(int spellKey)
	{
		if (!IsSpellKeyAssigned(spellKey)) { return false; }

		assignedSpells[spellKey].LevelUp();

		return true;
	}

	protected bool IsSpellKeyAssigned(int spellKey)
	{
		// A key is usable only if it falls within the four slots and a spell was actually placed
		// there.
		if (spellKey >= assignedSpells.Length || assignedSpells[spellKey] == null)
		{
			return false;
		}

		return true;
	}

	protected Spell GetSpell(int spellKey)
	{
		return assignedSpells[spellKey];
	}

	public virtual void BoostStat(float strMultiplier)
	{
		// Both damage bounds are scaled and rounded, so a boost of 2 turns 3–7 into 6–14.
		_maxDmg = Mathf.RoundToInt(_maxDmg * strMultiplier);
		_minDmg = Mathf.RoundToInt(_minDmg * strMultiplier);
	}
}
