// Stand-in for NGUI's UIRoot: the top of the UI. It scales itself so that manualHeight of its
// units (UI pixels) span the UI camera's view, whose orthographicSize is 1 (two world units high).
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 1080;

    private void Awake()
    {
        float s = 2f / manualHeight;
        transform.localScale = new Vector3(s, s, s);
    }
}
