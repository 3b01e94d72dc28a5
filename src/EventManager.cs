/*
 * Holds a static reference to the instance that ran Awake last.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{

    public static EventManager Instance;

    void Awake()
    {
        Instance = this;

    }
}
