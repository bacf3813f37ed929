/*
 * Drop slot for one specimen type. OccupySlot marks it held, and no method here clears the flag,
 * so a slot takes one card.
 */
using UnityEngine;

public class Panel_TeamSelect_SelectedArea : MonoBehaviour
{
	[SerializeField]
	private Specimen.Types _type = Specimen.Types.Animal;


	private bool _occupied = false;


	#region Getters

	public Specimen.Types type
	{get{return _type;}}

	public bool occupied
	{get{return _occupied;}}

	#endregion


	public void OccupySlot()
	{
		_occupied = true;
	}
}
