/*
 * Keeps its game object alive and active across scene loads.
 */
using UnityEngine;

public class DontDestroyGameObject : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(true);
    }

    void Start()
    {

    }

}
