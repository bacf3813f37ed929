/*
 * Holds the grid that one occupation's candidate cards are laid out in.
 */
using UnityEngine;

public class Panel_TeamSelect_Occupation_Content : MonoBehaviour
{
	[SerializeField]
	private UIGrid _grid = null;


	public UIGrid grid
	{get{return _grid;}}
}
