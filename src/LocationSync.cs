/*
 * Follows target at a fixed world-space offset, recorded in Start; each Update places this object
 * at target's position plus that offset.
 */
using UnityEngine;

public class LocationSync : MonoBehaviour {

    public GameObject target;

    private Transform mCachedSelfTransform;
    private Transform mCachedTargetTransform;
    private Vector3 mOffset;

    void Start() {
        mCachedSelfTransform = this.gameObject.transform;
        mCachedTargetTransform = target.transform;
        mOffset = mCachedSelfTransform.position - mCachedTargetTransform.position;
    }
    void Update() {
        mCachedSelfTransform.position = mCachedTargetTransform.position + mOffset;
    }

}
