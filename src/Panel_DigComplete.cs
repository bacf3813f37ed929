using UnityEngine;

public class Panel_DigComplete : MonoBehaviour {

    public void SetPanel () {}

    /// <summary>
    /// Closes the Complete panel first, then tells GameManager the expedition is over.
    /// </summary>
    public void EndDig () {

        UIManager.instance.digSiteUI.DisablePanel( UI_DigSite.PanelStates.Complete );

        //Notify GameManager we are resetting our expedition 
        GameManager.instance.CompleteExpedition();
    }
}
