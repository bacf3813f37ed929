/*
 * Fills a fixed set of color option slots from a color array, then refreshes the color indicator.
 */
using UnityEngine;

public class Panel_PlayerCreation_ColorPicker : MonoBehaviour
{
    [SerializeField]
    ColorIndicator _colorIndicator;

    [SerializeField]
    Panel_PlayerCreation_ColorPicker_ColorOption[] _colorOptions;

    public void SetColorPicker(Color[] _colors)
    {
        for(int i = 0; i < _colorOptions.Length; i++)
        {
            // Slots past the end of the array are hidden, and extra colors are ignored; for
            // example, 6 slots and 4 colors show slots 0–3 and hide 4–5.
            if(i < _colors.Length)
            {
                _colorOptions[i].gameObject.SetActive(true);
                _colorOptions[i].SetColor(_colors[i]);
            }
            else
            {
                _colorOptions[i].gameObject.SetActive(false);
            }
        }
        _colorIndicator.SetColorIndicator();
    }
}
