// Stand-in for NGUI's UIRoot: the top of the UI. On waking it scales itself so that manualHeight
// of its units (UI pixels) fill the height of what the UI camera under it shows (two
// orthographicSize in world units).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 1080;

    private void Awake()
    {
        Camera cam = GetComponentInChildren<Camera>(true);
        float s = cam != null ? 2f * cam.orthographicSize / manualHeight : 1f;
        transform.localScale = new Vector3(s, s, s);
    }
}
