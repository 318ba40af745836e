using UnityEngine;

// Base of the game's one-of-a-kind behaviours. Instance finds the live one or makes it.
// The instance registers itself in Awake; a subclass must not declare its own Awake (it would hide this one).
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
