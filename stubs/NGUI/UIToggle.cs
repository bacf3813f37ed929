// Stand-in for NGUI's UIToggle: an on/off switch. Switching it fires onChange (UIToggle.current is
// the toggle meanwhile); switching one on turns the others of its group (group != 0) off. Before
// it has started, Set only changes startsActive, which Start then applies.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    private static List<UIToggle> _toggles = new List<UIToggle>();

    /// <summary>The toggle whose onChange is running.</summary>
    public static UIToggle current;

    public int group = 0;
    public bool startsActive = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private bool _isActive;
    private bool _started;

    public bool value
    {
        get { return _started ? _isActive : startsActive; }
        set { Set(value); }
    }

    private void Awake()
    {
        _toggles.Add(this);
    }

    private void OnDestroy()
    {
        _toggles.Remove(this);
    }

    /// <summary>Applies startsActive, firing onChange with it; only the first call does anything.</summary>
    public void Start()
    {
        if (_started)
        {
            return;
        }
        _started = true;
        _isActive = !startsActive;
        Set(startsActive);
    }

    public void Set(bool state)
    {
        if (!_started)
        {
            startsActive = state;
            return;
        }
        if (state == _isActive)
        {
            return;
        }
        if (state && group != 0)
        {
            foreach (UIToggle other in _toggles.ToArray())
            {
                if (other != this && other != null && other.group == group && other.enabled && other.gameObject.activeInHierarchy)
                {
                    other.Set(false);
                }
            }
        }
        _isActive = state;
        UIToggle previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }
}
