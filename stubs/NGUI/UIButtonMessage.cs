// Small replacement for NGUI's UIButtonMessage, written from the buttons Player/scenes.json wires with it.
using UnityEngine;

/// <summary>
/// Sends the object's clicks on to a method of the target, as a button wired in the scene does.
/// </summary>

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick ()
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
