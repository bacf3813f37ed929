/*
 * Stacks the image layers of one period's landscape and fades them in one at a time. SetLandscape
 * restores the starting look: layer 0 is opaque, the rest are hidden and transparent, and for
 * periods before the progressed one the last layer is shown fully. RevealNextLayer then walks
 * forward from layer 1.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_Landscapes_Landscape : UIDragScrollView
{
    [SerializeField]
    private Periods _period;
    [SerializeField]
    private UITexture[] _landscapeLayers;
    [SerializeField]
    private Collider2D _landscapeCol;
    [SerializeField]
    private Transform[] _infoPoints;

    /// <summary>
    /// Starts at 1 because layer 0 is always shown by SetLandscape, which hides the rest again.
    /// </summary>
    private int _currentLayer = 1;

    

    public Collider2D landscapeCol { get => _landscapeCol; }
    public Transform[] infoPoints { get => _infoPoints; }

    public void SetLandscape()
    {
        _landscapeLayers[0].gameObject.SetActive(true);
        _landscapeLayers[0].color = Color.white;
        for (int i = 1; i < _landscapeLayers.Length; i++)
        {
            _landscapeLayers[i].color = new Color(1, 1, 1, 0);
            _landscapeLayers[i].gameObject.SetActive(false);
        }
        _currentLayer = 1;
        // Periods are compared by enum order, so any period earlier than the progressed one also
        // gets its final layer shown.
        if (_period < GameManager.instance.progressedPeriod)
        {
            _landscapeLayers[_landscapeLayers.Length - 1].gameObject.SetActive(true);
            _landscapeLayers[_landscapeLayers.Length - 1].color = Color.white;
        }

    }
    public Tweener RevealNextLayer()
    {
        // With three layers, successive calls reveal layers 1 and 2 and then return null, so
        // callers must handle a null tween.
        if (_currentLayer < _landscapeLayers.Length)
        {
            var nextLayer = _landscapeLayers[_currentLayer];
            nextLayer.gameObject.SetActive(true);

            // Tweens the whole color rather than only alpha, taking the layer to opaque white over
            // 1.5 s.
            var fadeIn = DOTween.To(() =>
            {
                return nextLayer.color;
            }, x =>
            {
                nextLayer.color = x;

            }, new Color(1, 1, 1, 1), 1.5f);

            _currentLayer++;
            return fadeIn;
        }
        return null;
    }

}
