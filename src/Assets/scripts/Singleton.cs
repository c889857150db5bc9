/*
 * The first instance to wake becomes the static Instance and survives scene loads. Any later copy
 * destroys its own object right away.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
{
    public static T Instance { get; private set; }

    void Awake()
    {

        if (Instance != null)
        {
            // Removes the whole duplicate object, not just this component.
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = GetComponent<T>();
            DontDestroyOnLoad(gameObject);
        }
    }
}
