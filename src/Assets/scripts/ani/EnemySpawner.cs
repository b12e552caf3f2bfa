/*
 * Spawns pooled boxes into three lanes on a timer and speeds up play over time. StartEnemys sets
 * the spawn interval and travel time to their starting limits and starts a looping coroutine. On
 * each tick, every lane may take a box from the pool on its own chance. The box is placed at that
 * lane's start point and sent toward its end point. StopEnemys ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{

    public Root root;

    public Transform start;
    public Transform end;

    public Vector2 spawnLimit;
    public Vector2 speedLimit;

   public float ingamespwantime;
   public float ingamespeed;

    GameObject lane1,lane2,lane3;


    public void StartEnemys()
    {
        // The x of each limit is the starting value and the upper clamp bound, and y is the lower
        // bound, so y must not exceed x.
        ingamespeed = speedLimit.x;
        ingamespwantime = spawnLimit.x;
        StartCoroutine("StartEnemyIe");
    }

    IEnumerator StartEnemyIe()
    {


        while (true)
        {
            yield return new WaitForSeconds(ingamespwantime);


            // Spawn chances are 1/3, 1/3 and 1/2 for lanes 1 to 3. Once a lane spawns, "_bb" is
            // picked 1 in 5, 1 in 4 and 1 in 3 times respectively, otherwise "_rb".
            if (Random.Range(0, 3) == 0)
            {
                lane1 = root.pool.getObj(Random.Range(0, 5) == 0 ? "_bb" : "_rb");

                
                lane1.SetActive(true);

                lane1.transform.position = root.lanePoints.points[0].position;
                // Each lane cuts the travel time by its own offset (1.5, 1 or 0.5 s). For example,
                // ingamespeed 4 gives 2.5, 3 and 3.5 s, so lane 1 boxes arrive fastest.
                lane1.GetComponent<EnemyUnit>().MoveObject(root.lanePoints.endpoints[0].position, ingamespeed-1.5f);
            }
            if (Random.Range(0, 3) == 0)
            {
               
                lane2 = root.pool.getObj(Random.Range(0, 4) == 0 ? "_bb" : "_rb");
              
                lane2.SetActive(true);

                lane2.transform.position = root.lanePoints.points[1].position;
                lane2.GetComponent<EnemyUnit>().MoveObject(root.lanePoints.endpoints[1].position,ingamespeed-1);
            }
            if (Random.Range(0, 2) == 0)
            {
               
                lane3 = root.pool.getObj(Random.Range(0, 3) == 0 ? "_bb" : "_rb");
                
                lane3.SetActive(true);

                lane3.transform.position = root.lanePoints.points[2].position;
                lane3.GetComponent<EnemyUnit>().MoveObject(root.lanePoints.endpoints[2].position, ingamespeed-0.5f);
            }
            // Each tick takes 0.005 s off the interval and 0.01 s off the travel time until the
            // lower limits are reached. For example, 200 ticks remove 1 s from the interval.
            ingamespwantime -= 0.005f;
            ingamespwantime = Mathf.Clamp(ingamespwantime, spawnLimit.y, spawnLimit.x);

            ingamespeed -= 0.01f;
            ingamespeed = Mathf.Clamp(ingamespeed, speedLimit.y, speedLimit.x);
        }
    }


    public void StopEnemys()
    {
        StopCoroutine("StartEnemyIe");
    }
}
