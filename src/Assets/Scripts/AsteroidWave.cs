/*
 * Holds serializable settings and timer state for one enemy wave, with no behaviour of its own.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AsteroidWave {
    public EnemyTypes enemyType;
    public int quantityOfEnemy;
    public int waveQuantity;
    public int spawnWhenBelow;
    public int addToWaveQuantity;
    public int lastWaveNumber;
    public float waveTimer;
    public float currentTimer;
    public float timeBetweenSpawn;
}
