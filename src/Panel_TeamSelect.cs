/*
 * Builds and runs the team-pick screen. SetPanel puts the player's card straight into the slot for
 * its specimen type, then makes one draggable card per candidate and files it under the grid for
 * its occupation, with only the paleontologist grid shown at first. As cards are dropped on slots
 * or dragged off them, they call AddMember, RemoveMember, RemoveFromPanel and AddToPanel, and each
 * change relabels the button. Occupation tabs call SelectOccupationTab, which swaps the visible
 * grid, the description text and the tab draw order. SetPanel must run before any of these, since
 * it creates _members and sets the active content.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Panel_TeamSelect : MonoBehaviour
{
	[SerializeField]
	private UILabel _occupationDescriptionLabel = null;

	[SerializeField]
	private Panel_TeamSelect_Option _optionPrefab = null;

	[SerializeField]
	private Panel_TeamSelect_Button _button = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Content paleontologistContent = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Content paleoecologistContent = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Content paleobotanistContent = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Content geochemistContent = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Content geologistContent = null;

	[SerializeField]
	private Panel_TeamSelect_Occupation_Select[] _occupationTabs = null;

	[SerializeField]
	private Panel_TeamSelect_SelectedArea _floraSelect = null;

	[SerializeField]
	private Panel_TeamSelect_SelectedArea _faunaSelect = null;

	[SerializeField]
	private Panel_TeamSelect_SelectedArea _mineralSelect = null;

	[SerializeField]
	private UIPanel _panel = null;

	[SerializeField]
	private Sprite _floraSprite = null;

	[SerializeField]
	private Sprite _faunaSprite = null;

	[SerializeField]
	private Sprite _mineralSprite = null;

	/// <summary>
	/// Shared counter that each card's SetOption reads and bumps once per widget, so cards made
	/// later draw over earlier ones; dragged cards add their own offset to its current value.
	/// </summary>
	[HideInInspector]
	public int currentSortingLayer = 3;

	/// <summary>
	/// Holds only picked candidates and never the player, so its count runs from 0 up to
	/// GameManager.maxMembers.
	/// </summary>
	private List<Character_Info> _members = null;

	/// <summary>
	/// Keeps a second SubmitMembers from saving the team again.
	/// </summary>
	private bool _submitted = false;

	private bool _set = false;

	/// <summary>
	/// The content currently shown; SelectOccupationTab hides it before switching.
	/// </summary>
	private Panel_TeamSelect_Occupation_Content _activeOccupationContent = null;


	#region Getters

	public UIPanel panel
	{get{return _panel;}}

	public Sprite floraSprite
	{get{return _floraSprite;}}

	public Sprite faunaSprite
	{get{return _faunaSprite;}}

	public Sprite mineralSprite
	{get{return _mineralSprite;}}

	/// <summary>
	/// Reads _members, so it is valid only after SetPanel has created the list.
	/// </summary>
	public int membersAdded
	{get{return _members.Count;}}

	public bool set
	{get{return _set;}}

	#endregion


	public void SetPanel()
	{
		_submitted = false;

		_members = new List<Character_Info>();

		Character_Info player = SaveManager.instance.LoadTeamMember("player");

		// The player's card gets no parent grid, so Select skips RemoveFromPanel for it, and
		// Select with isPlayer true keeps the player out of _members.
		Panel_TeamSelect_Option optionUI = Instantiate(_optionPrefab);
		optionUI.SetOption(player, null);

		// If the type matches none of the three cases, the player's card is made but not placed in
		// any slot.
		switch(player.occupation.recoverableType)
		{
			case Specimen.Types.Animal:

				optionUI.Select(_faunaSelect, true);

			break;

			case Specimen.Types.Plant:

				optionUI.Select(_floraSelect, true);

			break;

			case Specimen.Types.Rock:

				optionUI.Select(_mineralSelect, true);

			break;
		}
		
		List<Character_Info> teamMemberSelection = GameManager.instance.GetTeamSelectMemebers();

		for(int i =0; i < teamMemberSelection.Count; i++)
		{
			Panel_TeamSelect_Option  option = Instantiate(_optionPrefab);
			Panel_TeamSelect_Occupation_Content occupationContent = null;

			// Each candidate's occupation must be one of these five, since occupationContent is
			// used without a check on the lines below.
			switch(teamMemberSelection[i].occupation.occupationType)
			{
				case Occupation.Occupations.Paleontologist:

					occupationContent = paleontologistContent;

				break;

				case Occupation.Occupations.Paleoecologist:

					occupationContent = paleoecologistContent;

				break;

				case Occupation.Occupations.Paleobotanist:

					occupationContent = paleobotanistContent;

				break;

				case Occupation.Occupations.Geochemist:

					occupationContent = geochemistContent;

				break;

				case Occupation.Occupations.Geologist:

					occupationContent = geologistContent;

				break;
			}

			option.SetOption(teamMemberSelection[i], occupationContent);
			option.transform.parent = occupationContent.grid.transform;
			// Setting transform.parent keeps the world scale, so local scale is reset to one to
			// match the grid.
			option.transform.localScale = Vector3.one;
		}

		// Every grid is laid out with Reposition, then all contents but the paleontologist one are
		// hidden, matching _activeOccupationContent set below.
		paleontologistContent.gameObject.SetActive(true);

		paleontologistContent.grid.enabled = true;
		paleontologistContent.grid.Reposition();

		paleoecologistContent.grid.enabled = true;
		paleoecologistContent.grid.Reposition();
		paleoecologistContent.gameObject.SetActive(false);

		paleobotanistContent.grid.enabled = true;
		paleobotanistContent.grid.Reposition();
		paleobotanistContent.gameObject.SetActive(false);

		geochemistContent.grid.enabled = true;
		geochemistContent.grid.Reposition();
		geochemistContent.gameObject.SetActive(false);

		geologistContent.grid.enabled = true;
		geologistContent.grid.Reposition();
		geologistContent.gameObject.SetActive(false);

		_activeOccupationContent = paleontologistContent;

		// With 0 picks the label counts the player alone as one member and the button stays off.
		_button.SetLabel(0);

		_set = true;
	}

	/// <summary>
	/// Called by a card's Select for candidates only; the button's text and enabled state follow
	/// the new count.
	/// </summary>
	public void AddMember(Character_Info member)
	{
		_members.Add(member);

		_button.SetLabel(_members.Count);
	}

	public void RemoveMember(Character_Info member)
	{
		// Remove does nothing when the member is absent, which happens when a card still in its
		// grid is dragged, since OnDragDropStart calls this on every drag.
		_members.Remove(member);
		_members.TrimExcess();

		_button.SetLabel(_members.Count);
	}

	public void RemoveFromPanel(Transform toRemove, Panel_TeamSelect_Occupation_Content parentPanel)
	{
		parentPanel.grid.enabled = true;
		parentPanel.grid.RemoveChild(toRemove);
	}

	/// <summary>
	/// Puts a card back in its occupation grid after a failed drop: reparents it, registers it with
	/// the grid and repositions it so the cards line up again.
	/// </summary>
	public void AddToPanel(Transform toAdd, Panel_TeamSelect_Occupation_Content parentPanel)
	{
		parentPanel.grid.enabled = true;

		toAdd.transform.parent = parentPanel.grid.transform;

		parentPanel.grid.AddChild(toAdd, true);
		parentPanel.grid.Reposition();
	}

	public void SelectOccupationTab(Occupation.Occupations occupation)
	{
		_activeOccupationContent.gameObject.SetActive(false);

		// tabPos is the tab's index in _occupationTabs as SetTabDepth treats it: paleontologist 0,
		// paleobotanist 1, geologist 2, paleoecologist 3, geochemist 4.
		int tabPos = 0;

		switch(occupation)
		{
			case Occupation.Occupations.Paleontologist:

				_activeOccupationContent = paleontologistContent;
				tabPos = 0;

			break;

			case Occupation.Occupations.Paleoecologist:

				_activeOccupationContent = paleoecologistContent;
				tabPos = 3;

			break;

			case Occupation.Occupations.Paleobotanist:

				_activeOccupationContent = paleobotanistContent;
				tabPos = 1;

			break;

			case Occupation.Occupations.Geochemist:

				_activeOccupationContent = geochemistContent;
				tabPos = 4;

			break;

			case Occupation.Occupations.Geologist:

				_activeOccupationContent = geologistContent;
				tabPos = 2;

			break;
		}

		_activeOccupationContent.gameObject.SetActive(true);

		// GameManager.instance.occupations must hold an entry for this occupation, since the
		// result of Find is read without a check.
		_occupationDescriptionLabel.text = GameManager.instance.occupations.Find(x => x.occupationType == occupation).description;

		SetTabDepth(tabPos);
	}

	/// <summary>
	/// Orders the overlapping tabs so the chosen one draws on top and the rest fall away from it.
	/// It indexes five tabs directly, so _occupationTabs is expected to hold five, and tabPos
	/// values other than 0 to 4 change nothing.
	/// </summary>
	public void SetTabDepth(int tabPos)
	{
		int startingDepth = 14;

		switch(tabPos)
		{
			case 0:

				for(int i = 0; i < _occupationTabs.Length; i++)
				{
					// Each label sits one above its sprite; for tabPos 0 this gives tab 0
					// label/sprite 14/13, down to tab 4 at 6/5.
					_occupationTabs[i].label.depth = startingDepth--;
					_occupationTabs[i].sprite.depth = startingDepth--;
				}

			break;

			case 1:

				_occupationTabs[0].sprite.depth = 10;
				_occupationTabs[0].label.depth = 11;

				// With tab 0 pinned at 10/11, tabs 1 to 4 get label/sprite 14/13, 12/11, 10/9 and
				// 8/7.
				for(int i = 1; i < _occupationTabs.Length; i++)
				{
					_occupationTabs[i].label.depth = startingDepth--;
					_occupationTabs[i].sprite.depth = startingDepth--;
				}

			break;

			case 2:

				// The middle tab is highest at 12/13, and its neighbours step down evenly on both
				// sides to 8/9 at the ends.
				_occupationTabs[0].sprite.depth = 8;
				_occupationTabs[0].label.depth = 9;

				_occupationTabs[1].sprite.depth = 10;
				_occupationTabs[1].label.depth = 11;

				_occupationTabs[2].sprite.depth = 12;
				_occupationTabs[2].label.depth = 13;

				_occupationTabs[3].sprite.depth = 10;
				_occupationTabs[3].label.depth = 11;

				_occupationTabs[4].sprite.depth = 8;
				_occupationTabs[4].label.depth = 9;

			break;

			case 3:

				_occupationTabs[4].sprite.depth = 10;
				_occupationTabs[4].label.depth = 11;

				// Walks from index 3 down to 0, so tab 3 gets 14/13 and tab 0 ends at 8/7,
				// mirroring tabPos 1.
				for(int i = _occupationTabs.Length - 2; i > -1; i--)
				{
					_occupationTabs[i].label.depth = startingDepth--;
					_occupationTabs[i].sprite.depth = startingDepth--;
				}

			break;

			case 4:

				// Mirror of tabPos 0: tab 4 gets 14/13 and tab 0 ends at 6/5.
				for(int i = _occupationTabs.Length - 1; i > -1; i--)
				{
					_occupationTabs[i].label.depth = startingDepth--;
					_occupationTabs[i].sprite.depth = startingDepth--;
				}

			break;
		}
	}

	public void SubmitMembers()
	{
		if(!_submitted)
		{
			if(_members.Count == GameManager.maxMembers)
			{
				// Set only for a full team, so a press with an incomplete team blocks no later
				// submit.
				_submitted = true;

				// ToArray passes a copy, so later edits to _members leave the saved team
				// unchanged.
				GameManager.instance.SetTeamMembers(_members.ToArray());

				// The saved team goes on to the tutorial choice, which starts the dig.
				UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.TutorialSelect);
			}
		}
	}
}
