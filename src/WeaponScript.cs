/*
 * Weapon whose attack speed comes from its type, and whose rarity and stat bonuses are rolled by
 * Generate. Generate picks a rarity tier from one roll and has InitStat assign that many
 * level-scaled bonuses. It then paints every child mesh with the tier's material, so materials
 * needs five entries.
 */
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
	public enum TypeEnum
	{
		Hammer,
		Sword,
		Dagger
	}

	public Material[] materials;

	public TypeEnum type;
	public int _agiBonus { get; private set; }
	public int _strengthBonus { get; private set; }
	public int _constBonus { get; private set; }

	private float _localAttackSpeed;

	private string _name;
	private int _rarity;

	// Start is called before the first frame update
	void Start()
    {
		_name = this.gameObject.name;

		if (type == TypeEnum.Hammer)
		{
			_localAttackSpeed = 0.75f;
		}
		else if (type == TypeEnum.Sword)
		{
			_localAttackSpeed = 1.0f;
		}
		else if (type == TypeEnum.Dagger)
		{
			_localAttackSpeed = 1.25f;
		}
	}

	public void Generate(int lvl, float lootQuality)
	{
		float roll = Random.Range(0.0f,100.0f);
		// The cutoffs are cumulative. With lootQuality 0, rolls up to 6 give rarity 4, up to 17
		// rarity 3, up to 36 rarity 2 and up to 69 rarity 1; a positive lootQuality raises every
		// cutoff.
		if (roll <= 6 + lootQuality)
		{
			_rarity = 4;
			InitStat(lvl, 3);
		}
		else if (roll <= 17 + lootQuality)
		{
			_rarity = 3;
			InitStat(lvl, 2);
		}
		else if (roll <= 36 + lootQuality)
		{
			_rarity = 2;
			InitStat(lvl, 2);
		}
		else if (roll <= 69 + lootQuality)
		{
			_rarity = 1;
			InitStat(lvl, 1);
		}
		else
		{
			_rarity = 0;
			InitStat(lvl, 1);
		}

		MeshRenderer[] renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer r in renderers)
		{
			r.sharedMaterial = materials[_rarity];
		}
	}

	private void InitStat(int lvl, int nbr)
	{
		// Each kept stat gets round(1.2 × level × a random 1–2), so at level 5 a bonus lands
		// between 6 and 12.
		float factor = 1.2f * lvl;
		int[] stats = new int[] { 1, 1, 1 }; // strength, agi, const

		if(nbr < 3)
		{
			// Stats are cleared at random until only nbr remain. Picking an already cleared stat
			// simply retries.
			while (nbr < 3)
			{
				int rdm = Random.Range(0, 3);
				if (stats[rdm] == 1)
				{
					stats[rdm] = 0;
					nbr++;
				}
			}
		}

		float randomFactor = 0;
		if(stats[0] == 1)
		{
			randomFactor = Random.Range(1.0f, 2.0f);
			_strengthBonus = Mathf.RoundToInt(1.0f * factor * randomFactor);
		}
		if (stats[1] == 1)
		{
			randomFactor = Random.Range(1.0f, 2.0f);
			_agiBonus = Mathf.RoundToInt(1.0f * factor * randomFactor);
		}
		if (stats[2] == 1)
		{
			randomFactor = Random.Range(1.0f, 2.0f);
			_constBonus = Mathf.RoundToInt(1.0f * factor * randomFactor);
		}
	}

	public string GetName()
	{
		return _name;
	}

	public int GetRarity()
	{
		return _rarity;
	}

	public float GetLocalAttackSpeed()
	{
		return _localAttackSpeed;
	}
}
