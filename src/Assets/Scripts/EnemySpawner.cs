/*
 * Spawns enemies over time: each batch set by SetNumberOfEnemyToSpawn is released in random-sized
 * groups at random delays between spawnDelayMinTime and spawnDelayMaxTime, each enemy placed at a
 * random point of the spawn box and given a random endPoint in the end box. The boxes are read
 * once in Start from the bound objects' position and localScale, so moving those objects later has
 * no effect.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour {
	public GameObject spawnBound;
	public GameObject endBound;
	public GameObject[] enemies;
	public float spawnDelayMinTime = 1.0f;
	public float spawnDelayMaxTime = 3.0f;
	private float timeToNextSpawn = 1.0f;
	private boundCoordinate spawnBoundCoordinate;
	private boundCoordinate endBoundCoordinate;
	
	private int numberOfEnemyToSpawn;
	private bool isSpawning;

	struct boundCoordinate
	{
		public Vector3 min;
		public Vector3 max;
	}

	// Use this for initialization
	void Start () {
		// Each bound object is treated as a box centred on its position with size equal to its
		// localScale, e.g. position x 4 and scale x 2 give x from 3 to 5.
		spawnBoundCoordinate.min.x = spawnBound.transform.position.x - spawnBound.transform.localScale.x * 0.5f;
		spawnBoundCoordinate.min.y = spawnBound.transform.position.y - spawnBound.transform.localScale.y * 0.5f;
		spawnBoundCoordinate.min.z = spawnBound.transform.position.z - spawnBound.transform.localScale.z * 0.5f;
		spawnBoundCoordinate.max.x = spawnBound.transform.position.x + spawnBound.transform.localScale.x * 0.5f;
		spawnBoundCoordinate.max.y = spawnBound.transform.position.y + spawnBound.transform.localScale.y * 0.5f;
		spawnBoundCoordinate.max.z = spawnBound.transform.position.z + spawnBound.transform.localScale.z * 0.5f;

		endBoundCoordinate.min.x = endBound.transform.position.x - endBound.transform.localScale.x * 0.5f;
		endBoundCoordinate.min.y = endBound.transform.position.y - endBound.transform.localScale.y * 0.5f;
		endBoundCoordinate.min.z = endBound.transform.position.z - endBound.transform.localScale.z * 0.5f;
		endBoundCoordinate.max.x = endBound.transform.position.x + endBound.transform.localScale.x * 0.5f;
		endBoundCoordinate.max.y = endBound.transform.position.y + endBound.transform.localScale.y * 0.5f;
		endBoundCoordinate.max.z = endBound.transform.position.z + endBound.transform.localScale.z * 0.5f;
	}

	public void SetNumberOfEnemyToSpawn(int number)
	{
		// Replaces any count still left from a previous batch rather than adding to it.
		numberOfEnemyToSpawn = number;
		isSpawning = true;
		timeToNextSpawn = Random.Range (spawnDelayMinTime, spawnDelayMaxTime);
	}

	void SpawnEnemy(GameObject enemy)
	{
		GameObject enemyObject = GameObject.Instantiate (enemy, 
		                                                 new Vector3 (Random.Range(spawnBoundCoordinate.min.x, spawnBoundCoordinate.max.x), 0.0f, Random.Range(spawnBoundCoordinate.min.z, spawnBoundCoordinate.max.z)),
		                                                 Quaternion.identity) as GameObject;
		// The prefab must carry an Enemy component, and the increment here is matched by the
		// decrement in Enemy.OnDestroy.
		enemyObject.GetComponent<Enemy> ().endPoint = new Vector3 (Random.Range (endBoundCoordinate.min.x, endBoundCoordinate.max.x), 0.0f, Random.Range(endBoundCoordinate.min.z, endBoundCoordinate.max.z));
		EnemyManager.NUM_ENEMIES++;
	}

	// Update is called once per frame
	void Update () {
		if (isSpawning) {
			timeToNextSpawn -= Time.deltaTime;
		}
		if (timeToNextSpawn <= 0 && isSpawning) {
			// The int overload excludes its maximum, so a remaining count of 5 releases 1 to 4
			// enemies in this group and never the whole batch at once.
			int number = Random.Range(1, numberOfEnemyToSpawn);
			for(int i = 0; i < number; i++)
			{
				SpawnEnemy(enemies[Random.Range(0, enemies.Length)]);
			}
			numberOfEnemyToSpawn-=number;

			if(numberOfEnemyToSpawn <= 0)
			{
				isSpawning = false;
			}

			timeToNextSpawn = Random.Range (spawnDelayMinTime, spawnDelayMaxTime);
		}
	}
}
