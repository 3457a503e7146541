/*
 * Schedules enemy waves: every timerToNextSpawn seconds it hands counts to the two EnemySpawners,
 * first from the fixed table, then as a random split of a total that grows by one per wave.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour {

	public static int NUM_ENEMIES = 0;
	public EnemySpawner[] enemySpawners;
	public float timerToNextSpawn = 10.0f;
	private int[] numberOfEnemiesToSpawn = {2, 4, 5};
	public float currentTimer;
	private int waveIndex = 0;
	private int randomNumberOfEnemiesToSpawn;

	void Start () {
		resetTimer ();
	}

	void resetTimer()
	{
		currentTimer = timerToNextSpawn;
	}

	void Update () {
		currentTimer -= Time.deltaTime;
		if (currentTimer <= 0) {
			if (waveIndex < numberOfEnemiesToSpawn.Length) {
				if (waveIndex == 0) {
					enemySpawners [0].SetNumberOfEnemyToSpawn (numberOfEnemiesToSpawn [waveIndex]);
				} else if (waveIndex == 1) {
					enemySpawners [1].SetNumberOfEnemyToSpawn (numberOfEnemiesToSpawn [waveIndex]);
				} else if (waveIndex == 2) {
					// Integer division gives 2 to each spawner from the table's 5, and 5 becomes
					// the starting total for the random waves.
					enemySpawners [0].SetNumberOfEnemyToSpawn ((numberOfEnemiesToSpawn [waveIndex]) / 2);
					enemySpawners [1].SetNumberOfEnemyToSpawn ((numberOfEnemiesToSpawn [waveIndex]) / 2);
					randomNumberOfEnemiesToSpawn = numberOfEnemiesToSpawn[waveIndex];
				}

				waveIndex++;
			} else {
				// The int overload excludes the maximum, so with a total of 5 spawner zero gets 0
				// to 4 and spawner one the remaining 1 to 5.
				int numberForSpawnerZero = Random.Range(0, randomNumberOfEnemiesToSpawn);
				int numberForSpawnerOne = randomNumberOfEnemiesToSpawn - numberForSpawnerZero;

				enemySpawners [0].SetNumberOfEnemyToSpawn (numberForSpawnerZero);
				enemySpawners [1].SetNumberOfEnemyToSpawn (numberForSpawnerOne);
				randomNumberOfEnemiesToSpawn++;
				waveIndex ++;
			}

			resetTimer();
		}
	}
}
