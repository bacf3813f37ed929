// Stand-in for NGUI's UIDragDropItem: a UI object that can be picked up and dropped on another.
// Starting a drag remembers where the item sits and switches its collider off (so the point test
// finds what lies below); the base release puts it back there. StartDragging/StopDragging drive it
// directly; the pointer messages OnDrag/OnPress drive it through the UI camera, and with
// restriction Horizontal a drag only starts when the pointer moves more sideways than up or down.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction
    {
        None,
        Horizontal,
    }

    public Restriction restriction = Restriction.None;

    private Transform _startParent;
    private Vector3 _startLocalPosition;
    private bool _dragging;

    public void StartDragging()
    {
        if (_dragging)
        {
            return;
        }
        _dragging = true;
        OnDragDropStart();
    }

    /// <summary>Drops the item on surface (null: on nothing).</summary>
    public void StopDragging(GameObject surface)
    {
        if (!_dragging)
        {
            return;
        }
        _dragging = false;
        OnDragDropRelease(surface);
    }

    protected virtual void OnDragDropStart()
    {
        _startParent = transform.parent;
        _startLocalPosition = transform.localPosition;
        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = false;
        }
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        Collider2D col = GetComponent<Collider2D>();
        if (col != null)
        {
            col.enabled = true;
        }
        transform.parent = _startParent;
        transform.localPosition = _startLocalPosition;
    }

    private void OnDrag(Vector2 delta)
    {
        if (!_dragging)
        {
            if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y))
            {
                return;
            }
            StartDragging();
        }
        Camera cam = UICamera.mainCamera;
        Vector3 now = cam.ScreenToWorldPoint(Input.mousePosition);
        Vector3 before = cam.ScreenToWorldPoint(Input.mousePosition - new Vector3(delta.x, delta.y, 0f));
        transform.position += new Vector3(now.x - before.x, now.y - before.y, 0f);
    }

    private void OnPress(bool pressed)
    {
        if (!pressed)
        {
            StopDragging(UICamera.hoveredObject);
        }
    }
}
