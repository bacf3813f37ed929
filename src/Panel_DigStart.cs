using UnityEngine;

public class Panel_DigStart : MonoBehaviour {

    [SerializeField] private Panel_DigStart_TeamMember[] _teamMembers = null;
    [SerializeField] private UILabel _digSiteTitle = null; 
    [SerializeField] private UILabel _digSiteInfo = null;

    public void SetPanel () {
        
        _digSiteTitle.text = "Dig Site: " + WorldManager.instance.selectedDigSite.name;

        // _teamMembers needs at least as many slots as there are characters. Extra slots keep
        // whatever they showed before.
        for ( int i = 0; i < GameManager.instance.charactersInScene.Count; i++ ) {
            _teamMembers[i].SetMember( GameManager.instance.charactersInScene[i].info );
        }

        //Combine the name of our current dig area with its respectable trivia - region is determined by the digSite we are visiting atm.
        _digSiteInfo.text = _digSiteInfo.text.Replace( "[INSERT]", GameManager.instance.GetInfoOfPeriod( WorldManager.instance.selectedDigSite.period ).name );
    }

    public void StartDig () {
        //Notify our UIManager we are done looking at the map
        if ( UIManager.instance.digSiteUI.panelState == UI_DigSite.PanelStates.Start ) {
            UIManager.instance.digSiteUI.EnablePanel( UI_DigSite.PanelStates.Game );

            //Notify GameManager we are starting our expedition 
            GameManager.instance.StartExpedition();
        }
    }
}
