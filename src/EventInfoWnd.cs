/*
 * Lists event results: Open adds one EventUnit per result to the grid, Close destroys them after
 * 0.5 s, and Back returns to EntryInfoWnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventInfoWnd : Window<EventInfoWnd> {

    public UIGrid grid;
    
    /// <summary>
    /// Existing rows are not removed here; Close is the method that empties the grid.
    /// </summary>
    public void Open(List<EventResult> results) {

        foreach (EventResult eventresult in results) {
            EventUnit item = EventUnit.Create();
            item.Set(eventresult);
            item.transform.parent = grid.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
        }
        grid.repositionNow = true;

        UIHelper.TweenPlay(gameObject);
    }

    void Close() {

        foreach (Transform obj in grid.transform) {
            UnityEngine.Object.Destroy(obj.gameObject, 0.5f);
        }

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickBack() {
        Close();
        Window<EntryInfoWnd>.instance.Open();
    }

}
