using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class InterfaceHelper
{
    /// <summary>
    /// The scene's components that implement T; includeInactive also counts those on inactive objects.
    /// </summary>
    public static List<T> FindObjects<T>(bool includeInactive)
    {
        MonoBehaviour[] behaviours = includeInactive
            ? Resources.FindObjectsOfTypeAll<MonoBehaviour>()
            : Object.FindObjectsOfType<MonoBehaviour>();
        return behaviours.OfType<T>().ToList();
    }
}
