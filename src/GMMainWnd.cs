/*
 * Declares an empty window behaviour with no fields or logic.
 */
using UnityEngine;

public class GMMainWnd : MonoBehaviour {
}
