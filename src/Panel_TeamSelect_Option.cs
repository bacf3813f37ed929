/*
 * A draggable candidate card. SetOption fills in the name, occupation, portrait colours and
 * specimen icon, and stacks its widgets above earlier cards through the panel's shared depth
 * counter. Dragging takes the member off the team and raises the card above the rest. Dropping
 * either places the card in a matching free slot through Select, which adds the member and pins
 * the card there, or sends it back to its occupation grid through Reset.
 */
using UnityEngine;

public class Panel_TeamSelect_Option : UIDragDropItem
{
	[SerializeField]
	private UILabel _nameLabel = null;

	[SerializeField]
	private UILabel _occupationLabel = null;

	[SerializeField]
	private UI2DSprite _bgSprite = null;

	[SerializeField]
	private UI2DSprite _pinSprite = null;

	[SerializeField]
	private UI2DSprite _occupationSprite = null;

	[SerializeField]
	private UI2DSprite _portraitBG = null;

	[SerializeField]
	private UI2DSprite _faceSprite = null;

	[SerializeField]
	private UI2DSprite _hairSprite = null;

	[SerializeField]
	private Sprite _bodyTypeHead1 = null;

	[SerializeField]
	private Sprite _bodyTypeHead2 = null;

	[SerializeField]
	private Collider2D _col = null;

	private Character_Info _member = null;

	private Panel_TeamSelect_Occupation_Content _parentPanel = null;

	private bool _selected = false;

	public void SetOption(Character_Info member, Panel_TeamSelect_Occupation_Content parentPanel)
	{
		_selected = false;

		// Each widget's prefab depth grows by the counter, which rises once per widget: with the
		// counter at 3, bg gets +3 through hair +10, and the next card starts at +11.
		_bgSprite.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_pinSprite.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_occupationSprite.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_nameLabel.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_occupationLabel.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_portraitBG.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_faceSprite.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;
		_hairSprite.depth += UIManager.instance.startUI.teamSelectPanel.currentSortingLayer++;

		_member = member;

		_parentPanel = parentPanel;

		_nameLabel.text = member.fullName;
		_occupationLabel.text = member.occupation.name;

		_portraitBG.color = member.shirtColor;

		// hairType indexes GameManager.instance.hairSprites and must be in range.
		_hairSprite.sprite2D = GameManager.instance.hairSprites[member.hairType];
		_hairSprite.color = member.hairColor;

		_faceSprite.color = member.skinColor;
		// A bodyType of 1 picks the first head, and any other value picks the second.
		_faceSprite.sprite2D = (member.bodyType == 1) ? _bodyTypeHead1 : _bodyTypeHead2;

		switch(member.occupation.recoverableType)
		{
			case Specimen.Types.Animal:

				_occupationSprite.sprite2D = UIManager.instance.startUI.teamSelectPanel.faunaSprite;

			break;

			case Specimen.Types.Plant:

				_occupationSprite.sprite2D = UIManager.instance.startUI.teamSelectPanel.floraSprite;

			break;

			case Specimen.Types.Rock:

				_occupationSprite.sprite2D = UIManager.instance.startUI.teamSelectPanel.mineralSprite;

			break;
		}

		transform.name = member.occupation.name;
	}


	protected override void OnDragDropStart()
	{
		_selected = false;

		UIManager.instance.startUI.teamSelectPanel.RemoveMember(_member);

		_pinSprite.enabled = false;

		// While dragged, depths 19 to 23 above the shared counter draw the card over the resting
		// cards, whose depths SetOption raised by that counter.
		int top = UIManager.instance.startUI.teamSelectPanel.currentSortingLayer;
		_bgSprite.depth = top + 19;
		_pinSprite.depth = top + 20;
		_occupationSprite.depth = top + 21;
		_nameLabel.depth = top + 22;
		_occupationLabel.depth = top + 23;
		_portraitBG.depth = top + 20;
		_faceSprite.depth = top + 21;
		_hairSprite.depth = top + 22;

		base.OnDragDropStart();
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		// Fixed depths put a released card back at one common level, no longer offset by the
		// counter.
		_bgSprite.depth = 15;
		_pinSprite.depth = 16;
		_occupationSprite.depth = 17;
		_nameLabel.depth = 18;
		_occupationLabel.depth = 19;
		_portraitBG.depth = 16;
		_faceSprite.depth = 17;
		_hairSprite.depth = 18;

		Debug.Log("released");

		if(surface != null)
		{
			Debug.Log(surface);

			Panel_TeamSelect_SelectedArea select = surface.GetComponent<Panel_TeamSelect_SelectedArea>();

			if(select != null)
			{
				Debug.Log(select);

				// A drop is kept only on a slot of the member's specimen type that no card holds
				// yet; any other surface, or none, returns the card to its grid.
				if(_member.occupation.recoverableType == select.type && !select.occupied && !_selected)
				{
					Select(select, false);
				}
				else
				{
					Reset();
				}
			}
			else
			{
				Reset();
			}
		}
		else
		{
			Reset();
		}
	}

	public void Select(Panel_TeamSelect_SelectedArea select, bool isPlayer)
	{
		// _parentPanel is null for the player's card, which never sat in a grid.
		if(_parentPanel != null)
		{
			UIManager.instance.startUI.teamSelectPanel.RemoveFromPanel(transform, _parentPanel);
		}

		if(!isPlayer)
		{
			UIManager.instance.startUI.teamSelectPanel.AddMember(_member);
		}

		restriction = Restriction.None;

		_pinSprite.enabled = true;

		// With its collider off, the placed card takes no further drags; Reset turns it back on.
		_col.enabled = false;

		// Position is set before reparenting so the card lands on the slot, and local scale is
		// then reset to one under it.
		transform.position = select.transform.position;
		transform.parent = select.transform;
		transform.localScale = Vector3.one;

		select.OccupySlot();

		_selected = true;
	}

	private void Reset()
	{
		// Uses the grid stored by SetOption and restores horizontal-only dragging.
		UIManager.instance.startUI.teamSelectPanel.AddToPanel(transform, _parentPanel);

		restriction = Restriction.Horizontal;

		_col.enabled = true;

		_selected = false;
	}
}
