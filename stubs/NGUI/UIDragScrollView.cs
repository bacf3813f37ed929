// Stand-in for NGUI's UIDragScrollView: passes the pointer's press and drag messages (OnPress,
// OnDrag) on an object to the scroll view it belongs to, so dragging it drags the view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    private UIScrollView View()
    {
        for (Transform t = transform; scrollView == null && t != null; t = t.parent)
        {
            scrollView = t.GetComponent<UIScrollView>();
        }
        return scrollView;
    }

    private void OnPress(bool pressed)
    {
        if (View() != null)
        {
            scrollView.Press(pressed);
        }
    }

    private void OnDrag(Vector2 delta)
    {
        if (View() != null)
        {
            scrollView.Drag(delta);
        }
    }
}
