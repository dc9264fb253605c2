// Small replacement for NGUI's SpringPosition, written from the callers in src/.
using UnityEngine;

/// <summary>
/// Moves an object to a local position over a few frames, like SpringPanel but without a panel.
/// </summary>

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		bool arrived;
		transform.localPosition = SpringPanel.SpringStep(transform.localPosition, target, strength, out arrived);

		if (arrived)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// Starts moving go to the local position pos.
	/// </summary>

	static public SpringPosition Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
