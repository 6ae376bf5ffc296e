/*
 * Generic base that gives a MonoBehaviour type one static Instance, found in the scene on first
 * access and reset to null whenever an instance is destroyed.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public bool UseDontDestroyOnLoad = false;
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    protected virtual void Start()
    {
        if (UseDontDestroyOnLoad)
            DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        instance = null;
    }
}
