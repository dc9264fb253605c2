/*
 * Keeps a shadow on the ground under its parent. Each frame it casts a ray down from the parent
 * plus Offset, up to 5 units, and moves to the hit point plus Offset; on a miss it stays where it
 * was.
 */
using UnityEngine;

public class GroundShadow : MonoBehaviour {

    private Transform mUnitTransform;
    private Transform mTransform;

    public Vector3 Offset = new Vector3(0, 0.2f, 0);

    void Start() {
        mTransform = this.gameObject.transform;
        mUnitTransform = mTransform.parent;
    }
    void Update()
    {
        Ray ray = new Ray(mUnitTransform.position + Offset, Vector3.down);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 5))
        {
            mTransform.position = hit.point + Offset;
        }
    }
}
