/*
 * Loads the level define data and the enemy data for level 26. After one second it spawns every
 * enemy of wave 1 from a prefab, each one after its own start delay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Runtime.ExceptionServices;


public class Test : MonoBehaviour
{
    public GameObject enemyPrefap;

    int level = 26;
    int wave = 1;

    void Start()
    {
        GameManager.EnemyDataDict = new Dictionary<int, Dictionary<int, List<EnemyObject>>>();
        GameManager.LoadBossInfo();
        LoadGameData.LoadLevelDefineData();

        int maxWave = LoadGameData.LoadData(level);
        Debug.Log("max wave la : " + maxWave);

        Invoke("CreateEnemy", 1f);
    }

    void CreateEnemy()
    {
        // Sorting by delayTimeStart sets the order the coroutines start in; each one still waits
        // its own delay before spawning.
        GameManager.EnemyDataDict[level][wave].Sort((x, y) => x.delayTimeStart.CompareTo(y.delayTimeStart));
        int enemyCount = GameManager.EnemyDataDict[level][wave].Count;

        for (int i = 0; i < enemyCount; i++)
        {
            EnemyObject enemyObj = GameManager.EnemyDataDict[level][wave][i];
            StartCoroutine(SpawEnemy(enemyObj, enemyObj.delayTimeStart, 1));
        }
    }

    IEnumerator SpawEnemy(EnemyObject eObj, float time, float timeMoveLoop)
    {
        yield return new WaitForSeconds(time);
        // Each enemy is created at (10, 10) with no rotation. Its EnemyObject has isFire cleared
        // and is assigned to the new enemy before Fly is called.
        GameObject enemyObj = Instantiate(enemyPrefap, new Vector3(10f, 10f, 0), Quaternion.Euler(0, 0, 0));
        Enemy enemy = enemyObj.GetComponent<Enemy>();
        eObj.isFire = false;
        enemy.eObj = eObj;
        enemy.Fly();
    }

}
