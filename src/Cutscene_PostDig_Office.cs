/*
 * Chooses a post-dig cutscene record from the period GameManager reports as progressed, loads that
 * record's dialogue and scene members from the cutscene JSON, and spawns the members on one office
 * tile. While the dialogue plays, its message events move characters and open, close, center, sort
 * and animate the office panels for the fossil record, fossil timeline and landscapes.
 * LoadCutscene must complete before PlayCutscene subscribes to the messages. The "End" message
 * unsubscribes, advances the period and reloads the office scene, so the next load reads the new
 * period.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Cutscene_PostDig_Office : AbstractCutscene
{
    private enum CutsceneTasks { None, PlaceableMove, LocationSelect }
    private CutsceneTasks _currentTask;
    private bool _taskComplete;
    /// <summary>
    /// Has no initial value; it is assigned only by the period switch in LoadCutscene and then used
    /// as the JSON key.
    /// </summary>
    private string _cutsceneName;
    private string _sceneType = "Office";
    private DigSite _cutSceneLocation; //the location the cutscene plays out in
    private List<Character_Info> _sceneMembers;
    private DialoguerDialogues _dialogue;

    public string cutsceneName { get { return _cutsceneName; } }
    public override string sceneType { get { return _sceneType; } }
    public DigSite location { get { return _cutSceneLocation; } }
    public List<Character_Info> sceneMembers { get { return _sceneMembers; } }

    //called so that AbstractCutsceneSelect can determine whether or not to play a cutscene when the scene loads
    public override IEnumerator LoadCutscene()
    {
        // The period is read here, before EndTutorial's ProgressPeriod call, so the record matches
        // the period in force when the scene loads; for example, MiddlePermian selects
        // "Post_EarlyLate_Permian".
        Periods period = GameManager.instance.progressedPeriod;
        switch (period)
        {
            case Periods.MiddlePermian:
                _cutsceneName = "Post_EarlyLate_Permian";
                break;
            case Periods.LatePermian:
                _cutsceneName = "Post_LateLate_Permian";
                break;
            case Periods.EarlyTriassic:
                _cutsceneName = "Post_Early_Triassic";
                break;
            case Periods.MiddleTriassic:
                _cutsceneName = "Post_Late_Triassic";
                break;
            // Any other period leaves _cutsceneName unchanged, which is null on a fresh instance.
            // A null key makes the dictionary lookup in DeserializeCutscene throw
            // ArgumentNullException, so loading needs one of the four periods above.
            default:
                break;
        }

        // Runs the deserialization as a nested coroutine and waits for it, so _sceneMembers is
        // filled before the loop below.
        yield return DeserializeCutscene(_cutsceneName);

        Welbevio.instance.SetSceneSystems(_sceneType);

        GameManager.instance.ToggleGameInput(false);

        for (int i = 0; i < _sceneMembers.Count; i++)
        {
            // All members appear on tile (1,2) and are registered so that messages can find them
            // by full name.
            Character npc = GameManager.instance.SpawnCharacter(_sceneMembers[i], WorldManager.instance.currentWorld.GetTileAt(new Vector2(1, 2)));
            GameManager.instance.charactersInScene.Add(npc);
        }

        GameManager.instance.ToggleGameInput(false);
        yield return null;
    }
    

    //loads in members of the dialogue
    protected override IEnumerator DeserializeCutscene(string cutsceneName)
    {
        //load JSON which contains cutscene information
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_cutsceneJsonPath));
        // The parsed JSON is read from deserialize.result only after this coroutine completes.
        yield return deserialize.coroutine;

        Dictionary<string, object> rootKeys = (Dictionary<string, object>)deserialize.result;

        if (rootKeys != null)
        {
            // Picks this cutscene's record. A missing key throws KeyNotFoundException, and a
            // DialogueName outside DialoguerDialogues throws from Enum.Parse.
            Dictionary<string, object> dict = rootKeys[cutsceneName] as Dictionary<string, object>;
            _dialogue = (DialoguerDialogues)Enum.Parse(typeof(DialoguerDialogues), dict["DialogueName"] as string);

            //instantiate list of scene members
            this._sceneMembers = new List<Character_Info>();
            // Every entry must be an object whose fields, bodyType and hairType included, are JSON
            // strings, because each field is read with "as string".
            List<object> myChars = dict["SceneMembers"] as List<object>;
            for (int i = 0; i < myChars.Count; i++)
            {
                Dictionary<string, object> characterDict = (Dictionary<string, object>)myChars[i];
                string firstname = characterDict["firstname"] as string;
                string lastname = characterDict["lastname"] as string;
                var occupation = GameManager.instance.GetOccupationOfType((Occupation.Occupations)Enum.Parse(typeof(Occupation.Occupations), characterDict["occupation"] as string));
                Pronouns pronouns = (Pronouns)Enum.Parse(typeof(Pronouns), characterDict["pronoun"] as string);
                Color hairColor = (characterDict["haircolor"] as string).HexToColor();
                Color skinColor = (characterDict["skincolor"] as string).HexToColor();
                int bodyType = int.Parse(characterDict["bodyType"] as string);
                int hairType = int.Parse(characterDict["hairType"] as string);

                // Shirt and pants colors are chosen at random from GameManager's palettes on each
                // load rather than read from the JSON.
                Character_Info loadedCharInfo = new Character_Info(firstname, lastname, occupation, pronouns,
                    hairColor, skinColor, GameManager.instance.shirtColors[UnityEngine.Random.Range(0, GameManager.instance.shirtColors.Length)],
                    GameManager.instance.pantsColors[UnityEngine.Random.Range(0, GameManager.instance.pantsColors.Length)], bodyType, hairType,
                    100, 100, 100, 100);

                _sceneMembers.Add(loadedCharInfo);
            }
        }
        else
        {
            // Leaves _dialogue and _sceneMembers as they were.
            Debug.LogError("Cutscene Data Could Not Be Deserialized");
        }
    }

    private void onDialoguerMessageEvent(string message, string metadata)
    {
        // Messages that match no case have no effect.
        switch (message)
        {
            case "moveTo":
                // Metadata is "<full name or Player>;x,y[;IsoDirection]"; the coordinates are
                // integers, and a third field selects the overload that sets facing.
                string[] moveToData = metadata.Split(';');
                string[] pos = moveToData[1].Split(',');
                Vector2 moveTo = new Vector2(int.Parse(pos[0]), int.Parse(pos[1]));
                Character npc;
                if (moveToData[0] == "Player")
                {
                    npc = GameManager.instance.playerCharacter;
                }
                else
                {
                    // List.Find returns the first character whose full name matches, so duplicate
                    // names resolve to the earliest registered character.
                    npc = GameManager.instance.charactersInScene.Find(x => x.info.fullName == moveToData[0]);
                }
                if (npc != null)
                {
                    if (moveToData.Length > 2)
                    {
                        MoveNPC(npc, moveTo, (IsoDirections)Enum.Parse(typeof(IsoDirections), moveToData[2]), null);
                    }
                    else
                    {
                        MoveNPC(npc, moveTo, null);
                    }
                }
                else
                {
                    Debug.LogWarning("No Character");
                }
                break;

            case "moveToPlaceable":

                // Metadata is "<full name or Player>;<placeable name>"; an unknown character is
                // skipped without a warning.
                string[] moveToPlaceableData = metadata.Split(';');
                string placeable = moveToPlaceableData[1];
                Character npcPlaced;
                if (moveToPlaceableData[0] == "Player")
                {
                    npcPlaced = GameManager.instance.playerCharacter;
                }
                else
                {
                    npcPlaced = GameManager.instance.charactersInScene.Find(x => x.info.fullName == moveToPlaceableData[0]);
                }
                if (npcPlaced != null)
                {
                    MoveNPC(npcPlaced, placeable, null);
                }
                break;

            // Metadata must be an integer info point index; the returned animation is started with
            // Play.
            case "showInfoPoint":
                //shows the selected infopoint
                UIManager.instance.officeUI.landscapesPanel.ShowInfoPoint(int.Parse(metadata)).Play();
                break;

            case "openStratograph":
                //opens the fossil record drawer on the left side of the screen
                UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.FossilRecord);
                // Dragging is disabled so the drawer stays where the dialogue has put it.
                UIManager.instance.officeUI.fossilRecordPanel.DisableDrag();
                break;

            case "centerStratograph":
                //centers the fossil record on the currently progressed time period
                UIManager.instance.officeUI.fossilRecordPanel.CenterOn(GameManager.instance.progressedPeriod);
                break;

            case "closeStratograph":
                //closes the fossil record drawer
                UIManager.instance.officeUI.DisablePanel(UI_Office.PanelStates.FossilRecord);
                break;

            case "openTimeline":
                UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.FossilTimeline);
                // The timeline columns are made unscrollable while the dialogue presents the
                // timeline.
                UIManager.instance.officeUI.fossilTimelinePanel.ToggleScrollCols(false);
                break;

            case "sortTimeline":
                // Metadata names the sort to apply and is passed to the grid unchanged.
                UIManager.instance.officeUI.fossilTimelinePanel.grid.EditSortBy(true, metadata);
                break;

            case "closeTimeline":
                UIManager.instance.officeUI.DisablePanel(UI_Office.PanelStates.FossilTimeline);
                break;

            case "openLandscapes":
                UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.Landscapes);
                // As with the fossil record, dragging is disabled while the dialogue controls the
                // panel.
                UIManager.instance.officeUI.landscapesPanel.DisableDrag();
                break;

            case "closeLandscapes":
                UIManager.instance.officeUI.DisablePanel(UI_Office.PanelStates.Landscapes);
                // Closing the landscapes also switches game input off again.
                GameManager.instance.ToggleGameInput(false);
                break;

            case "revealNextLayer":
                // The dialogue box is closed before the reveal starts, so it does not cover the
                // landscape while the animation plays.
                UIManager.instance.overallUI.dialoguePanel.CloseDialogueBox();
                //opens and slowly reveals the next landscape layer
                UIManager.instance.officeUI.landscapesPanel.RevealLandscapePortion(GameManager.instance.progressedPeriod).Play();
                break;

            case "centerLandscape":
                Debug.Log("centering");
                UIManager.instance.officeUI.landscapesPanel.CenterOnLandscape(GameManager.instance.progressedPeriod);
                break;
            case "closeDialogueBox":
                UIManager.instance.overallUI.dialoguePanel.CloseDialogueBox();
                break;
            case "End":
                EndTutorial();
                break;
        }
    }

    /// <summary>
    /// Walks the character to the tile at the coordinates. A null tile is skipped, and the cast
    /// expects a Tile_Office.
    /// </summary>
    private void MoveNPC(Character character, Vector2 moveTo, System.Action<object> callback)
    {
        Tile_Office t = (Tile_Office)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (t != null)
        {
            character.MoveCharacter(t);
        }
    }
    /// <summary>
    /// Same as the overload above, but the character ends up facing isoDir.
    /// </summary>
    private void MoveNPC(Character character, Vector2 moveTo, IsoDirections isoDir, System.Action<object> callback)
    {
        Tile_Office t = (Tile_Office)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (t != null)
        {
            character.MoveCharacter(t, isoDir);
        }
    }
    /// <summary>
    /// Finds the active object named "Placeable_&lt;name&gt;(Clone)" and walks the character to its
    /// tile, facing the placeable's faceDir; nothing happens if the object is missing.
    /// </summary>
    private void MoveNPC(Character character, string placeable, System.Action<object> callback)
    {
        GameObject placeableGo = GameObject.Find("Placeable_" + placeable + "(Clone)");
        AbstractPlaceable placeableObj = placeableGo != null ? placeableGo.GetComponent<AbstractPlaceable>() : null;

        if (placeableObj != null)
        {
            character.MoveCharacter(placeableObj.attachedTile, placeableObj.faceDir);
        }
    }
    public override void PlayCutscene()
    {
        // Subscribing before StartDialogue ensures that messages from the opening lines reach the
        // handler.
        Dialoguer.events.onMessageEvent += onDialoguerMessageEvent;
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue(this._dialogue);
    }

    /// <summary>
    /// Starts a dialogue from its DialoguerDialogues member name; an unknown name throws.
    /// </summary>
    private void PlayDialogue(string dialogue)
    {
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue((DialoguerDialogues)Enum.Parse(typeof(DialoguerDialogues), dialogue));
    }

    private void onDialogueEndedHandler()
    {

    }

    private void onDialogueInstantlyEndedHandler()
    {
    }

    private void EndTutorial()
    {
        // Unsubscribing first keeps this instance from reacting to dialogue messages after the
        // scene reloads.
        Dialoguer.events.onMessageEvent -= onDialoguerMessageEvent;

        //advance to next time period after the dig
        GameManager.instance.ProgressPeriod();
        // Reloads the office scene type; the next LoadCutscene here reads the period just
        // advanced.
        Welbevio.instance.TransitionScene(_sceneType);
    }
}
