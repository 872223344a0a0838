using UnityEngine;

// Holds the one object of a type; when none is set, finds it in the scene.
public class SingletonObject<T> where T : class
{
    private T m_instance = null;

    public T Instance
    {
        get
        {
            if ((m_instance as Object) == null)
            {
                m_instance = Object.FindObjectOfType(typeof(T)) as T;
            }
            return m_instance;
        }
        set
        {
            m_instance = value;
        }
    }
}
