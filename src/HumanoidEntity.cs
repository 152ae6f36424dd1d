/*
 * Shared base for player and enemies: stats and levelling, NavMeshAgent movement, an attack state
 * held in _target and _isAttacking, and hit and damage resolution. Start caches components, stops
 * the agent and levels to 1. Update then either handles death, chases and attacks the target, or
 * drops to idle once the agent arrives. StartAttack, StartMove and BeStill switch between these
 * states, and DoDamage, TakeDamage and RewardKill carry one hit from attacker to victim.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class HumanoidEntity : MonoBehaviour
{
    protected Animator _animator;
    protected NavMeshAgent _navAgent;

    protected GameObject _target;
    protected AudioSource _slash;

    protected int _hp = 1;
    protected int _maxHp = 1;
    protected int _strength = 1;
    protected int _agility = 1;
    protected int _constitution = 1;
    protected int _armor = 1;
    protected int _lvl = 1;
    protected int _strengthBonus;
    protected int _agilityBonus;
    protected int _constitutionBonus;
    protected int _xp;
    protected int _gold;

    protected int _minDmg;
    protected int _maxDmg = 1;
    protected float _damageMultiplier = 1f;

    protected bool _isAttacking;
    protected float _attackRange = 2.25f;
    protected float _moveSpeed;
    /// <summary>
    /// A quarter of the agent's speed, also used as the idle marker, since ChangeAnimState reports
    /// moving whenever the agent speed differs from it.
    /// </summary>
    protected float _reducedMoveSpeed;

    protected AnimatedHoveringText _hoveringText;

    // Start is called before the first frame update
    protected virtual void Start()
    {
        _animator = GetComponent<Animator>();
        _navAgent = GetComponent<NavMeshAgent>();
        _moveSpeed = _navAgent.speed;
        _reducedMoveSpeed = _navAgent.speed / 4;
        _target = null;
        _hoveringText = gameObject.GetComponentInChildren<AnimatedHoveringText>(true);
        _slash = gameObject.GetComponent<AudioSource>();

        BeStill();

        LevelUp(1);
    }

    protected virtual void LevelUp(int lvl)
    {
        // Stats scale linearly with level: level 1 gives factor 1.0 and stats of 10, level 3 gives
        // 1.4, stats of 14 and max HP 70 before bonus. HP is refilled to the new maximum.
        float percent = 0.8f + (0.2f * lvl);
        _lvl = lvl;

        _strength = Mathf.RoundToInt(10 * percent);
        _agility = Mathf.RoundToInt(10 * percent);
        _constitution = Mathf.RoundToInt(10 * percent);
        _armor = 10;
        _xp = Mathf.RoundToInt(50 * percent);
        _gold = Mathf.RoundToInt(50 * percent);

        _maxHp = 5 * (_constitution + _constitutionBonus);
        _hp = _maxHp;

        // Damage range depends on strength, so it is recomputed after stats change.
        UpdateMinMaxDmg();
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        // Runs on every frame while HP is zero or below, skipping all movement logic.
        if (_hp <= 0)
        {
            BeDead();
            return;
        }

        // A destroyed target compares equal to null in Unity, which ends the attack.
        if (_target == null && _isAttacking) _isAttacking = false;
        if (_isAttacking)
        {
            // Look at target on X/Z plane
            Vector3 targetPosition = _target.transform.position;
            targetPosition.y = transform.position.y;
            transform.LookAt(targetPosition, Vector3.up);

            DoChase();

            // remainingDistance is not reliable while a path is still being computed, so the
            // attack waits for pathPending to clear.
            if (_navAgent.remainingDistance <= _attackRange &&
                !_navAgent.pathPending)
            {
                DoAttack();
            }
        }
        else if (NeedIdleAnim())
        {
            BeStill();
        }
    }

    protected virtual void BeDead()
    {
        var rigidBody = GetComponent<Rigidbody>();
        Destroy(rigidBody);
        DisableColliders();

        if (_navAgent && _navAgent.enabled)
        {
            _navAgent.destination = transform.position;
        }

        gameObject.layer = LayerMask.NameToLayer("Dead");
        ChangeAnimState(false);
    }

    protected virtual bool NeedIdleAnim()
    {
        if (_navAgent.enabled &&
            _navAgent.remainingDistance <= 0.01f &&
            !_navAgent.pathPending)
        {
            return true;
        }
        return false;
    }

    protected virtual void BeStill()
    {
        // Setting the destination to the current position halts the agent, and the reduced speed
        // makes the animator report not moving.
        _navAgent.destination = transform.position;
        _navAgent.speed = _reducedMoveSpeed;
        _isAttacking = false;
        _target = null;

        ChangeAnimState(false);
    }

    protected virtual void StartMove(Vector3 targetPos)
    {
        MoveNav(targetPos);
        _target = null;
        _isAttacking = false;

        ChangeAnimState(false);
    }

    protected void StartAttack(GameObject target)
    {
        _target = target;
        _isAttacking = true;
        MoveNav(_target.transform.position);
    }

    protected virtual void DoAttack()
    {
        _navAgent.speed = _reducedMoveSpeed;
        // The player stops 2 units short while attacking; MoveNav puts this back to 0 on the next
        // move.
        if(gameObject.tag == "Player")
        {
            // Player will wait for being close to the target
            _navAgent.stoppingDistance = 2f;
        }

        ChangeAnimState(true);
    }

    void DoChase()
    {
        MoveNav(_target.transform.position);
        ChangeAnimState();
    }

    protected void MoveNav(Vector3 targetPos)
    {
        // A stopped agent has its old path cleared and is resumed before the new destination is
        // set.
        if (_navAgent.isStopped)
        {
            _navAgent.ResetPath();
            _navAgent.isStopped = false;
        }

        _navAgent.speed = _moveSpeed;
        if (gameObject.tag == "Player")
        {
            _navAgent.stoppingDistance = 0f;
        }

        _navAgent.destination = targetPos;
    }

    protected virtual void ChangeAnimState(bool isAttacking = false)
    {
        _animator.SetBool("isAttacking", isAttacking);
        _animator.SetBool("isMoving", _navAgent.speed != _reducedMoveSpeed);
        _animator.SetBool("alive", _hp > 0);
    }

    protected virtual void DoDamage()
    {
        if (_target == null) { return; }

        HumanoidEntity targetScript = _target.GetComponent<HumanoidEntity>();
        if (targetScript == null ||
            !targetScript.enabled ||
            targetScript.GetHP() <= 0)
        {
            BeStill();

            return; // Prevent damage when it has been killed
        }

        // Hit chance is 75 plus the agility gap; with agility 14 against 10 it is 79, so rolls of
        // 80 to 99 miss, 20 in 100.
        int hitChance = 75 + ((_agility + _agilityBonus) - targetScript.GetAgility());
        int random = Random.Range(0, 100);
        if (random > hitChance)
        {
            StartCoroutine(_hoveringText.DoAnimation("Miss !", Color.red));
            return;
        }

        if (_slash != null && _slash.clip != null)
        {
            _slash.Play();
        }

        // Int Range excludes the maximum, so with 5 and 7 the base roll is 5 or 6 before the
        // multiplier.
        float damage = Random.Range(_minDmg, _maxDmg) * _damageMultiplier;
        bool isDead = targetScript.TakeDamage(Mathf.RoundToInt(damage));
        if (isDead)
        {
            RewardKill(targetScript);
        }
    }

    public virtual bool TakeDamage(int damage)
    {
        // An already dead target returns false, so only the killing blow reports a kill and
        // triggers RewardKill.
        if (_hp <= 0)
        {
            return false;
        }

        // Armor removes armor/200 of the damage: armor 10 turns a 20-point hit into 19.
        _hp -= Mathf.RoundToInt(damage * (1 - (_armor / 200f)));

        bool isDead = false;
        if (_hp <= 0)
        {
            isDead = true;
        }

        return isDead;
    }

    public virtual void RewardKill(HumanoidEntity targetScript)
    {
        _gold += targetScript.GetGold();

        BeStill();
    }

    public virtual void Heal(int heal)
    {
        // Dead entities cannot be healed, and HP is capped at the maximum.
        if (_hp <= 0)
        {
            return;
        }

        _hp += heal;

        if (_hp > _maxHp)
        {
            _hp = _maxHp;
        }
    }

    protected virtual IEnumerator IsDead()
    {
        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
    }

    protected void DisableColliders()
    {
        var colliders = GetComponents<Collider>();
        foreach (var collider in colliders)
        {
            collider.enabled = false;
        }

        // The nav agent is toggled with the colliders, so a disabled entity neither collides nor
        // navigates.
        var navAgent = GetComponent<NavMeshAgent>();
        navAgent.enabled = false;
    }

    protected void EnableColliders()
    {
        var colliders = GetComponents<Collider>();
        foreach (var collider in colliders)
        {
            collider.enabled = true;
        }

        var navAgent = GetComponent<NavMeshAgent>();
        navAgent.enabled = true;
    }

    protected void UpdateMinMaxDmg()
    {
        // Integer division: strength 10 gives a minimum of 5, and the maximum adds 40% rounded, so
        // 5 + 2 = 7.
        _minDmg = (_strength + _strengthBonus) / 2;
        _maxDmg = _minDmg + Mathf.RoundToInt(0.4f * _minDmg);
    }

    public int GetLvl() { return _lvl; }
    public int GetHP() { return _hp; }
    public int GetMaxHP() { return _maxHp; }
    public int GetAgility() { return _agility + _agilityBonus; }
    public int GetXP() { return _xp; }
    public int GetGold() { return _gold; }

    public string Identify() { return gameObject.name + " (Lv. " + _lvl + ")"; }
}
