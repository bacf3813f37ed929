/*
 * Contract for a recovery mini-game: SetPanel prepares it for a specimen, CheckActivity reads
 * input, and ResetPanel clears it.
 */
using UnityEngine;

public abstract class Panel_Recovery_Activity : MonoBehaviour 
{
	public abstract void SetPanel(Specimen specimen);
	public abstract void ResetPanel();
	public abstract void CheckActivity();

	public abstract bool complete
	{
		get;
	}

	public abstract UIPanel panel
	{
		get;
	}
}
