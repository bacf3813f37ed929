/*
 * Draws one timeline entry as a vertical bar that runs from the start of a specimen's first period
 * to the end of its last, with an icon at each end. SetSpecimen sizes and places every part from
 * fixed period Y positions. The scale tween created there is the one that ScaleUp and ScaleDown
 * replace. Clicking an entry sends its specimen to the timeline panel's notebook popup.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_FossilTimeline_Specimen : MonoBehaviour {

    public BoxCollider2D col{
        get { return _col; }
    }
    public Specimen specimen{
        get { return _specimen; }
    }

    [SerializeField] UI2DSprite _bottomIcon;
    [SerializeField] UI2DSprite _topIcon;
    [SerializeField] UI2DSprite _timelineSprite;
    [SerializeField] UIWidget _parentWidget;
    [SerializeField] BoxCollider2D _col;
    private Specimen _specimen;
    private Tweener _scaleTween;
    /// <summary>
    /// Y positions of period boundaries, 170 units apart except the step of 180 from EarlyTriassic to MiddleTriassic.
    /// </summary>
    private int earlyLatePermianYPos = -375;
    private int latePermianYPos = -205;
    private int earlyTriassicYPos = -35;
    private int midTriassicYPos = 145;
    private int completeYPos = 315;
    public void SetSpecimen(Specimen specimen)
    {
		// A zero-length tween at scale 1 gives _scaleTween a value before ScaleUp or ScaleDown
		// kill it.
		_scaleTween = _parentWidget.transform.DOScale(1f, 0f);
		_specimen = specimen;
        _bottomIcon.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(specimen.spriteName, specimen.type);
        _topIcon.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(specimen.spriteName, specimen.type);
        
        int startYPos = GetYPos(specimen.startPeriod);

        _parentWidget.transform.localPosition = new Vector3(0, startYPos, 0);

        // The bar ends where the period after endPeriod begins. Example: LatePermian to
        // EarlyTriassic starts at -205 and ends at MiddleTriassic's 145, so the bar is 350 high,
        // the top icon sits at 380 and the widget is 60 by 410.
        int endYPos = GetYPos((Periods)((int)specimen.endPeriod + 1));

        _topIcon.transform.localPosition = new Vector3(0, 30 + (endYPos - startYPos), 0);

        _timelineSprite.SetDimensions(15, endYPos - startYPos);
        _parentWidget.SetDimensions(60, 60 + (endYPos - startYPos));
        
    }

    private int GetYPos(Periods period)
    {
        switch (period)
        {
            case Periods.MiddlePermian:
                return earlyLatePermianYPos;
            case Periods.LatePermian:
                return latePermianYPos;
            case Periods.EarlyTriassic:
                return earlyTriassicYPos;
            case Periods.MiddleTriassic:
                return midTriassicYPos;
            case Periods.Complete:
                return completeYPos;
            default:
                // Any other period maps to 0.
                return 0;
        }
    }

    public void ScaleUp()
    {
		_scaleTween.Kill(false);
		_scaleTween = _parentWidget.transform.DOScale(1.1f, 0.25f);
		_scaleTween.Play();
    }

    public void ScaleDown()
    {
		_scaleTween.Kill(false);
		_scaleTween = _parentWidget.transform.DOScale(1f, 0.25f);
		_scaleTween.Play();
    }

    public void OpenNotebook()
    {
        UIManager.instance.officeUI.fossilTimelinePanel.OpenNotebook(_specimen);
    }
}
