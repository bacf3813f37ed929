/*
 * One occupation tab: it exposes its sprite and label to SetTabDepth and, when toggled on, asks
 * the team panel to show its occupation.
 */
using UnityEngine;

public class Panel_TeamSelect_Occupation_Select : MonoBehaviour
{
	[SerializeField]
	private UI2DSprite _sprite = null;

	[SerializeField]
	private UILabel _label = null;

	[SerializeField]
	private Occupation.Occupations _occupation = Occupation.Occupations.Paleontologist;


	public UI2DSprite sprite
	{get{return _sprite;}}

	public UILabel label
	{get{return _label;}}


	public void SelectTab(bool toggle)
	{
		// A false toggle is ignored, so only the tab being switched on acts.
		if(toggle)
		{
			UIManager.instance.startUI.teamSelectPanel.SelectOccupationTab(_occupation);
		}
	}
}
