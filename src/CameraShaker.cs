using UnityEngine;

/// <summary>
/// 镜头震动
/// </summary>
public class CameraShaker : MonoBehaviour
{

    private static CameraShaker instance;
    public static CameraShaker Instance {
        get {
            if (instance == null) {
                // Used when no Awake has set instance yet; the object must sit at this path in the
                // scene.
                instance = GameObject.Find("UI Root (2D)/CamParent").GetComponent<CameraShaker>();
            }
            return instance;
        }
    }
	public void Awake(){
		// The most recently woken shaker replaces any earlier one.
		instance = this;
	}

    void Start()
    {
		
    }

    /// <summary>
    /// 镜头震动
    /// </summary>
    public void Shaker(float value)
    {
        // Shakes on x and y only for 0.3 s; value 0.5 gives up to 0.5 units on each.
        iTween.ShakePosition(gameObject, new Vector3(1f, 1f, 0f) * value, 0.3f);
    }
}
