/*
 * Projectile that must be configured by InitSpellProjectile right after spawning. Update carries
 * it toward the end point at a fixed speed. It is destroyed on arrival or at the first trigger it
 * enters.
 */
using UnityEngine;

public class SpellProjectile : MonoBehaviour
{
	protected int _damage;
	protected float _moveSpeed;
	protected Vector3 _endPos;
	protected SpellcasterEntity _caster;

	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		transform.position = Vector3.MoveTowards(transform.position, _endPos, _moveSpeed * Time.deltaTime);

		// Exact equality works because MoveTowards returns the target itself once the remaining
		// distance fits in one step.
		if(transform.position == _endPos)
		{
			Destroy(this.gameObject);
		}
    }

	public void InitSpellProjectile(SpellcasterEntity caster, Vector3 endPos, int damage, float moveSpeed)
	{
		_caster = caster;
		_endPos = endPos;
		_damage = damage;
		_moveSpeed = moveSpeed;
	}

	private void OnTriggerEnter(Collider other)
	{
		DoDamageToHumanoid(other);
		Destroy(this.gameObject);
	}

	protected void DoDamageToHumanoid(Collider other)
	{
		HumanoidEntity targetHumanoid = other.gameObject.GetComponent<HumanoidEntity>();

		if (targetHumanoid != null)
		{
			// The kill reward goes to the caster only when TakeDamage returns true.
			bool targetDied = targetHumanoid.TakeDamage(_damage);

			if (targetDied)
			{
				_caster.RewardKill(targetHumanoid);
			}
		}
	}
}
