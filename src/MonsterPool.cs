/*
 * Pre-builds PoolSize inactive copies of every prefab under this object in Start and reuses them
 * instead of instantiating during play. GetObject switches on the first idle copy of a type and
 * records it in activeObjects. Release switches a copy off and drops it from that list, which
 * GetActiveObjects hands to other scripts.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterPool : MonoBehaviour
{
    public GameObject[] objectPrefabs;

    /// <summary>
    /// Rows follow objectPrefabs, and each row holds the PoolSize copies of that prefab.
    /// </summary>
    private GameObject[,] pool;
    public int PoolSize = 20;

    List<GameObject> activeObjects = new List<GameObject>();

    /// <summary>
    /// Null until this component's Start runs.
    /// </summary>
    static MonsterPool instance = null;
    public static MonsterPool Instance
    {
        get
        {
            return instance;
        }
    }

    public float[] createWeight;

    void Start()
    {
        instance = this;
        pool = new GameObject[objectPrefabs.Length, PoolSize];

        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            for (int j = 0; j < PoolSize; j++)
            {
                pool[i, j] = Instantiate(objectPrefabs[i]);
                pool[i, j].transform.SetParent(transform, false);
                pool[i, j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// type must lie in 0..objectPrefabs.Length-1; returns null when all PoolSize copies of that
    /// type are already active.
    /// </summary>
    public GameObject GetObject(int type)
    {
        for (int i = 0; i < PoolSize; i++)
        {
            GameObject obj = pool[type, i];
            if (!obj.activeSelf)
            {
                obj.transform.position = Vector3.zero;
                obj.SetActive(true);
                activeObjects.Add(obj);
                return obj;
            }
        }

        return null;
    }    

    public GameObject GetObjectByRandom()
    {
        // The index chosen with createWeight becomes the row index, so it must stay within
        // objectPrefabs.
        return GetObject(GameUtility.RandomChance.Choose(createWeight));
    }

    public void Release(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.position = Vector3.zero;
        activeObjects.Remove(obj);
    }

    public void ReleaseAllByType(int type)
    {
        for (int i = 0; i < PoolSize; i++)
        {
            Release(pool[type, i]);
        }
    }

    public void ReleaseAll()
    {
        for (int i = 0; i < objectPrefabs.Length; i++)
        {
            for (int j = 0; j < PoolSize; j++)
            {
                Release(pool[i, j]);
            }
        }
    }

    public GameObject[] GetActiveObjects()
    {
        // A copy, so callers can release objects while looping over it.
        return activeObjects.ToArray();
    }
}
