/*
 * Runs a rubbing mini-game that gradually reveals a plant sprite by raising its fill.
 * CheckActivity turns presses and releases into StartRubbing and EndRubbing. While rubbing, it
 * calls MetTarget when the pointer has moved more than _moveAmount from _startPos, and each call
 * tweens the fill up by 0.02 and moves the particle system along with it. Once the fill reaches 1,
 * Complete waits two seconds and shows the recovered popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Panel_Recovery_Flora : Panel_Recovery_Activity
{
	#region inspector variables
	[SerializeField]
	UIPanel _panel;

	[SerializeField]
	UI2DSprite _sprite;

	float _moveAmount = 150.0f;

	[SerializeField]
	ParticleSystem _rubbingSystem;

	[SerializeField]
	List<Sprite> _floraSprites;
	#endregion

	#region properties
	Vector2 _startPos;
	bool _rubbing;
	bool _complete;
	int _id;

	Tweener _fillTween;
	Tweener _particleTween;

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
		_rubbing = false;
		_complete = false;
		_sprite.sprite2D = _floraSprites.Find(x => x.name == "miniGame_plant_" + specimen.spriteName);
		_sprite.MakePixelPerfect();
		_sprite.fillAmount = 0.0f;

		// Throwaway tweens give MetTarget a tween to query on its first call.
		_fillTween = transform.DOScale(1.0f, 1.0f);
		_particleTween = transform.DOScale(1.0f, 1.0f);
	}

	public override void ResetPanel()
	{
		_sprite.fillAmount = 0.0f;
		_rubbing = false;
		_complete = false;
	}

	public override void CheckActivity()
	{
		if (GameManager.instance.characterActions.Action.WasPressed)
		{
			StartRubbing(Input.mousePosition);
		}
		
		if(GameManager.instance.characterActions.Action.WasReleased)
		{
			EndRubbing();
		}
		
		if (_rubbing)
		{
			if (Vector2.Distance(Input.mousePosition, _startPos) > _moveAmount)
			{
				MetTarget(Input.mousePosition);
			}
		}

		// The complete flag is set at the start of the coroutine, so it is started only once.
		if(_sprite.fillAmount >= 1.0f && !complete)
		{
			StartCoroutine(Complete());
		}
	}

	IEnumerator Complete()
	{
		_complete = true;
		EndRubbing();
		yield return new WaitForSeconds(2.0f);
		UIManager.instance.digSiteUI.activityPanel.DisplayRecovered();
	}

	void StartRubbing(Vector2 pos)
	{
		_rubbing = true;
		_startPos = pos;
	}

	void MetTarget(Vector2 pos)
	{
		_startPos = pos;
		_moveAmount *= -1.0f;

		if(_fillTween.IsPlaying())
		{
			_fillTween.Kill();
		}

		if(_particleTween.IsPlaying())
		{
			_particleTween.Kill();
		}

		// A running tween is killed first, so each new one starts from the current fill; going
		// from 0 to 1 takes 50 steps of 0.02.
		_fillTween = DOTween.To(()=> _sprite.fillAmount, x => { _sprite.fillAmount = x; }, _sprite.fillAmount + 0.02f, 0.1f);
		// The particle height is 420 − fill × 820 − 15 at the new fill: a target of 0.02 gives
		// 388.6, and a target of 1 gives −415.
		_particleTween = _rubbingSystem.transform.DOLocalMove(new Vector3(0.0f, 420.0f - (_sprite.fillAmount + 0.02f) * 820.0f - 15.0f, 0.0f), 0.05f);
		_fillTween.Play();
		_particleTween.Play();
		_rubbingSystem.Play();
	}

	void EndRubbing()
	{
		_rubbingSystem.Stop();
		_rubbing = false;
		_id = -1;
		_startPos = Vector2.zero;
	}
}
