using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : class
{
    private static T s_instance = null;

    // The one in the scene, else one made on a new GameObject; the managers set it in Awake.
    public static T Instance
    {
        get
        {
            if ((s_instance as Object) == null)
            {
                s_instance = Object.FindObjectOfType(typeof(T)) as T;

                if ((s_instance as Object) == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent(typeof(T)) as T;
                }
            }
            return s_instance;
        }
        set
        {
            s_instance = value;
        }
    }
}
