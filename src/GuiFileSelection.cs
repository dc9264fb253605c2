/*
 * Declares an empty behaviour whose constructor does nothing.
 */
using UnityEngine;

public class GUIFileSelection : MonoBehaviour
{
    public GUIFileSelection() { }
}
