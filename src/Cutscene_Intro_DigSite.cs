/*
 * Runs the dig-site intro as a scripted tutorial. LoadCutscene reads the "DigSiteIntro" entry from
 * JSON to get the dialogue, the dig site and the extra scene members, then sets up the world, the
 * party and the UI. PlayCutscene waits, fades the tutorial panel and starts the dialogue. From
 * then on, dialogue message events handled by onDialoguerMessageEvent drive the scene. A
 * setCutsceneTask message starts a per-frame poll of CheckTaskComplete, and when that check
 * succeeds TaskComplete either chains the next task or hands control back to dialogue. After the
 * fauna, flora and mineral Catalog tasks have all finished, the conclusion dialogue plays, and the
 * End message saves the specimens and moves on to the next cutscene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cutscene_Intro_DigSite : AbstractCutscene
{
    private enum CutsceneTasks
    {
        None,
        MoveCamera,
        Move,
        MoveFlora,
        MoveFauna,
        MoveMineral,
        DigFlora,
        DigFauna,
        DigMineral,
        RecoverFlora,
        RecoverFauna,
        RecoverMineral,
        ActivityFlora,
        ActivityFauna,
        ActivityMineral,
        CatalogFlora,
        CatalogFauna,
        CatalogMineral
    }

    /// <summary>
    /// _currentTask and _taskComplete are shared by SetCutsceneTask, the polling coroutine,
    /// CheckTaskComplete and TaskComplete; _taskComplete is reset each time a new task is set.
    /// </summary>
    private CutsceneTasks _currentTask;
    private bool _taskComplete;
    /// <summary>
    /// Each flag is set when its category's Catalog task finishes; SetNextDigTask reads them to
    /// choose the next category or the conclusion.
    /// </summary>
    private bool _floraComplete;
    private bool _faunaComplete;
    private bool _mineralComplete;
    /// <summary>
    /// For Dig tasks, records that the active character has begun working, so completion is tested
    /// only once that work stops.
    /// </summary>
    private bool _workStarted;

    private string _cutsceneName = "DigSiteIntro";
    public string cutsceneName { get { return _cutsceneName; } }
    private string _sceneType = "DigSite";
    public override string sceneType { get { return _sceneType; } }

    private DigSite _cutSceneLocation;
    public DigSite location { get { return _cutSceneLocation; } }

    private List<Character_Info> _sceneMembers;
    public List<Character_Info> sceneMembers { get { return _sceneMembers; } }

    private DialoguerDialogues _dialogue;
    /// <summary>
    /// Camera position captured when MoveCamera is set; any difference from it completes that task.
    /// </summary>
    private Vector3 _startCameraPos;

    [SerializeField]
    private UIPanel _tutorialAnimPanel;

    /// <summary>
    /// DeserializeCutscene must finish first, because the calls after it use the location and
    /// members it fills in.
    /// </summary>
    public override IEnumerator LoadCutscene()
    {
        yield return DeserializeCutscene(_cutsceneName);

        WorldManager.instance.SelectDigSite(_cutSceneLocation);
        GameManager.instance.OverrideSelectedCharacters(_sceneMembers);
        Welbevio.instance.SetSceneSystems(_sceneType);
        UIManager.instance.digSiteUI.ToggleCharacterSelect(false);
        UIManager.instance.digSiteUI.ToggleDigPopup(false);
        // Moved under the UI root and reset to the origin at unit scale; PlayAnimation later fades
        // this panel out.
        _tutorialAnimPanel.transform.parent = UIManager.instance.uiRoot.transform;
        _tutorialAnimPanel.transform.localPosition = Vector3.zero;
        _tutorialAnimPanel.transform.localScale = Vector3.one;
        yield return null;
    }

    protected override IEnumerator DeserializeCutscene(string cutsceneName)
    {
        // When the deserialized result is null, the error is logged and the dialogue, location and
        // members stay unset.
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_cutsceneJsonPath));
        yield return deserialize.coroutine;

        Dictionary<string, object> file = (Dictionary<string, object>)deserialize.result;
        if (file != null)
        {
            // A missing key throws KeyNotFoundException, and Enum.Parse throws on any name that
            // matches no member.
            var cutscene = file[cutsceneName] as Dictionary<string, object>;
            _dialogue = (DialoguerDialogues)System.Enum.Parse(typeof(DialoguerDialogues), cutscene["DialogueName"] as string);
            _cutSceneLocation = WorldManager.instance.GetDigSiteFromData((Dictionary<string, object>)cutscene["Location"], Periods.EarlyTriassic);
            _sceneMembers = GameManager.instance.selectedCharacters;

            var sceneMembers = cutscene["SceneMembers"] as List<object>;
            for (int i = 0; i < sceneMembers.Count; i++)
            {
                var data = (Dictionary<string, object>)sceneMembers[i];
                var firstname = data["firstname"] as string;
                var lastname = data["lastname"] as string;
                // Each member entry supplies its names, occupation, pronoun, hex hair and skin
                // colours, and body and hair types as numeric strings; int.Parse throws on
                // non-numeric text.
                var occupation = GameManager.instance.GetOccupationOfType((Occupation.Occupations)System.Enum.Parse(typeof(Occupation.Occupations), data["occupation"] as string));
                var pronoun = (Pronouns)System.Enum.Parse(typeof(Pronouns), data["pronoun"] as string);
                var hairColor = Extensions.HexToColor(data["haircolor"] as string);
                var skinColor = Extensions.HexToColor(data["skincolor"] as string);
                var bodyType = int.Parse(data["bodyType"] as string);
                var hairType = int.Parse(data["hairType"] as string);

                // Shirt and pants colours are not in the data but are drawn at random from
                // GameManager's palettes, so they vary between runs. Integer Random.Range excludes
                // the upper bound, which keeps every draw a valid index.
                var character = new Character_Info(firstname, lastname, occupation, pronoun, hairColor, skinColor, GameManager.instance.shirtColors[Random.Range(0, GameManager.instance.shirtColors.Length)], GameManager.instance.pantsColors[Random.Range(0, GameManager.instance.pantsColors.Length)], bodyType, hairType);
                _sceneMembers.Add(character);
            }
        }
        else
        {
            Debug.LogError("Cutscene Data Could Not Be Deserialized");
        }

    }

    /// <summary>
    /// Moves the character to the top tile of the dig-site stack at moveTo; if the world has no
    /// tile there, nothing moves.
    /// </summary>
    private void MoveNPC(Character character, Vector2 moveTo, System.Action<object> callback)
    {
        var tile = (Tile_Stack_DigSite)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (tile != null)
        {
            character.MoveCharacter(tile.topTile);
        }
    }

    /// <summary>
    /// Same as the overload above, but also passes a facing direction to MoveCharacter.
    /// </summary>
    private void MoveNPC(Character character, Vector2 moveTo, IsoDirections isoDir, System.Action<object> callback)
    {
        var tile = (Tile_Stack_DigSite)WorldManager.instance.currentWorld.GetTileAt(moveTo);
        if (tile != null)
        {
            character.MoveCharacter(tile.topTile, isoDir);
        }
    }

    public override void PlayCutscene()
    {
        StartCoroutine(PlayAnimation());
    }

    /// <summary>
    /// Camera drag is turned off, and after a 5-second wait the camera is set to (0, 3). The
    /// tutorial panel then fades to alpha 0 over 0.5 seconds before the dialogue begins.
    /// </summary>
    private IEnumerator PlayAnimation()
    {
        CameraManager.instance.ToggleCameraDrag(false);

        yield return new WaitForSeconds(5f);
        CameraManager.instance.SetCameraPos(new Vector2(0, 3));
        DOTween.To(() => _tutorialAnimPanel.alpha, x => _tutorialAnimPanel.alpha = x, 0f, 0.5f).Play();

        yield return new WaitForSeconds(0.5f);

        // Subscribed before StartDialogue so that messages from the dialogue's first nodes reach
        // the handler; EndTutorial removes the subscription.
        Dialoguer.events.onMessageEvent += onDialoguerMessageEvent;

        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue(_dialogue);
    }

    private void PlayDialogue(string dialogue)
    {
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue((DialoguerDialogues)System.Enum.Parse(typeof(DialoguerDialogues), dialogue));
    }

    /// <summary>
    /// Dispatches on the message name; how metadata is parsed depends on that name, and
    /// unrecognised messages are ignored.
    /// </summary>
    private void onDialoguerMessageEvent(string message, string metadata)
    {
        switch (message)
        {
            case "moveTo":
                // moveTo metadata has the form "full name;x,y" with an optional ";Direction" part;
                // for example "Name;3,4;TopLeft" moves the character whose fullName is "Name" to
                // tile (3, 4) facing TopLeft.
                var data = metadata.Split(';');

                var moveCharacter = GameManager.instance.charactersInScene.Find(x => x.info.fullName == data[0]);
                var moveTo = data[1].Split(',');
                var moveToPos = new Vector2(int.Parse(moveTo[0]), int.Parse(moveTo[1]));

                if (moveCharacter != null)
                {
                    if (data.Length > 2)
                    {
                        MoveNPC(moveCharacter, moveToPos, (IsoDirections)System.Enum.Parse(typeof(IsoDirections), data[2]), null);
                    }
                    else
                    {
                        MoveNPC(moveCharacter, moveToPos, null);
                    }
                }
                else
                {
                    Debug.LogWarning("No Character");
                }
                break;
            case "moveCameraTo":
                // The metadata is passed through the dialogue panel's ReplaceStrings before it is
                // compared with each character's fullName.
                var cameraFocusCharacter = GameManager.instance.charactersInScene.Find(x => x.info.fullName == UIManager.instance.overallUI.dialoguePanel.ReplaceStrings(metadata));

                CameraManager.instance.MoveToPoint(cameraFocusCharacter.transform.position, CameraManager.CameraSpeeds.VeryFast);
                break;
            case "enableCharacter":
                // Input is always re-enabled. Metadata "player" makes the player character active,
                // "active" re-applies the current active character, and any other value only
                // enables input.
                GameManager.instance.ToggleGameInput(true);

                if (metadata == "player")
                {
                    GameManager.instance.SetActiveCharacter(GameManager.instance.playerCharacter);
                }

                if (metadata == "active")
                {
                    GameManager.instance.SetActiveCharacter(GameManager.instance.activeCharacter);
                }
                break;
            case "setCutsceneTask":
                // Metadata has the form "TaskName;true" or "TaskName;false"; the name must match a
                // CutsceneTasks member, and the flag decides whether a tooltip is shown.
                var taskData = metadata.Split(';');

                var task = taskData[0];
                var hasTooltip = bool.Parse(taskData[1]);
                SetCutsceneTask(task, hasTooltip);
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
    /// Both completion flags are reset before the new task is parsed, so state left over from the
    /// previous task cannot complete the new one. Each call starts a fresh polling coroutine;
    /// TaskComplete also calls this method to chain tasks.
    /// </summary>
    private void SetCutsceneTask(string task, bool hasTooltip)
    {
        _taskComplete = false;
        _workStarted = false;

        if (hasTooltip)
        {
            UIManager.instance.overallUI.EnableTooltip(task);
        }

        _currentTask = (CutsceneTasks)System.Enum.Parse(typeof(CutsceneTasks), task);

        // Only MoveCamera needs a baseline, captured here at the moment the task is set.
        if (_currentTask == CutsceneTasks.MoveCamera)
            _startCameraPos = CameraManager.instance.mainCamera.transform.position;

        StartCoroutine(YieldForTaskComplete());

    }

    /// <summary>
    /// The check runs before each yield, so a task that is already satisfied still waits one frame
    /// before TaskComplete runs.
    /// </summary>
    private IEnumerator YieldForTaskComplete()
    {
        while (!_taskComplete)
        {
            CheckTaskComplete();
            yield return null;
        }

        // TaskComplete runs as its own coroutine, and it may call SetCutsceneTask, which starts
        // the next poll.
        StartCoroutine(TaskComplete());
    }

    private IEnumerator TaskComplete()
    {
        // The finished task's tooltips are cleared before the next task can enable its own.
        UIManager.instance.overallUI.tooltipPanel.DisableTooltips();

        switch (_currentTask)
        {
            // After the camera task there is a 2.5-second pause, then Move is set, and input, the
            // HUD and the player character are enabled.
            case CutsceneTasks.MoveCamera:
                yield return new WaitForSeconds(2.5f);
                SetCutsceneTask("Move", true);
                GameManager.instance.ToggleGameInput(true);
                UIManager.instance.digSiteUI.ToggleHUD(true);
                GameManager.instance.SetActiveCharacter(GameManager.instance.playerCharacter);
                break;
            case CutsceneTasks.Move:
                // The next task depends on the player's occupation. Geochemists and geologists go
                // to MoveMineral, paleoecologists and paleobotanists to MoveFlora, and
                // paleontologists to MoveFauna. Any other occupation gets no new task here.
                yield return new WaitForSeconds(0.5f);

                switch (GameManager.instance.playerCharacter.info.occupation.occupationType)
                {
                    case Occupation.Occupations.Geochemist:
                    case Occupation.Occupations.Geologist:
                        SetCutsceneTask("MoveMineral", true);
                        break;
                    case Occupation.Occupations.Paleoecologist:
                    case Occupation.Occupations.Paleobotanist:
                        SetCutsceneTask("MoveFlora", true);
                        break;
                    case Occupation.Occupations.Paleontologist:
                        SetCutsceneTask("MoveFauna", true);
                        break;
                }
                break;
            case CutsceneTasks.MoveFauna:
                SetCutsceneTask("DigFauna", true);
                break;
            case CutsceneTasks.MoveFlora:
                SetCutsceneTask("DigFlora", true);
                break;
            case CutsceneTasks.MoveMineral:
                SetCutsceneTask("DigMineral", true);
                break;
            // Finishing a Dig task hands control back to dialogue: input and the HUD are turned
            // off and the matching post-dig conversation starts. Recover tasks are set only
            // through setCutsceneTask messages.
            case CutsceneTasks.DigFauna:
                GameManager.instance.ToggleGameInput(false);
                UIManager.instance.digSiteUI.ToggleHUD(false);
                PlayDialogue("Intro_Dialogue_PostDig_Fauna");
                break;
            case CutsceneTasks.DigFlora:
                GameManager.instance.ToggleGameInput(false);
                UIManager.instance.digSiteUI.ToggleHUD(false);
                PlayDialogue("Intro_Dialogue_PostDig_Flora");
                break;
            case CutsceneTasks.DigMineral:
                GameManager.instance.ToggleGameInput(false);
                UIManager.instance.digSiteUI.ToggleHUD(false);
                PlayDialogue("Intro_Dialogue_PostDig_Mineral");
                break;
            case CutsceneTasks.RecoverFauna:
                SetCutsceneTask("ActivityFauna", true);
                break;
            case CutsceneTasks.RecoverFlora:
                SetCutsceneTask("ActivityFlora", true);
                break;
            case CutsceneTasks.RecoverMineral:
                SetCutsceneTask("ActivityMineral", true);
                break;
            case CutsceneTasks.ActivityFauna:
                SetCutsceneTask("CatalogFauna", true);
                break;
            case CutsceneTasks.ActivityFlora:
                SetCutsceneTask("CatalogFlora", true);
                break;
            case CutsceneTasks.ActivityMineral:
                SetCutsceneTask("CatalogMineral", true);
                break;
            // Each Catalog task marks its category done, and SetNextDigTask moves on to the next
            // unfinished category.
            case CutsceneTasks.CatalogFauna:
                _faunaComplete = true;
                SetNextDigTask();
                break;
            case CutsceneTasks.CatalogFlora:
                _floraComplete = true;
                SetNextDigTask();
                break;
            case CutsceneTasks.CatalogMineral:
                _mineralComplete = true;
                SetNextDigTask();
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Categories are checked in the fixed order fauna, flora, mineral. For a paleobotanist player,
    /// flora is finished first, then fauna runs, then mineral. The character recovering the chosen
    /// type becomes active and that category's start dialogue plays; once all three are done, the
    /// conclusion runs.
    /// </summary>
    private void SetNextDigTask()
    {
        if (!_faunaComplete)
        {
            var faunaCharacter = GameManager.instance.GetCharacterOfRecoveryType(Specimen.Types.Animal);
            Debug.Log(faunaCharacter.name);
            GameManager.instance.SetActiveCharacter(faunaCharacter);
            PlayDialogue("Intro_Dialogue_Start_Fauna");
        }
        else if (!_floraComplete)
        {
            var floraCharacter = GameManager.instance.GetCharacterOfRecoveryType(Specimen.Types.Plant);
            Debug.Log(floraCharacter.name);
            GameManager.instance.SetActiveCharacter(floraCharacter);
            PlayDialogue("Intro_Dialogue_Start_Flora");
        }
        else if (!_mineralComplete)
        {
            var mineralCharacter = GameManager.instance.GetCharacterOfRecoveryType(Specimen.Types.Rock);
            Debug.Log(mineralCharacter.name);
            GameManager.instance.SetActiveCharacter(mineralCharacter);
            PlayDialogue("Intro_Dialogue_Start_Mineral");
        }
        else
        {
            StartCoroutine(PlayConclusion());
        }
    }

    /// <summary>
    /// Input is re-enabled but the HUD stays hidden during a 2-second pause before the conclusion
    /// dialogue.
    /// </summary>
    private IEnumerator PlayConclusion()
    {
        GameManager.instance.ToggleGameInput(true);
        UIManager.instance.digSiteUI.ToggleHUD(false);
        yield return new WaitForSeconds(2f);

        PlayDialogue("Intro_Dialogue_DigSite_Conclusion");
    }

    /// <summary>
    /// Sets _taskComplete once the game reaches the state each task waits for; None and any other
    /// task not listed never complete.
    /// </summary>
    public void CheckTaskComplete()
    {
        switch (_currentTask)
        {
            case CutsceneTasks.MoveCamera:
                if (_startCameraPos != CameraManager.instance.mainCamera.transform.position)
                {
                    _taskComplete = true;
                }
                break;
            case CutsceneTasks.Move:
                // Move completes as soon as the active character starts moving, not when it
                // arrives.
                if (GameManager.instance.activeCharacter.isMoving)
                {
                    _taskComplete = true;
                }
                break;
            case CutsceneTasks.MoveFlora:
            case CutsceneTasks.MoveFauna:
            case CutsceneTasks.MoveMineral:
                // The three move-to-specimen tasks complete when the dig popup becomes active.
                if (UIManager.instance.digSiteUI.digPopup.gameObject.activeSelf)
                {
                    _taskComplete = true;
                }
                break;
            case CutsceneTasks.DigFlora:
            case CutsceneTasks.DigFauna:
            case CutsceneTasks.DigMineral:

                // The check has two phases. It first waits for working to become true, then, when
                // working turns false, looks for a revealed specimen of the character's
                // recoverable type. If none is found, _workStarted resets and the next working
                // period is watched.
                if (!_workStarted)
                {
                    if (GameManager.instance.activeCharacter.working)
                        _workStarted = true;
                }
                else if (!GameManager.instance.activeCharacter.working)
                {
                    bool revealedSpecimenFound = false;
                    // The whole list is scanned without breaking; any one revealed specimen of the
                    // matching type is enough.
                    for (int i = 0; i < WorldManager.instance.digSiteWorld.specimensInScene.Count; i++)
                    {
                        var specimen = WorldManager.instance.digSiteWorld.specimensInScene[i];
                        if (specimen.specimen.type == GameManager.instance.activeCharacter.info.occupation.recoverableType && specimen.revealed)
                        {
                            revealedSpecimenFound = true;
                        }
                    }

                    if (revealedSpecimenFound)
                    {
                        _taskComplete = true;
                    }
                    else
                    {
                        _workStarted = false;
                    }
                }
                break;
            case CutsceneTasks.RecoverFlora:
            case CutsceneTasks.RecoverFauna:
            case CutsceneTasks.RecoverMineral:
                // Recover, Activity and Catalog tasks complete when the dig-site panel enters the
                // Recovery, Catalog and Game states respectively.
                if (UIManager.instance.digSiteUI.panelState == UI_DigSite.PanelStates.Recovery)
                {
                    _taskComplete = true;
                }
                break;
            case CutsceneTasks.ActivityFlora:
            case CutsceneTasks.ActivityFauna:
            case CutsceneTasks.ActivityMineral:
                if (UIManager.instance.digSiteUI.panelState == UI_DigSite.PanelStates.Catalog)
                {
                    _taskComplete = true;
                }
                break;
            case CutsceneTasks.CatalogFlora:
            case CutsceneTasks.CatalogFauna:
            case CutsceneTasks.CatalogMineral:
                if (UIManager.instance.digSiteUI.panelState == UI_DigSite.PanelStates.Game)
                {
                    _taskComplete = true;
                }
                break;
        }
        return;
    }

    #region Unused
    private void onDialogueEndedHandler()
    {

    }

    private void onDialogueInstantlyEndedHandler()
    {
    }
    #endregion

    /// <summary>
    /// Unsubscribes first so no further dialogue messages reach this cutscene, then saves every
    /// GameManager specimen before transitioning to the "Intro_Office" cutscene.
    /// </summary>
    private void EndTutorial()
    {
        Dialoguer.events.onMessageEvent -= onDialoguerMessageEvent;
        SaveManager.instance.SaveSpecimens(GameManager.instance.specimens.ToArray());
        Welbevio.instance.TransitionToCutscene("Intro_Office");
    }
}
