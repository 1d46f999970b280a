using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of one prefab: while on, spawns every maxfrequency seconds on a random open road at this
/// object's z, and moves its objects toward the player at the game's speed.
/// </summary>
public class PullingManager : MonoBehaviour
{
    [Tooltip("Seconds between two spawns")]
    public float maxfrequency;
    public bool stopMakeObj;

    [SerializeField] private GameObject prefab;
    List<GameObject> pool = new List<GameObject>();
    float timer;

    void Update()
    {
        GameManager gm = GameManager.instance;
        if(!stopMakeObj)
        {
            timer += Time.deltaTime;
            if(timer >= maxfrequency)
            {
                timer -= maxfrequency;
                Spawn();
            }
        }

        if(gm.stoped)
            return;

        float playerZ = PlayerController.instance.transform.position.z;
        foreach (GameObject obj in pool)
        {
            if(!obj.activeSelf)
                continue;
            Vector3 position = obj.transform.position;
            obj.transform.position = new Vector3(position.x, position.y, position.z - gm.currentSpeed * Time.deltaTime);
            // Once behind the player it goes back to the pool.
            if(obj.transform.position.z < playerZ)
                obj.SetActive(false);
        }
    }

    void Spawn()
    {
        GameObject obj = pool.Find(o => !o.activeSelf);
        if(obj == null)
        {
            obj = Instantiate(prefab, transform.position, Quaternion.identity);
            obj.transform.parent = transform;
            pool.Add(obj);
        }
        int road = Random.Range(0, GameManager.instance.openRoads);
        obj.transform.position = new Vector3(-road * PlayerController.instance.movement, transform.position.y, transform.position.z);
        obj.SetActive(true);
    }
}
