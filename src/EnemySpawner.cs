/*
 * Keeps up to limit enemies around the spawner: every timer seconds the first empty or destroyed
 * slot in clones gets a random prefab at a random point on the terrain, risen out of the ground
 * and then activated at the player's level; when all slots are full nothing spawns.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class EnemySpawner : MonoBehaviour
{
	public Terrain terrain;

	public GameObject[] enemy;
	public int limit;
	public float timer;

	GameObject _target;
	GameObject[] clones;
	float x;
	float z;

	void Awake()
    {
		_target = GameObject.Find("/Player");

		Transform ground = transform.Find("Plane");
		// Spawn half-extent is twice the child plane's scale, so scale 5 gives positions within 10
		// units either side of the spawner on that axis.
		x = ground.transform.localScale.x * 2;
		z = ground.transform.localScale.z * 2;

		clones = new GameObject[limit];

		StartCoroutine(Spawn(timer));
	}

	IEnumerator Spawn(float time)
	{
		while (true)
		{
			int i = 0;
			foreach (var clone in clones)
            {
				if (!clone)
                {
					float posX = Random.Range(transform.position.x - x, transform.position.x + x);
					float posZ = Random.Range(transform.position.z - z, transform.position.z + z);
					float posY = terrain.SampleHeight(new Vector3(posX, 0, posZ));

					int index = Random.Range(0, enemy.Length);
					var newEnemy = Instantiate(enemy[index], new Vector3(posX, posY - 2f, posZ), Quaternion.identity);
					newEnemy.name = enemy[index].name;

					clones[i] = newEnemy;

					while (newEnemy.transform.position.y < posY)
                    {
						newEnemy.transform.Translate(Vector3.up * 0.03f);
						yield return new WaitForEndOfFrame();
					}
					newEnemy.GetComponent<EnemyAI>().Activate(gameObject, _target.GetComponent<HumanoidEntity>().GetLvl());
					break;
				}
				i++;
			}
			yield return new WaitForSeconds(time);
		}
	}
}
