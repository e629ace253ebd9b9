/*
 * Stores an object's original rect, local scale and initialised flag.
 */
using UnityEngine;

public class ScaleMemory : MonoBehaviour
{
    public Rect OriginalRect;

    public Vector3 OriginalLocaleScale;

    public bool Initted = false;
}
