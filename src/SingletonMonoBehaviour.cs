/*
 * Instance returns the component whose Awake ran last, or else adds one to a new GameObject named
 * after T.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance => instance ??= new GameObject(typeof(T).Name).AddComponent<T>();

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
