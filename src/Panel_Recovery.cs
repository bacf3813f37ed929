/*
 * Hosts the three recovery mini-games and the popup that appears once one of them is finished.
 * SetActivity picks the fauna, flora or mineral panel from the specimen type and shows it. The
 * chosen panel stays in _activity until ResetActivity clears it. SetRecovered stores the placed
 * specimen, which DisplayRecovered shows in the popup and DisableRecovered passes to the fossil
 * timeline, so SetRecovered has to be called before both.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_Recovery : MonoBehaviour 
{
	[SerializeField]
	Popup_Recovery _popupRecovery;

	[SerializeField]
	Panel_Recovery_Fauna _faunaRecoveryPanel;

	[SerializeField]
	Panel_Recovery_Flora _floraRecoveryPanel;

	[SerializeField]
	Panel_Recovery_Mineral _mineralRecoveryPanel;

	Panel_Recovery_Activity _activity;

	public Panel_Recovery_Fauna faunaRecoveryPanel
	{
		get
		{
			return _faunaRecoveryPanel;
		}
	}

	public Panel_Recovery_Flora floraRecoveryPanel
	{
		get
		{
			return _floraRecoveryPanel;
		}
	}

	public Panel_Recovery_Mineral mineralRecoveryPanel
	{
		get
		{
			return _mineralRecoveryPanel;
		}
	}

	public Panel_Recovery_Activity activity
	{
		get
		{
			return _activity;
		}
	}

	[SerializeField]
	UIPanel _panel;

	public UIPanel panel
	{
		get
		{
			return _panel;
		}
	}

	[SerializeField]
	Transform _closeButton;

	Placeable_Specimen _recoveringSpecimen;

	public void SetRecovered(Placeable_Specimen artifact)
	{
		_recoveringSpecimen = artifact;
	}

	public void DisplayRecovered()
	{
		// This reads _activity, so it needs SetActivity to have run and ResetActivity not yet; the
		// game panel is only hidden here, not reset.
		_activity.panel.gameObject.SetActive(false);
		_popupRecovery.gameObject.SetActive(true);
		_popupRecovery.SetRecoveryPopup(_recoveringSpecimen);

		Sequence seq = DOTween.Sequence();
		// The popup grows from its current scale to full size while spinning three whole turns
		// (1080 degrees, relative to its current angle), both in 0.75 seconds. DisableRecovered
		// sets the scale back to zero for the next showing.
		seq.Insert(0.0f, _popupRecovery.transform.DOScale(Vector3.one, 0.75f).SetEase(Ease.Linear));
		seq.Insert(0.0f, _popupRecovery.transform.DORotate(new Vector3(0.0f, 0.0f, 1080.0f), 0.75f).SetEase(Ease.Linear).SetRelative());
		GameManager.instance.SetActiveCharacterState(Character.CharacterStates.Catalog);

		// The close button appears only once the grow-and-spin animation has finished.
		seq.Play().OnComplete(() =>
		{
			_closeButton.gameObject.SetActive(true);
		});
	}

	public void DisableRecovered()
	{
		_closeButton.gameObject.SetActive(false);
		UIManager.instance.digSiteUI.EnablePanel(UI_DigSite.PanelStates.Catalog);
		UIManager.instance.digSiteUI.fossilTimelinePanel.SetCollectedSpecimen(_recoveringSpecimen);
		// Putting the scale back to zero makes the next DisplayRecovered grow the popup from
		// nothing again.
		_popupRecovery.transform.localScale = Vector3.zero;
		_popupRecovery.gameObject.SetActive(false);
	}

	public void SetActivity(Specimen specimen)
	{
		switch(specimen.type)
		{
		case Specimen.Types.Animal:
			_activity = _faunaRecoveryPanel;
			_faunaRecoveryPanel.SetPanel(specimen);
			break;
		case Specimen.Types.Plant:
			_activity = _floraRecoveryPanel;
			_floraRecoveryPanel.SetPanel(specimen);
			break;
		case Specimen.Types.Rock:
			_activity = _mineralRecoveryPanel;
			_mineralRecoveryPanel.SetPanel(specimen);
			break;
		}

		_activity.panel.gameObject.SetActive(true);
		_activity.panel.alpha = 1.0f;
	}

	public void ResetActivity()
	{
		// The panel is faded out, reset and hidden before the reference is dropped; SetActivity
		// must run again before DisplayRecovered or another ResetActivity.
		_activity.panel.alpha = 0.0f;
		_activity.ResetPanel();
		_activity.panel.gameObject.SetActive(false);
		_activity = null;
	}
}
