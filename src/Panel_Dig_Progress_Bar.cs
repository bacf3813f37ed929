/*
 * Animates one progress bar toward a target fill while shaking it, and plays a one-time completion
 * flourish once a target of 1 or more arrives.
 */
using DG.Tweening;
using UnityEngine;

public class Panel_Dig_Progress_Bar : MonoBehaviour {

	[SerializeField] private UI2DSprite _typeSprite = null;
	[SerializeField] private UI2DSprite _fillBar = null;
	[SerializeField] private Transform _transform = null;

	/// <summary>
	/// Set once a target reaches 1; after that every call does nothing, so the flourish plays only
	/// once.
	/// </summary>
	private bool _complete;

	public void TweenProgressBarTo ( float val ) {

		//Create a Sequence.
		if ( !_complete ) {
			Sequence progressBarSequence = DOTween.Sequence();
			// Duration grows with the gap at 0.6 fill per second: 0.3 to 0.9 takes 1 second, and
			// the shake on the next line lasts just as long.
			progressBarSequence.Insert ( 0f, DOTween.To ( () => _fillBar.fillAmount, x => _fillBar.fillAmount = x, val, (val - _fillBar.fillAmount) / 0.6f ) );
			progressBarSequence.Insert ( 0f, _transform.DOShakePosition ( (val - _fillBar.fillAmount) / 0.6f, 3f, 20, 90, false, true ) );

			if ( val >= 1f ) {
				_complete = true;
				progressBarSequence.Append ( _transform.DOPunchScale ( new Vector3 ( 0.6f, 0.6f, 1f ), 2f, 10, 1 ) );
				progressBarSequence.Append ( DOTween.To ( () => _typeSprite.color, x => _typeSprite.color = x, Color.green, 0.5f ) );
			}
	
			// The whole sequence starts half a second after the call.
			progressBarSequence.Play()
				.SetDelay(0.5f);
		}
	}
}
