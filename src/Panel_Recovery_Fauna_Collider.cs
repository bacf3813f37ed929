/*
 * Pairs a polygon collider with the fauna sprite name that Panel_Recovery_Fauna matches against a
 * specimen.
 */
using UnityEngine;

public class Panel_Recovery_Fauna_Collider : MonoBehaviour 
{
	[SerializeField]
	string _faunaType;

	public string faunaType
	{
		get
		{
			return _faunaType;
		}
	}

	[SerializeField]
	PolygonCollider2D _col;

	public PolygonCollider2D col
	{
		get
		{
			return _col;
		}
	}
}
