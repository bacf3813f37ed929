using UnityEngine;

public class ColorHuePicker : MonoBehaviour
{
    //reacts to a set color value change and sets the color drag point to reflect new color
    //passes through the selected hue value on an x location drag

    void SetColor(HSBColor color)
    {
        // The hue maps to the drag point's x; y and z stay at 0.
        SendMessage("SetDragPoint", new Vector3(color.h, 0, 0));
    }

    void OnDragColor(Vector3 point)
    {
        // This is broadcast from the parent so sibling components, such as ColorIndicator, receive
        // the new hue.
        transform.parent.BroadcastMessage("SetHue", point.x);
    }
}
