/*
 * Runs a rock-cracking mini-game. Each press on the mineral collider adds 0.1 to the crack
 * sprite's fill and shakes the whole rock. When the fill reaches 1, Complete hides the rock and
 * slides the two halves 200 units apart. YieldForComplete marks the game complete four seconds
 * later and shows the recovered popup. SetPanel picks both half sprites by name, and ResetPanel
 * restores the rock, the halves' positions and the crack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Panel_Recovery_Mineral : Panel_Recovery_Activity
{
	#region inspector variables
	[SerializeField]
	UIPanel _panel;

	[SerializeField]
	UI2DSprite _wholeSprite;

	[SerializeField]
	UI2DSprite _crackSprite;

	[SerializeField]
	UI2DSprite _resultSprite;

	[SerializeField]
	UI2DSprite _rightSprite;

	[SerializeField]
	BoxCollider2D _mineralCollider;

	Tweener _shakeTween;
	bool _complete;

	[SerializeField]
	List<Sprite> _mineralSprites;
	#endregion

	#region properties
	public override UIPanel panel
	{
		get
		{
			return _panel;
		}
	}

	public override bool complete
	{
		get
		{
			return _complete;
		}
	}
	#endregion

	public override void SetPanel(Specimen specimen)
	{
		_wholeSprite.enabled = true;
		_resultSprite.enabled = true;
		// The left-half sprite is assigned while enabled and then hidden until Complete shows it.
		_resultSprite.sprite2D = _mineralSprites.Find(x => x.name == "miniGame_rock_left_" + specimen.spriteName);
		_resultSprite.enabled = false;
		_rightSprite.sprite2D = _mineralSprites.Find(x => x.name == "miniGame_rock_right_" + specimen.spriteName);
		_rightSprite.enabled = false;
		_crackSprite.fillAmount = 0.0f;
		// A short initial shake gives CheckHit a tween to query on the first hit.
		_shakeTween = _wholeSprite.transform.DOShakePosition(0.1f, 1.0f);
	}

	public override void ResetPanel()
	{
		_complete = false;
		_wholeSprite.gameObject.SetActive(true);
		_wholeSprite.enabled = true;
		_resultSprite.enabled = false;
		_rightSprite.enabled = false;
		_crackSprite.enabled = true;
		_resultSprite.transform.localPosition = new Vector2(0.0f, 0.0f);
		_rightSprite.transform.localPosition = new Vector2(0.0f, 0.0f);
		_crackSprite.fillAmount = 0.0f;
	}

	public override void CheckActivity()
	{
		if (GameManager.instance.characterActions.Action.WasPressed)
		{
			CheckHit(Input.mousePosition);
		}

		// Complete hides the rock, so the activeSelf check keeps it from running again during the
		// four seconds before _complete becomes true.
		if(!complete && _wholeSprite.gameObject.activeSelf)
		{
			if(_crackSprite.fillAmount >= 1.0f)
			{
				Complete();
			}
		}
	}

	void CheckHit(Vector2 pos)
	{
		if(Physics2D.Raycast(UIManager.instance.uiCamera.cachedCamera.ScreenToWorldPoint(pos), Vector2.zero, Mathf.Infinity).collider == _mineralCollider)
		{
			// The previous shake is finished first, so the rock is back at rest before the next
			// shake starts.
			if(_shakeTween.IsPlaying())
			{
				_shakeTween.Complete();
			}

			// About ten hits on the collider fill the crack.
			_crackSprite.fillAmount += 0.1f;
			//do effects
			_shakeTween = _wholeSprite.transform.DOShakePosition(0.33f, 50.0f, 40);
			_shakeTween.Play();
		}
	}

	void Complete()
	{
		//play complete animation
		_wholeSprite.gameObject.SetActive(false);
		_resultSprite.enabled = true;
		_rightSprite.enabled = true;
		_crackSprite.enabled = false;

		StartCoroutine(YieldForComplete());

		// The moves are relative to the halves' current spots, which ResetPanel returns to zero.
		Tween tweenLeft = _resultSprite.transform.DOLocalMoveX(-200.0f, 1.0f).SetRelative();
		Tween tweenRight = _rightSprite.transform.DOLocalMoveX(200.0f, 1.0f).SetRelative();
		tweenLeft.Play();
		tweenRight.Play();
	}

	IEnumerator YieldForComplete()
	{
		yield return new WaitForSeconds(4.0f);
		_complete = true;
		UIManager.instance.digSiteUI.activityPanel.DisplayRecovered();
	}
}
