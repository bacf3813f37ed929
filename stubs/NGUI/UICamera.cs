// Stand-in for NGUI's UICamera: marks a camera that sees the UI. The pointer is over the UI when
// a 2D point test through such a camera, at Input.mousePosition, finds a collider on the UI
// layer (5) of a widget that is seen (enabled, not faded out). A press and release of the primary
// button over the same UI object clicks it: the object gets the OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public const int UILayer = 5;

    private static List<UICamera> _cameras = new List<UICamera>();

    private Camera _camera;
    private GameObject _pressed;

    public Camera cachedCamera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GetComponent<Camera>();
            }
            return _camera;
        }
    }

    /// <summary>The camera of the first active UICamera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera ui in _cameras)
            {
                if (ui != null && ui.enabled && ui.gameObject.activeInHierarchy)
                {
                    return ui.cachedCamera;
                }
            }
            return null;
        }
    }

    /// <summary>The UI object under the pointer, null when there is none.</summary>
    public static GameObject hoveredObject
    {
        get { return Raycast(Input.mousePosition); }
    }

    public static bool isOverUI
    {
        get { return hoveredObject != null; }
    }

    private void Awake()
    {
        _cameras.Add(this);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _pressed = hoveredObject;
        }
        else if (_pressed != null && !Input.GetMouseButton(0))
        {
            if (hoveredObject == _pressed)
            {
                _pressed.SendMessage("OnClick");
            }
            _pressed = null;
        }
    }

    private void OnDestroy()
    {
        _cameras.Remove(this);
    }

    /// <summary>
    /// The front-most UI collider at that screen point that is seen: its widget enabled and not
    /// faded out (the widget's, or else the nearest UIRect above it, finalAlpha above 0.001).
    /// </summary>
    private static GameObject Raycast(Vector3 screenPos)
    {
        foreach (UICamera ui in _cameras.ToArray())
        {
            if (ui == null || !ui.enabled || !ui.gameObject.activeInHierarchy || ui.cachedCamera == null)
            {
                continue;
            }
            Vector3 world = ui.cachedCamera.ScreenToWorldPoint(screenPos);
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(new Vector2(world.x, world.y), Vector2.zero, Mathf.Infinity, 1 << UILayer))
            {
                GameObject go = hit.collider.gameObject;
                UIWidget w = go.GetComponent<UIWidget>();
                if (w != null ? w.enabled && w.finalAlpha > 0.001f : Seen(go.transform))
                {
                    return go;
                }
            }
        }
        return null;
    }

    private static bool Seen(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            UIRect r = t.GetComponent<UIRect>();
            if (r != null)
            {
                return r.finalAlpha > 0.001f;
            }
        }
        return true;
    }
}
