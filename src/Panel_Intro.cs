using UnityEngine;
using DG.Tweening;

public class Panel_Intro : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite _nsfSprite;
    [SerializeField]
    private UI2DSprite _fenveRexSprite;

    [SerializeField]
    private UIPanel _panel;
    public UIPanel panel
    {
        get
        {
            return _panel;
        }
    }

    /// <summary>
    /// The whole sequence starts after 2 s. _fenveRexSprite shows from 0–2.5 s, then _nsfSprite from
    /// 4–6.5 s. The title panel opens at about 8.5 s.
    /// </summary>
    public void PlayIntro()
    {
        Sequence introSequence = DOTween.Sequence();
        introSequence.Insert(0, DOTween.To(() => _fenveRexSprite.alpha, x => _fenveRexSprite.alpha = x, 1, 0.5f));
        introSequence.Insert(2, DOTween.To(() => _fenveRexSprite.alpha, x => _fenveRexSprite.alpha = x, 0, 0.5f));
        introSequence.Insert(4, DOTween.To(() => _nsfSprite.alpha, x => _nsfSprite.alpha = x, 1, 0.5f));
        introSequence.Insert(6, DOTween.To(() => _nsfSprite.alpha, x => _nsfSprite.alpha = x, 0, 0.5f));
        introSequence.SetDelay(2).OnComplete(() =>
        {
            UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Title);
        }).Play();
    }
}
