using UnityEngine;

// Base of the game's one-of-a-kind behaviours: Instance finds the live one or makes it.
// It registers itself in Awake, so a subclass declares no Awake of its own.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static bool isShuttingDown = false;

    public static T Instance
    {
        get
        {
            if (!HasPrivateInstance())
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public static bool HasPrivateInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<T>();
        }
        return instance != null;
    }

    void Awake()
    {
        instance = this as T;
    }
}
