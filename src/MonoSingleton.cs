using UnityEngine;

/// <summary>
/// A component with one live instance in the scene; Instance finds it when it is unset or was
/// destroyed.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
            }

            return s_instance;
        }
    }
}
