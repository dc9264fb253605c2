// Small replacement for NGUI's UIAtlas, written from the callers in src/.
using UnityEngine;

/// <summary>
/// A sprite sheet, found on an atlas prefab. The callers only pass it on to sprites.
/// </summary>

public class UIAtlas : MonoBehaviour
{
}
