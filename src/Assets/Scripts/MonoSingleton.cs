/*
 * Lazily provides one instance of a MonoBehaviour type T. Instance() returns the cached component
 * if there is one. Otherwise it looks for one in the loaded scenes, and failing that it creates a
 * GameObject named after T and adds T to it.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    protected static T instance;

    protected MonoSingleton() { }

    public static T Instance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<T>();
            // When several are found, the first found is kept and nothing new is created.
            if (FindObjectsOfType<T>().Length > 1)
            {
                return instance;
            }

            if (instance == null)
            {
                string instanceName = typeof(T).Name;
                GameObject instanceGo = new GameObject(instanceName);
                instance = instanceGo.AddComponent<T>();
            }
        }

        return instance;
    }

    protected virtual void OnDestory()
    {
        instance = null;
    }


}
