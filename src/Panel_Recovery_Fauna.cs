/*
 * Runs a bandage-wrapping mini-game in which the player drags from a press point to stretch a
 * pooled bandage strip across a fossil. SetPanel picks the fossil sprite, clip texture and polygon
 * collider by sprite name and subscribes UpdateSize, which keeps the clip region and the
 * collider's scale in step with the sprite's size. CheckActivity sends press, hold and release to
 * StartBandage, SetBandage and EndBandage, which share _bandage and _startPos. After each release
 * a grid of raycasts looks for fossil that no bandage covers; when none is found, Complete shows
 * the recovered popup. ResetPanel recycles the bandages and unsubscribes.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_Recovery_Fauna : Panel_Recovery_Activity
{
	// inspector variables
	#region inspector variables
	[SerializeField]
	UIPanel _panel;

	[SerializeField]
	UI2DSprite _bandageRollSprite;

	[SerializeField]
	UI2DSprite _fossilSprite;

	[SerializeField]
	UI2DSprite _bandagePrefab;
	UIWidget widget;

	[SerializeField]
	UIPanel _fossilClipPanel;

	[SerializeField]
	List<Panel_Recovery_Fauna_Collider> _fossilTypeColliders;

	[SerializeField]
	List<Sprite> _fossilTypeSprites;

	[SerializeField]
	List<Texture2D> _fossilTypeTextures;
	#endregion

	#region internal variables
	/// <summary>
	/// Collider for the current fossil type; SetPanel activates it and ResetPanel deactivates it.
	/// </summary>
	PolygonCollider2D _fossilCollider;
	UI2DSprite _bandage;
	Vector2 _startPos;
	/// <summary>
	/// Rises by one for each bandage, so every new bandage draws above the ones already placed.
	/// </summary>
	int _currentBandageDepth;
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

	#region panel properties
	bool _complete;
	bool _active;
	int _touchID = -1000;
	/// <summary>
	/// Side length of the sampling grid in EndBandage: 10 gives 10 × 10 = 100 test points.
	/// </summary>
	int _accuracy = 10;
	#endregion

	#region bandage
	List<UI2DSprite> _bandages = new List<UI2DSprite>();
	#endregion

	public override void SetPanel(Specimen specimen)
	{
		// The pool is filled with 50 bandages only when it currently holds none.
		if(_bandagePrefab.CountPooled() == 0)
		{
			_bandagePrefab.CreatePool(50);
		}

		// ResetPanel removes this handler, so each SetPanel must be paired with a ResetPanel or
		// UpdateSize is attached more than once.
		_fossilSprite.onChange += UpdateSize;
		_fossilSprite.sprite2D = _fossilTypeSprites.Find(x => x.name == "miniGame_fauna_" + specimen.spriteName);
		_fossilSprite.MakePixelPerfect();
		_fossilClipPanel.clipTexture = _fossilTypeTextures.Find(x => x.name == "miniGame_fauna_" + specimen.spriteName);

		Panel_Recovery_Fauna_Collider fauCol = _fossilTypeColliders.Find(x => x.faunaType == specimen.spriteName);

		// With an empty sprite name, the first entry of each list is used, and the fauCol lookup
		// result is ignored.
		if(specimen.spriteName == "")
		{
			Debug.LogWarning("Specimen has no sprite");
			_fossilCollider = _fossilTypeColliders[0].col;
			_fossilSprite.sprite2D = _fossilTypeSprites[0];
			_fossilClipPanel.clipTexture = _fossilTypeTextures[0];
		}
		else
		{
			_fossilCollider = fauCol.col;
		}

		_fossilCollider.gameObject.SetActive(true);
		_complete = false;
	}
	
	public override void ResetPanel()
	{
		for(int i = 0; i < _bandages.Count; i++)
		{
			_bandages[i].Recycle();
		}

		_bandages.Clear();
		_complete = false;
		_fossilCollider.gameObject.SetActive(false);
		_fossilSprite.onChange -= UpdateSize;
	}

	void UpdateSize()
	{
		_fossilClipPanel.baseClipRegion = new Vector4(0.0f, 0.0f, _fossilSprite.width, _fossilSprite.height);
		// The scale is the displayed width divided by the sprite's pixel width, applied to all
		// three axes and then multiplied by 100. A 200-pixel sprite shown 400 wide gives 2, then
		// 200.
		_fossilCollider.transform.localScale = new Vector3(_fossilSprite.width / _fossilSprite.sprite2D.rect.size.x, _fossilSprite.width / _fossilSprite.sprite2D.rect.size.x, _fossilSprite.width / _fossilSprite.sprite2D.rect.size.x);
		_fossilCollider.transform.localScale *= 100.0f;
	}
	
	public override void CheckActivity()
	{
		if (GameManager.instance.characterActions.Action.WasPressed)
		{
			StartBandage(Input.mousePosition);
		}
		
		if (GameManager.instance.characterActions.Action.IsPressed && _bandage != null)
		{
			SetBandage(Input.mousePosition);
		}
		
		if(GameManager.instance.characterActions.Action.WasReleased && _bandage != null)
		{
			EndBandage();
		}
	}

	void StartBandage(Vector2 inputPos)
	{
		// The start point is kept in world space; SetBandage converts it back to screen space to
		// measure the drag.
		_startPos = UIManager.instance.uiCamera.cachedCamera.ScreenToWorldPoint(inputPos);
		_bandageRollSprite.enabled = true;
		_bandageRollSprite.transform.position = (Vector2)UIManager.instance.uiCamera.cachedCamera.ScreenToWorldPoint(inputPos);
		_bandage = _bandagePrefab.Spawn();
		_bandage.transform.name = "Bandage";
		_bandages.Add(_bandage);
		_bandage.transform.parent = _bandageRollSprite.transform;
		// The bandage is parented to the roll and placed 10 units above it, so rotating the roll
		// swings the bandage with it.
		_bandage.transform.localPosition = new Vector3(0.0f, 10.0f, 0.0f);
		_bandage.transform.localScale = Vector3.one;
		_bandage.transform.localRotation = Quaternion.identity;
		_currentBandageDepth++;
		_bandage.depth = _currentBandageDepth;
	}

	void SetBandage(Vector2 inputPos)
	{
		// The roll turns to face the pointer, using the angle from the press point to the current
		// world position.
		_bandageRollSprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Extensions.AngleBetweenVector2(_startPos, UIManager.instance.uiCamera.cachedCamera.ScreenToWorldPoint(inputPos))));
		// Width is the screen distance dragged times 1.5, clamped to 0 through 1000 and rounded: a
		// 200-pixel drag gives 300.
		_bandage.SetDimensions(Mathf.RoundToInt(Mathf.Clamp(Vector2.Distance(UIManager.instance.uiCamera.cachedCamera.WorldToScreenPoint(_startPos), inputPos) * 1.5f, 0.0f, 1000.0f)), _bandage.height);
	}

	void EndBandage()
	{
		// Moving the bandage next to the fossil sprite leaves it where it was laid, and clearing
		// _bandage lets the next press start a new one.
		_bandage.transform.parent = _fossilSprite.transform.parent;
		_bandage.transform.localScale = Vector2.one;
		_bandage.ParentHasChanged();
		_bandage = null;
		_bandageRollSprite.enabled = false;

		//check if there is any part left over
		Vector3 fossilSpriteBounds = NGUIMath.CalculateAbsoluteWidgetBounds(_fossilSprite.transform).size;
		bool left = false;

		for(int x = 0; x < _accuracy; x++)
		{
			for(int y = 0; y < _accuracy; y++)
			{
				// Samples step from the bottom-left corner of the fossil bounds by one tenth of
				// their size each, so the last row and column stop one step short of the right and
				// top edges. A zero-direction raycast returns every collider under the point.
				RaycastHit2D[] hits = Physics2D.RaycastAll(new Vector2(_fossilSprite.transform.position.x - fossilSpriteBounds.x / 2.0f + (fossilSpriteBounds.x / _accuracy) * x, _fossilSprite.transform.position.y - fossilSpriteBounds.y / 2.0f + (fossilSpriteBounds.y / _accuracy) * y), Vector2.zero, Mathf.Infinity);
				bool hitBandage = false;
				bool hitFauna = false;

				foreach(RaycastHit2D hit in hits)
				{
					// The fossil is recognised by its tag, and a bandage by the "Bandage" name
					// that StartBandage gives it.
					if(hit.transform.tag == "FaunaRecoveryCollider")
					{
						hitFauna = true;
					}

					if(hit.collider.name == "Bandage")
					{
						hitBandage = true;
					}
				}

				// A point counts as uncovered only when it lies on the fossil collider and not on
				// any bandage.
				if(hits.Length != 0 && !hitBandage && hitFauna)
				{
					left = true;
				}
			}
		}
		
		// Checking complete stops the popup from being triggered again by later releases.
		if(!left && !complete)
		{
			Complete();
		}
	}

	void Complete()
	{
		_complete = true;
		UIManager.instance.digSiteUI.activityPanel.DisplayRecovered();
	}
}
