/*
 * Spawns objects in timed packages. It waits until the spawn flag is set and spawnAfter seconds
 * have passed, then places each object at a grid position from the Table component and parents it
 * to this object. Each package keeps drawing until spawnRate placements succeed, waiting
 * spawnRatio between attempts and spawnPackageRatio between packages, with the gameplay pause
 * check passed to each wait.
 */
using UnityEngine;
using System.Collections;
using Talvolor;

public class Spawner : MonoBehaviour {
	
	private static Spawner instance;

	public GameObject[] brainerObjects;
	public GameObject[] powerObjects;

	//Make spawn after
	public bool spawn;
	public float spawnAfter;

	public float spawnPackageRatio;
	public float spawnRatio;
	public int spawnRate;

	public float destroyAfter;

	Table table;

	public static int SpawnRate
	{
		get { return instance.spawnRate; }
	}

	void Awake ()
	{
		instance = this;
		table = GetComponent<Table>();
	}

	IEnumerator Start()
	{
		int currSpawn = 0;

		while (!spawn)
		{
			yield return null;
		}

		yield return new WaitForSeconds(spawnAfter);
		
		while (enabled)
		{
			while (GameplayUILayer.IsPaused())
			{
				yield return null;
			}

			while (currSpawn < spawnRate)
			{

				bool isPower;
				
				GameObject obj = GetRandomObject(out isPower);

				//Random power ensured
				bool success;
				Vector3 objectPosition = table.GetRandomPosition(isPower, out success);
				
				if (success)
				{
					GameObject spawned = Instantiate(obj, objectPosition, Quaternion.identity) as GameObject;
					spawned.transform.parent = transform;
				}
				
				yield return WaitForSecondsReal.WaitForSeconds(this, spawnRatio, GameplayUILayer.IsPaused);

				// Only successful placements count. With spawnRate 3 and one failed attempt, a
				// package makes four attempts.
				if (success)
				{
					currSpawn++;
				}
			}

			yield return WaitForSecondsReal.WaitForSeconds(this, spawnPackageRatio, GameplayUILayer.IsPaused);

			currSpawn = 0;
		}
	}

	GameObject GetRandomObject (out bool isPower)
	{
		// Random.Range(0, 100) returns 0 to 99, so values 0 to 91 choose a brainer object: 92 of
		// 100.
		bool isBrain = Random.Range(0, 100) < 92; //92% use brainer objects

		if (isBrain)
		{
			isPower = false;

			int ratio = Random.Range(0, 100);

			//15% logo or 85% display - graphic
			if (ratio > 85)
			{
				return brainerObjects[1];
			}
			else
			{
				return brainerObjects[0];
			}
		}
		else
		{
			isPower = true;

			int ratio = Random.Range(0, 100);
			if (ratio > 85)
			{
				return powerObjects[0];
			}
			else
			{
				// Ratios 86 to 99 pick index 0. Otherwise a second roll of 66 to 99 picks index 1,
				// and 0 to 65 picks index 2.
				return powerObjects[Random.Range(0, 100) > 65 ? 1 : 2];
			}
		}
	}
}
