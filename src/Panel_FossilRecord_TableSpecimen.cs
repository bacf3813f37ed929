/*
 * Shows one specimen's name, completion percentage and sprite on a table tile, and animates the
 * completion rising to a new value. SetSpecimen must run first, because BangUpValue, EndBangup and
 * Enable all read the stored specimen. BangUpValue tweens the fill and the label over three
 * seconds while the tile shakes and the shared particles play. EndBangup then waits two seconds,
 * hides the notecard and hands the specimen to the game manager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Panel_FossilRecord_TableSpecimen : MonoBehaviour
{
	#region Editor Variables
	[SerializeField]
	UILabel _nameLabel;

	[SerializeField]
	UILabel _amountLabel;

	[SerializeField]
	Transform _notecard;

	[SerializeField]
	UI2DSprite _specimenSprite;

	[SerializeField]
	UI2DSprite _bgSprite;

	Specimen _specimen;

	[SerializeField]
	BoxCollider2D _col;
	#endregion

	#region Properties
	public Specimen specimen
	{
		get
		{
			return _specimen;
		}
	}

	public BoxCollider2D col
	{
		get
		{
			return _col;
		}
	}
	#endregion


	public void SetSpecimen(Specimen specimen)
	{
		_specimen = specimen;
		_nameLabel.text = specimen.name;
		_amountLabel.text = "Completion: " + specimen.completeness + "%";
		_specimenSprite.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(specimen.spriteName, specimen.type);
		_bgSprite.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName(specimen.spriteName, specimen.type);

		// Completeness is a percentage, so it is scaled to the 0 to 1 fill range: 40 becomes a
		// fill of 0.4.
		_specimenSprite.fillAmount = specimen.completeness / 100f;
	}

	public void BangUpValue(int endVal)
	{
		// The collider is switched off so the tile cannot be clicked while the bang-up runs;
		// nothing here switches it back on.
		_col.enabled = false;
		_notecard.gameObject.SetActive(true);

		// An unchanged value skips the animation but still goes through EndBangup, so the specimen
		// is handed over either way.
		if(endVal != _specimen.completeness)
		{
			Sequence seq = DOTween.Sequence();
			UIManager.instance.digSiteUI.fossilTimelinePanel.bangupParticles.transform.localPosition = transform.localPosition;
			seq.Insert(0.0f, DOTween.To(() => _specimenSprite.fillAmount, x => { _specimenSprite.fillAmount = x; }, (endVal) / 100f, 3.0f));
			seq.Insert(0.0f, transform.DOShakePosition(3.0f, 3.0f, 20, 90.0f, false, false));

			if(endVal == 100)
			{
				// The scale shake starts at 2.9 seconds, just before the three-second fill ends,
				// and is added only when the value reaches 100.
				seq.Insert(2.9f, transform.DOShakeScale(1.0f, 1.0f));
			}

			seq.OnStart(() => UIManager.instance.digSiteUI.fossilTimelinePanel.bangupParticles.Play());
			seq.OnComplete(() => 
			{
				UIManager.instance.digSiteUI.fossilTimelinePanel.bangupParticles.Stop();
				StartCoroutine(EndBangup());
			
			});
			// The label is rebuilt from the fill on every update and truncated to an integer, so a
			// fill of 0.457 shows "Completion: 45%".
			seq.OnUpdate(() => _amountLabel.text = "Completion: " +  ((int)(_specimenSprite.fillAmount * 100)).ToString() + "%");
			seq.Play();
		}
		else
		{
			StartCoroutine(EndBangup());
		}
	}

	IEnumerator EndBangup()
	{
		yield return new WaitForSeconds(2.0f);
		_notecard.gameObject.SetActive(false);
		GameManager.instance.AddCollectedSpecimenAndCompleteActivity(_specimen);
	}

	public void Enable()
	{
		if(_specimen.completeness > 0)
		{
			_notecard.gameObject.SetActive(true);
		}
	}

	public void Disable()
	{
		_notecard.gameObject.SetActive(false);
	}
}
