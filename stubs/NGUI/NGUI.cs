// Stand-in for the NGUI widget library: only the widgets and helpers the scripts call. A button's
// onClick list runs when its collider is tapped (the engine sends OnMouseDown to what a camera
// ray hits first).
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
}

public class UITexture : MonoBehaviour
{
    public Color color { get; set; } = Color.white;
    public Texture mainTexture { get; set; }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnMouseDown() => EventDelegate.Execute(onClick);
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}

public static class NGUITools
{
    public static void DestroyChildren(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) Object.Destroy(t.GetChild(i).gameObject);
    }
}
