/*
 * Records the positions of two marker transforms in the grid's local space when it starts, and
 * logs both values.
 */
using UnityEngine;

public class DragPanelEffectEx : MonoBehaviour {
	
	public Transform oneT;
	
	public Transform twoT;
	
	private Vector3 oneVector3;
	
	private Vector3 twoVector3;
	
	public UIDraggablePanel drag;
	
	public UIGrid grid;
	
	// Use this for initialization
	void Start () {
		oneVector3 = grid.transform.InverseTransformPoint(oneT.position);
		twoVector3 = grid.transform.InverseTransformPoint(twoT.position);
		Debug.Log("oneVector3 : "+oneVector3 +"  twoVector3 : "+twoVector3);
	}
	
	public void XChange(float s)
	{
		
	}
}
