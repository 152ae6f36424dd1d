/*
 * Regular enemy built on HumanoidEntity. Start switches off gravity, colliders and nav agent so
 * the enemy stays inert until Activate re-enables colliders and agent. Activate levels up only
 * above 1, since the base Start already applied level 1. SetTarget turns gravity back on, marks
 * the enemy aggressive and starts the inherited chase-and-attack loop. IsDead rolls for loot, then
 * sinks the body into the ground and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Behaviour controller for basic regular mobs
 */
public class EnemyAI : HumanoidEntity
{
    /// <summary>
    /// Threshold compared against a roll of 0 to 100 inclusive, so 30 drops a weapon on 30 of 101
    /// rolls.
    /// </summary>
    public int dropChance;
    public List<GameObject> droppable;
    public float lootBoost;
    bool _isActivated;
    bool _isAggro;

	protected override void Start()
	{
		base.Start();

		GetComponent<Rigidbody>().useGravity = false;

		DisableColliders();
	}

	protected override void Update()
    {
		base.Update();
	}

	public void Activate(GameObject spawner, int lvl)
    {
        _isActivated = true;

		if (lvl>1) { LevelUp(lvl); }

		EnableColliders();
	}

	protected override IEnumerator IsDead()
    {
        int chance = UnityEngine.Random.Range(0, 101);
        if (chance < dropChance && droppable.Count > 1)
        {
            // Int Range excludes the upper bound, so weapons come from index 1 onward, and index 0
            // is kept for the fallback drop below.
            int dropIndex = UnityEngine.Random.Range(1, droppable.Count);
            GameObject dropped = Instantiate(droppable[dropIndex], transform.position, Quaternion.identity);

            WeaponScript weaponScript = dropped.GetComponent<WeaponScript>();
            weaponScript.Generate(_lvl, lootBoost);

            dropped.name = droppable[dropIndex].name;
            dropped.transform.Translate(Vector3.up * 0.5f);
            dropped.transform.rotation = droppable[dropIndex].transform.rotation;
            Destroy(dropped, 120);
        }
        else if (UnityEngine.Random.Range(0, 3) < 1 && droppable.Count > 0)
        {
            // Reached when no weapon drops: Range(0, 3) < 1 passes only on 0, a one-in-three
            // chance for the droppable[0] item.
            GameObject dropped = Instantiate(droppable[0], transform.position, Quaternion.identity);
            dropped.name = droppable[0].name;
            dropped.transform.Translate(Vector3.up * 0.5f);
            dropped.transform.rotation = droppable[0].transform.rotation;
            Destroy(dropped, 90);
        }

        yield return new WaitForSeconds(2f);

        float timer = 5f;
        // Moves down 0.015 per frame for about five seconds of frame time before removal.
        while(timer > 0f)
        {
            transform.Translate(Vector3.down * 0.015f);
            yield return new WaitForEndOfFrame();
            timer -= Time.deltaTime;
        }
        Destroy(gameObject);
	}

	public void SetTarget(GameObject target)
    {
        _target = target;
        _isAggro = true;

        GetComponent<Rigidbody>().useGravity = true;

		StartAttack(_target);
	}

    public bool GetIsAggro() { return _isAggro; }
    public bool GetIsActivated() { return _isActivated; }
}
