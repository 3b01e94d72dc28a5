/*
 * An empty component that defines no fields or behaviour.
 */
using UnityEngine;

public class GUICatButton : MonoBehaviour
{
}
