/*
 * Sends a progress value to the fauna, flora or mineral bar, chosen by specimen type, and that bar
 * animates toward it.
 */
using UnityEngine;

public class Panel_Dig_Progress : MonoBehaviour {

	[SerializeField] private Panel_Dig_Progress_Bar _faunaProgress = null;
	[SerializeField] private Panel_Dig_Progress_Bar _floraProgress = null;
	[SerializeField] private Panel_Dig_Progress_Bar _mineralProgress = null;

	/// <summary>
	/// val is passed on unchanged; the bar treats 1 or more as complete.
	/// </summary>
	public void UpdateProgressBar ( float val, Specimen.Types type ) {

		Panel_Dig_Progress_Bar progressBar = null;

		switch ( type ) {
			case Specimen.Types.Animal:
				progressBar = _faunaProgress;
				break;
			case Specimen.Types.Plant: 
				progressBar = _floraProgress;
				break;
			case Specimen.Types.Rock:
				progressBar = _mineralProgress;
				break;
		}

		progressBar.TweenProgressBarTo ( val );

	}
}
