/*
 * Loads the "OfficeIntro" record from the cutscene JSON, turns its scene member entries into
 * Character_Info objects, spawns them on one office tile and then plays the record's dialogue.
 * While the dialogue runs, its message events move characters to tiles or placeables, fade the
 * screen and end the scene. LoadCutscene must finish before PlayCutscene, because LoadCutscene is
 * what fills _dialogue and _sceneMembers. PlayCutscene subscribes to the message event, and
 * EndTutorial unsubscribes before handing over to the "Tutorial_Office" cutscene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cutscene_Intro_Office : AbstractCutscene
{
    private enum CutsceneTasks { None, PlaceableMove, LocationSelect }
    private CutsceneTasks _currentTask;
    private bool _taskComplete;
    private DigSite _cutSceneLocation; //the location the cutscene plays out in
    /// <summary>
    /// Key that DeserializeCutscene looks up in the JSON root; it must match a top-level key in the
    /// file at _cutsceneJsonPath.
    /// </summary>
    private string _cutsceneName = "OfficeIntro";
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
        // Yielding the nested IEnumerator makes Unity run DeserializeCutscene to completion first,
        // so the dialogue and member list are filled before the spawn loop reads them.
        yield return DeserializeCutscene(_cutsceneName);

        Welbevio.instance.SetSceneSystems(_sceneType);

        // Game input is switched off for the cutscene; nothing in this class switches it back on.
        GameManager.instance.ToggleGameInput(false);

        for (int i = 0; i < _sceneMembers.Count; i++)
        {
            // Every member spawns on tile (4,3); "moveTo" and "moveToPlaceable" messages then
            // place them one by one.
            Character npc = GameManager.instance.SpawnCharacter(_sceneMembers[i], WorldManager.instance.currentWorld.GetTileAt(new Vector2(4, 3)));
            // Registering the spawned character here is what lets the message handler find it
            // later by full name.
            GameManager.instance.charactersInScene.Add(npc);
        }
        yield return null;
    }
    

    //loads in members of the dialogue
    protected override IEnumerator DeserializeCutscene(string cutsceneName)
    {
        //load JSON which contains cutscene information
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_cutsceneJsonPath));
        // The parsed data is only available in deserialize.result after this coroutine has
        // finished.
        yield return deserialize.coroutine;

        Dictionary<string, object> rootKeys = (Dictionary<string, object>)deserialize.result;

        if (rootKeys != null)
        {
            // The root must hold a key equal to cutsceneName; otherwise the dictionary indexer
            // throws KeyNotFoundException.
            Dictionary<string, object> dict = rootKeys[cutsceneName] as Dictionary<string, object>;
            // DialogueName must spell a DialoguerDialogues member exactly, since this Enum.Parse
            // call is case-sensitive and throws ArgumentException on an unknown name.
            _dialogue = (DialoguerDialogues)Enum.Parse(typeof(DialoguerDialogues), dict["DialogueName"] as string);

            //instantiate list of scene members
            this._sceneMembers = new List<Character_Info>();
            // A fresh list is created on each load, so reloading replaces the members rather than
            // appending to them.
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
                // Numeric fields are read through "as string", so the JSON has to store them as
                // quoted strings; a bare number gives null and int.Parse throws.
                int bodyType = int.Parse(characterDict["bodyType"] as string);
                int hairType = int.Parse(characterDict["hairType"] as string);

                // Shirt and pants colors are not in the JSON and are drawn at random. Random.Range
                // with int bounds excludes the upper bound, so each index stays within 0 to Length
                // - 1.
                Character_Info loadedCharInfo = new Character_Info(firstname, lastname, occupation, pronouns,
                    hairColor, skinColor, GameManager.instance.shirtColors[UnityEngine.Random.Range(0, GameManager.instance.shirtColors.Length)],
                    GameManager.instance.pantsColors[UnityEngine.Random.Range(0, GameManager.instance.pantsColors.Length)], bodyType, hairType,
                    100, 100, 100, 100);

                _sceneMembers.Add(loadedCharInfo);
            }
        }
        else
        {
            // On failure the dialogue and member list keep whatever values they had before.
            Debug.LogError("Cutscene Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Walks the character to the tile at the given coordinates. A null tile is skipped, and a
    /// non-null tile that is not a Tile_Office makes the cast throw.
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
    /// Finds the placeable by its instantiated object name, so "Desk" becomes
    /// "Placeable_Desk(Clone)", and walks the character to its attached tile. GameObject.Find only
    /// sees active objects, and nothing happens if none matches.
    /// </summary>
    private void MoveNPC(Character character, string placeable, System.Action<object> callback)
    {
        GameObject placeableGo = GameObject.Find("Placeable_" + placeable + "(Clone)");
        AbstractPlaceable placeableObj = placeableGo != null ? placeableGo.GetComponent<AbstractPlaceable>() : null;

        if (placeableObj != null)
        {
            character.MoveCharacter(placeableObj.attachedTile);
        }
    }
    /// <summary>
    /// Same as the coordinate overload, but also passes the direction the character should face at
    /// the destination.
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
    /// The handler is subscribed before the dialogue starts so that messages fired by its first
    /// lines are not missed.
    /// </summary>
    public override void PlayCutscene()
    {
        Dialoguer.events.onMessageEvent += onDialoguerMessageEvent;
        UIManager.instance.overallUI.dialoguePanel.gameObject.SetActive(true);
        UIManager.instance.overallUI.dialoguePanel.StartDialogue(this._dialogue);
    }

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
                // Metadata format: "<full name or Player>;x,y[;IsoDirection]", for example
                // "Player;3,5;BottomRight".
                string[] moveToData = metadata.Split(';');
                // The second field is split into integer x and y, so "3,5" gives the tile (3,5); a
                // fractional value makes int.Parse throw.
                string[] pos = moveToData[1].Split(',');
                Vector2 moveTo = new Vector2(int.Parse(pos[0]), int.Parse(pos[1]));
                Character npc;
                // "Player" selects the player character. Any other text must equal a scene
                // character's full name, and List.Find returns the first match when names repeat.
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
                    // A third field selects the overload that also sets facing; its text must name
                    // an IsoDirections member.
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

            // Metadata is "<full name or Player>;<placeable name>". An unmatched name is skipped
            // silently, whereas "moveTo" logs a warning.
            case "moveToPlaceable":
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

            // Metadata "in" or "out" runs a half-second fade as a coroutine on this component;
            // anything else only logs a warning.
            case "fade":
                System.Collections.IEnumerator fadeEnum = null;
                if (metadata == "in")
                {
                    fadeEnum = UIManager.instance.FadeIn(0.5f);
                }
                else if (metadata == "out")
                {
                    fadeEnum = UIManager.instance.FadeOut(0.5f);
                }
                else
                {
                    Debug.LogWarning("Invalid Fade Command");
                }
                if (fadeEnum != null)
                {
                    StartCoroutine(fadeEnum);
                }
                break;

            case "End":
                EndTutorial();
                break;
        }
    }
    private void onDialogueEndedHandler()
    {
    }

    private void onDialogueInstantlyEndedHandler()
    {
    }

    /// <summary>
    /// Unsubscribing first stops later dialogue messages from reaching this instance once the next
    /// cutscene takes over.
    /// </summary>
    private void EndTutorial()
    {
        Dialoguer.events.onMessageEvent -= onDialoguerMessageEvent;

        Welbevio.instance.TransitionToCutscene("Tutorial_Office");
    }
}
