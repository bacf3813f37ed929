// Stand-in for NGUI's UIScrollView: a panel whose content (its child objects) the pointer drags
// along its movement axis. The first drag of a press raises onDragStarted; releasing after a drag
// lets a UICenterOnChild on the content centre the nearest child.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragStarted;

    private bool _dragged;

    /// <summary>The pointer pressed (true) or released (false) on the view.</summary>
    public void Press(bool pressed)
    {
        if (!pressed && _dragged)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                UICenterOnChild center = transform.GetChild(i).GetComponent<UICenterOnChild>();
                if (center != null)
                {
                    center.Recenter();
                }
            }
        }
        _dragged = false;
    }

    /// <summary>Moves the content by the pointer's movement, in UI pixels.</summary>
    public void Drag(Vector2 delta)
    {
        if (!_dragged)
        {
            _dragged = true;
            if (onDragStarted != null)
            {
                onDragStarted();
            }
        }
        Vector3 move = new Vector3(movement == Movement.Vertical ? 0f : delta.x, movement == Movement.Horizontal ? 0f : delta.y, 0f);
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localPosition += move;
        }
    }
}
