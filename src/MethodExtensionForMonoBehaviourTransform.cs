/*
 * Extension that returns a component of type T on the same GameObject, adding one first when none
 * is found.
 */
using UnityEngine;

public static class MethodExtensionForMonoBehaviourTransform
{
    public static T GetOrAddComponent<T>(this Component child) where T : Component
    {
        T t = child.GetComponent<T>();
        if (t == null)
        {
            t = child.gameObject.AddComponent<T>();
        }
        return t;
    }
}
