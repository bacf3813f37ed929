/*
 * Loads the "OfficeTutorial" record from the cutscene JSON, spawns its members on one office tile
 * and plays its dialogue. It reacts to message events that move characters, hand control to the
 * player, toggle UI input and set tasks. A "setCutsceneTask" message starts a coroutine that polls
 * the office UI every frame through CheckTaskComplete until the task's condition holds.
 * TaskComplete then either continues with a follow-up dialogue or ends the tutorial, with
 * _currentTask and _taskComplete as the state these steps share. EndTutorial unsubscribes from the
 * messages and replaces GameManager's selected characters with the team members held by
 * SaveManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cutscene_Tutorial_Office : AbstractCutscene
{
    private enum CutsceneTasks { None, PlaceableMove, LocationSelect }
    /// <summary>
    /// The task being polled for; while it is None, CheckTaskComplete does nothing.
    /// </summary>
    private CutsceneTasks _currentTask;
    /// <summary>
    /// Set by CheckTaskComplete and cleared by SetCutsceneTask; the polling loop ends once it is
    /// true.
    /// </summary>
    private bool _taskComplete;
    private DigSite _cutSceneLocation; //the location the cutscene plays out in
    private string _cutsceneName = "OfficeTutorial";
    private List<Character_Info> _sceneMembers;
    private DialoguerDialogues _dialogue;
    private string _sceneType = "Office";

    public string cutsceneName { get { return _cutsceneName; } }
    public override string sceneType { get { return _sceneType; } }
    public DigSite location { get { return _cutSceneLocation; } }
    public List<Character_Info> sceneMembers { get { return _sceneMembers; } }

    //called so that AbstractCutsceneSelect can determine whether or not to play a cutscene when the scene loads
    public override IEnumerator LoadCutscene()
    {
        // Waits for DeserializeCutscene as a nested coroutine, so _dialogue and _sceneMembers are
        // set before they are used.
        yield return DeserializeCutscene(_cutsceneName);

        Welbevio.instance.SetSceneSystems(_sceneType);

        // Input stays off until an "enableCharacter" message turns it on.
        GameManager.instance.ToggleGameInput(false);

        for (int i = 0; i < _sceneMembers.Count; i++)
        {
            // Members start on tile (0,1) and are registered in charactersInScene so that messages
            // can look them up by full name.
            Character npc = GameManager.instance.SpawnCharacter(_sceneMembers[i], WorldManager.instance.currentWorld.GetTileAt(new Vector2(0, 1)));
            GameManager.instance.charactersInScene.Add(npc);
        }
        yield return null;
    }

    //loads in cutscene member from JSON
    protected override IEnumerator DeserializeCutscene(string cutsceneName)
    {
        //load JSON which contains cutscene information
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_cutsceneJsonPath));
        // deserialize.result holds the parsed JSON only after this coroutine finishes.
        yield return deserialize.coroutine;

        Dictionary<string, object> rootKeys = (Dictionary<string, object>)deserialize.result;

        if (rootKeys != null)
        {
            // The root must contain the key passed as cutsceneName, or the lookup throws
            // KeyNotFoundException.
            Dictionary<string, object> dict = rootKeys[cutsceneName] as Dictionary<string, object>;
            _dialogue = (DialoguerDialogues)Enum.Parse(typeof(DialoguerDialogues), dict["DialogueName"] as string);

            //instantiate list of scene members
            this._sceneMembers = new List<Character_Info>();
            // The list is rebuilt on every load. Each entry's values, numeric ones included, must
            // be JSON strings because they are read with "as string".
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

                // Shirt and pants colors are picked at random on each load; the rest of the
                // appearance comes from the JSON.
                Character_Info loadedCharInfo = new Character_Info(firstname, lastname, occupation, pronouns,
                    hairColor, skinColor, GameManager.instance.shirtColors[UnityEngine.Random.Range(0, GameManager.instance.shirtColors.Length)],
                    GameManager.instance.pantsColors[UnityEngine.Random.Range(0, GameManager.instance.pantsColors.Length)], bodyType, hairType,
                    100, 100, 100, 100);

                _sceneMembers.Add(loadedCharInfo);
            }
        }
        else
        {
            // The dialogue and member list keep their previous values.
            Debug.LogError("Cutscene Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Skips a null tile; a non-null tile must be a Tile_Office for the cast to succeed.
    /// </summary>
    private void MoveNPC(Character character, Vector2 moveTo, System.Action<object> callback)
    {
        Tile_Office t = (Tile_Office)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (t != null)
        {
            character.MoveCharacter(t);
        }
    }
    private void MoveNPC(Character character, Vector2 moveTo, IsoDirections isoDir, System.Action<object> callback)
    {
        Tile_Office t = (Tile_Office)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (t != null)
        {
            character.MoveCharacter(t, isoDir);
        }
    }
    /// <summary>
    /// Looks for the clone name "Placeable_&lt;name&gt;(Clone)", which only finds active objects;
    /// the character ends up facing the placeable's faceDir.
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
        // Subscribed before the dialogue starts so that messages from its first lines are handled.
        Dialoguer.events.onMessageEvent += onDialoguerMessageEvent;
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue(this._dialogue);
    }

    /// <summary>
    /// TaskComplete uses this to continue the tutorial with a dialogue named by a string, which
    /// must be a DialoguerDialogues member.
    /// </summary>
    private void PlayDialogue(string dialogue)
    {
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue((DialoguerDialogues)Enum.Parse(typeof(DialoguerDialogues), dialogue));
    }

    //JSON dialogue message handling
    private void onDialoguerMessageEvent(string message, string metadata)
    {
        switch (message)
        {
            case "moveTo":
                // Metadata is "<full name or Player>;x,y[;IsoDirection]" with integer coordinates,
                // so "Player;3,5" walks the player to (3,5).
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

                // Metadata is "<full name or Player>;<placeable name>"; an unmatched name does
                // nothing.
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
                
            case "enableCharacter":
                //enables game input and, for the player, gives control of the player character
                GameManager.instance.ToggleGameInput(true);
                // The game stage is set for any metadata. Only the lowercase "player" also makes
                // the player the active character, unlike the "Player" used in move messages.
                Welbevio.gameStage = GameStages.MainGameplay;
                if (metadata == "player")
                {
                    GameManager.instance.SetActiveCharacter(GameManager.instance.playerCharacter);
                }
                break;

            case "setCutsceneTask":
                //passes data for the task to be completed (could be a number of things, like moving a player to selfgov)
                string[] taskString = metadata.Split(';');
                // Metadata is "<task>;<bool>", so "PlaceableMove;true" starts that task and shows
                // the tooltip keyed "PlaceableMove". bool.Parse accepts "true" or "false" in any
                // case and throws on anything else.
                SetCutsceneTask(taskString[0], bool.Parse(taskString[1]));
                break;

            case "closeDialogueBox":
                //hides the dialoguerbox during the cutscene, rarely used
                UIManager.instance.overallUI.dialoguePanel.CloseDialogueBox();
                break;

            case "toggleUIInteraction":
                // Metadata "true" or "false" sets whether the UI accepts input.
                UIManager.instance.ToggleInput(bool.Parse(metadata));
                break;

            default:
                break;
        }
    }

    #region SpecialCutsceneEvents

    //sets the current task that the user will need to complete before the dialogue continues
    private void SetCutsceneTask(string task, bool hasTooltip)
    {
        // The flag is cleared first so that a flag left true by an earlier task cannot end the new
        // poll at once.
        _taskComplete = false;
        if (hasTooltip)
        {
            UIManager.instance.overallUI.EnableTooltip(task);
        }
        // Enum.Parse throws for names other than None, PlaceableMove and LocationSelect, and by
        // then the tooltip has already been enabled.
        _currentTask = (CutsceneTasks)Enum.Parse(typeof(CutsceneTasks), task);
        // Each call starts its own poller. A second call before the first task completes leaves
        // two pollers, and each runs TaskComplete once the flag is set.
        StartCoroutine(YieldForTaskComplete());
    }
    /// <summary>
    /// Overload taking the enum directly; it always shows the tooltip named after the task.
    /// </summary>
    private void SetCutsceneTask(CutsceneTasks task)
    {
        _taskComplete = false;
        UIManager.instance.overallUI.EnableTooltip(task.ToString());
        _currentTask = task;
        StartCoroutine(YieldForTaskComplete());
    }
    /// <summary>
    /// Checks once per frame. After CheckTaskComplete sets the flag, the loop exits on the next
    /// frame and TaskComplete starts as a separate coroutine.
    /// </summary>
    IEnumerator YieldForTaskComplete()
    {
        while (!_taskComplete)
        {
            CheckTaskComplete();
            yield return null;
        }
        StartCoroutine(TaskComplete());
    }

    //the tutorial reveals certain tutorial parts when each task is completed
    IEnumerator TaskComplete()
    {
        // The tooltip is hidden before branching, whatever the task.
        UIManager.instance.overallUI.tooltipPanel.DisableTooltips(); //disables the current tooltip
        switch (_currentTask)
        {
            case (CutsceneTasks.PlaceableMove):
                //continues dialogue
                PlayDialogue("Office_Dialogue_LocationSelect");
                // Setting None leaves CheckTaskComplete inert until a new task is set.
                _currentTask = CutsceneTasks.None;
                break;
            case (CutsceneTasks.LocationSelect):
                // Finishing the dig site selection ends the tutorial; _currentTask is left at
                // LocationSelect.
                EndTutorial();
                break;
            default:
                break;
        }
        yield return null;
    }

    //checks if the desired input for each task is complete, which will be checked against every frame
    public void CheckTaskComplete()
    {
        // PlaceableMove counts as done when the office UI's panel state is LocationSelect.
        // LocationSelect counts as done when the location panel has a selected dig site. None has
        // no case and never sets the flag.
        switch (_currentTask)
        {
            case (CutsceneTasks.PlaceableMove):
                if (UIManager.instance.officeUI.panelState == UI_Office.PanelStates.LocationSelect)
                {
                    _taskComplete = true;
                }
                break;
            case (CutsceneTasks.LocationSelect):
                if (UIManager.instance.officeUI.locationSelectPanel.selectedDigSite != null)
                {
                    _taskComplete = true;
                }
                break;
        }
    }
    #endregion

    private void onDialogueEndedHandler()
    {
    }

    private void onDialogueInstantlyEndedHandler()
    {
    }

    //completes the office tutorial
    private void EndTutorial()
    {
        // Unsubscribes from dialogue messages, then hands the saved team selection to GameManager;
        // no scene transition happens here.
        Dialoguer.events.onMessageEvent -= onDialoguerMessageEvent;

        //get selected characters
        GameManager.instance.OverrideSelectedCharacters(SaveManager.instance.SelectedTeamMembers());
    }
}
