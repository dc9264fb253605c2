/*
 * Shows one EventResult as two labels holding its a and b values; Create instantiates the
 * "EventUnit" prefab from Resources and Set fills it.
 */
using UnityEngine;

public class EventUnit : MonoBehaviour {

    public UILabel label_name1;
    public UILabel label_name2;

    private EventResult mEventResult;

    public static EventUnit Create() {

        GameObject go = Instantiate(Resources.Load("EventUnit")) as GameObject;
        return go.GetComponent<EventUnit>();
    }

    public void Set(EventResult eventResult) {
        mEventResult = eventResult;
        label_name1.text = mEventResult.a;
        label_name2.text = mEventResult.b;
    }
    
}
