/*
 * Instance creates a new GameObject named with an underscore plus T's type name, adds a T to it,
 * and returns that component. Both are held through weak references. Once the GameObject is
 * destroyed or collected, the next access creates a fresh one.
 */
using UnityEngine;

public class SingletonGameObject<T> : MonoBehaviour where T : MonoBehaviour
{
    private static System.WeakReference _container;
    private static System.WeakReference _instance;

    public static T Instance
    {
        get
        {
            if (_container != null)
            {
                GameObject gameObject = _container.Target as GameObject;
                if (gameObject != null)
                {
                    return _instance.Target as T;
                }
            }

            GameObject go = new GameObject();
            go.name = "_" + typeof(T).Name;

            T instance = go.AddComponent(typeof(T)) as T;
            _container = new System.WeakReference(go);
            _instance = new System.WeakReference(instance);

            return instance;
        }
    }
}
