/*
 * Places the five sock prefabs at distinct random spawn spots, parenting each under its spot; at
 * least five spots are needed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SockSpawner : MonoBehaviour
{

    public List<GameObject> spawnSpots;
    public GameObject[] socks = new GameObject[5];
    void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            int randomInt = Random.Range(0, spawnSpots.Count);
            Instantiate(socks[i],spawnSpots[randomInt].transform);
            spawnSpots.RemoveAt(randomInt);
        }
    }
}
