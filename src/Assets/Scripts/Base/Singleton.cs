/*
 * Gives each MonoBehaviour type one shared instance. On first read it is found in the scene or
 * created on a new GameObject named after the type, and then it is cached.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // 씬에 있으면 찾고, 없으면 생성
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
