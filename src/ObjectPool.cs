using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps released copies of prefabs inactive under itself and hands them out again. A copy that
/// comes back may be inactive and keep its old state, so callers set what they need.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool current;

    Dictionary<GameObject, Stack<GameObject>> pooledObjects = new Dictionary<GameObject, Stack<GameObject>>();
    Dictionary<GameObject, GameObject> prefabOfObject = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        current = this;
    }

    public GameObject GetObject(GameObject prefab)
    {
        Stack<GameObject> stack;
        if (pooledObjects.TryGetValue(prefab, out stack) && stack.Count > 0)
            return stack.Pop();

        GameObject obj = Instantiate(prefab);
        prefabOfObject[obj] = prefab;
        return obj;
    }

    /// <summary>
    /// Deactivates the object and moves it under the pool; copies made by GetObject are reused.
    /// </summary>
    public void PoolObject(GameObject obj)
    {
        obj.SetActive(false);
        obj.transform.SetParent(transform, false);

        GameObject prefab;
        if (!prefabOfObject.TryGetValue(obj, out prefab))
            return;

        Stack<GameObject> stack;
        if (!pooledObjects.TryGetValue(prefab, out stack))
        {
            stack = new Stack<GameObject>();
            pooledObjects[prefab] = stack;
        }
        if (!stack.Contains(obj))
            stack.Push(obj);
    }
}
