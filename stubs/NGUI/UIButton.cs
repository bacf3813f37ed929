// Stand-in for NGUI's UIButton: a clickable UI object. isEnabled is its collider being on (so the
// pointer can reach it); a click (the OnClick message) runs onClick while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public bool isEnabled
    {
        get
        {
            Collider2D col = GetComponent<Collider2D>();
            return enabled && col != null && col.enabled;
        }
        set
        {
            Collider2D col = GetComponent<Collider2D>();
            if (col != null)
            {
                col.enabled = value;
            }
        }
    }

    public void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}
