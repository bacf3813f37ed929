/*
 * Handles the dig prompt's buttons: one sets the active character to the select state and swaps
 * the dig popup for the cancel popup, and cancelling reverses the swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Popup_Dig : MonoBehaviour
{
    public void SetPlayerState()
    {
        GameManager.instance.SetActiveCharacterState(Character.CharacterStates.Select);
        UIManager.instance.digSiteUI.ToggleDigPopup(false);
        UIManager.instance.digSiteUI.ToggleCancelDigPopup(true);
    }
    
    public void CancelDig()
    {
        StartCoroutine(CancelDigEnum());
    }

    IEnumerator CancelDigEnum()
    {
        GameManager.instance.activeCharacter.CancelWork();
        UIManager.instance.digSiteUI.ToggleCancelDigPopup(false);
        // The dig popup returns only two seconds later, right after the character is allowed to
        // walk again.
        yield return new WaitForSeconds(2);
        GameManager.instance.activeCharacter.ReactivateWalkFromCancelledWork();
        UIManager.instance.digSiteUI.ToggleDigPopup(true);
    }
}
