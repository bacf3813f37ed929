/*
 * Shows whether the team is full: SetLabel enables the button and shows READY only when the picked
 * count equals GameManager.maxMembers.
 */
using UnityEngine;

public class Panel_TeamSelect_Button : MonoBehaviour
{
	[SerializeField]
	private UILabel _readyLabel = null;

	[SerializeField]
	private UILabel _memberAmountLabel = null;

	[SerializeField]
	private UIButton _button = null;

	[SerializeField]
	private BoxCollider2D _col = null;


	public void SetLabel(int amount)
	{
		if(amount == GameManager.maxMembers)
		{
			_readyLabel.text = "READY";
			_button.isEnabled = true;

			// The shown count adds one for the player, who is never in the picked count; two picks
			// show "(3 out of 3 members)".
			_memberAmountLabel.text = "(" + (amount+1).ToString() + " out of " + 3.ToString() + " members)";
		}
		else
		{
			_readyLabel.text = "NOT READY";
			_button.isEnabled = false;

			_memberAmountLabel.text = "(" + (amount+1).ToString() + " out of " + 3.ToString() + " members)";
		}
	}
}
