
/*
 * Central game controller that loads team, specimen and period data, spawns characters for the
 * office and dig scenes, turns mouse input into movement, character switching and dig-area
 * selection, and tracks progress through an expedition. The expected order is InitGameManager to
 * register the singleton and bindings, then DeserializeData or LoadData to fill occupations,
 * specimens and periods, then SetGameManager for the loaded scene, then PlayGame or
 * StartExpedition to open input. Update reads _canGameInput and the active character's state each
 * frame and hands off to the selection methods, which share _startStack, _endStack and
 * _stacksInRange until EndAreaSelect clears them. Collected specimens go through
 * AddCollectedSpecimenAndCompleteActivity, which either ends the expedition or returns to normal
 * play.
 */
using DG.Tweening;
using InControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Random = UnityEngine.Random;

/// <summary>
/// Scene-level singleton reached through the static instance field; most other managers are also
/// used through their own static instance fields, so those must exist before these methods run.
/// </summary>
public class GameManager : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Paths handed to Extensions.DeserializeData; each JSON file must hold the keys the matching
    /// Deserialize method indexes, or the dictionary lookup throws.
    /// </summary>
    [SerializeField]
    private string                      _teamMemberJsonPath;
    [SerializeField]
    private string                      _specimenJsonPath;
    [SerializeField]
    private string                      _cutsceneJsonPath;
    [SerializeField]
    private string                      _periodJsonPath;

    /// <summary>
    /// Set by InitGameManager; later copies that call it destroy their own component instead of
    /// replacing this one.
    /// </summary>
    public static GameManager           instance;

    private Periods                     _progressedPeriod;
    /// <summary>
    /// maxMembers only sets the starting capacity; the list can still grow, and LoadSavedData,
    /// OverrideSelectedCharacters and SetTeamMembers replace it outright.
    /// </summary>
    private List<Character_Info>        _selectedCharacters = new List<Character_Info>(maxMembers);

    private CharacterActions            _characterActions;
    private AbstractCutscene            _cutsceneController;

    private bool                        _isMobile;
    private bool                        _tutorialComplete;

    [SerializeField]
    private Color[]                     _hairColors;
    [SerializeField]
    private Color[]                     _skinColors;
    [SerializeField]
    private Color[]                     _pantsColor;
    [SerializeField]
    private Color[]                     _shirtColor;
    [SerializeField]
    private Sprite[]                    _hairSprites;

    [SerializeField]
    private Character                   _characterPrefab;

    private List<Occupation>            _occupations;
    private List<Specimen>              _specimens;
    private List<PeriodInfo>            _periodInfo;

    /// <summary>
    /// Cleared at the start of each dig scene and filled with one entry per specimen name by
    /// AddCollectedSpecimenAndCompleteActivity.
    /// </summary>
    private List<Specimen>              _specimensCollectedInExpedition = new List<Specimen>();

    /// <summary>
    /// Team select produces this many candidates per occupation, so the pool size is occupations
    /// count times this value.
    /// </summary>
    [SerializeField]
    private int                         membersToCreatePerOccupation;

    private List<string>                _firstNamesM;
    private List<string>                _firstNamesF;
    private List<string>                _lastNames;

    public const int                    maxMembers = 2;


    //  Game Controls Vars
    private Vector3                     _lastClickPos;
    [SerializeField]
    private LayerMask                   _layerMask;

    /// <summary>
    /// Area-selection state: the start stack is the dig target picked on press, the end stack
    /// follows the pointer within range, and the range is the set of stacks currently highlighted.
    /// </summary>
    private Tile_Stack_DigSite          _startStack;
    private Tile_Stack_DigSite          _endStack;
    private Tile_Stack_DigSite[]        _stacksInRange;

    private bool                        _canSwitchCharacters;
    private bool                        _selectingArea;
    private bool                        _canGameInput;
    /// <summary>
    /// Touch that began the current area selection; -1 means no touch owns it.
    /// </summary>
    private int                         _digTouch = -1;

    #endregion

    #region Character Vars

    private Character                   _playerCharacter;
    private Character                   _activeCharacter;

    private List<Character>             _charactersInScene;

    #endregion

    #region Specimen Vars

    [SerializeField]
    private List<Sprite>                _floraSprites;
    [SerializeField]
    private List<Sprite>                _faunaSprites;
    [SerializeField]
    private List<Sprite>                _mineralSprites;
    #endregion

    #region Point Vars

    [SerializeField]
    private SpriteRenderer              _selectPointPrefab;

    private SpriteRenderer              _selectPoint;
    private Tile_Stack_DigSite          _currentHighlight;
    /// <summary>
    /// Scale given to the select point each time it is shown: full size in the office, half size on
    /// the dig site.
    /// </summary>
    private Vector3                     _selectScale;

    #endregion

    #region Input Vars

    /// <summary>
    /// Pointer position at the last press, compared on release so that only a click without
    /// movement sends a move order.
    /// </summary>
    private Vector3                     _firstMousePos;
    private Vector2                     _initTouchPos;

    #endregion

    /// <summary>
    /// Bounce sequence of the select point, kept so a new DisplaySelectPoint can kill the old one
    /// before it finishes.
    /// </summary>
    private Sequence                    _tweenSelect;


    #region Properties

    public Periods                      progressedPeriod                                { get { return _progressedPeriod; } }

    public CharacterActions             characterActions                                { get { return _characterActions; } }
    public AbstractCutscene             cutsceneController                              { get { return _cutsceneController; } }
    public bool                         isMobile                                        { get { return _isMobile; } }
    public bool                         tutorialComplete                                { get { return _tutorialComplete; } }
    public Color[]                      shirtColors                                     { get { return _shirtColor; } }
    public Color[]                      pantsColors                                     { get { return _pantsColor; } }
    public Color[]                      hairColors                                      { get { return _hairColors; } }
    public Color[]                      skinColors                                      { get { return _skinColors; } }
    public Sprite[]                     hairSprites                                     { get { return _hairSprites; } }

    public List<Character_Info>         selectedCharacters                              { get { return _selectedCharacters; } }

    public List<Occupation>             occupations                                     { get { return _occupations; } }
    public List<Specimen>               specimens                                       { get { return _specimens; } }

    public LayerMask                    clickLayerMask                                  { get { return _layerMask; } }
    /// <summary>
    /// Setting this also shows or hides the character-select UI, but only in the dig scene, since
    /// that UI belongs to the dig site.
    /// </summary>
    public bool                         canSwitchCharacters { get { return _canSwitchCharacters; } set
        {
            _canSwitchCharacters = value;

            if(Welbevio.sceneType == Welbevio.digScene)
            {
                UIManager.instance.digSiteUI.ToggleCharacterSelect(value);
            }
        }
    }

    public Character                    playerCharacter                                 { get { return _playerCharacter; } }
    public Character                    activeCharacter                                 { get { return _activeCharacter; } }

    public List<Character>              charactersInScene                               { get { return _charactersInScene; } }
    public List<Specimen>               specimensCollectedInExpedition                  { get { return _specimensCollectedInExpedition; } }

    #endregion


    #region GameManager

    //  Get the Completion Requirement For the specific specimen type
    public int completionRequirement(Specimen.Types type)
    {
        // Collected completeness of a type is divided by this value; for example two plants of
        // completeness 60 and 50 give 110 / 100 = 1.1, which counts as complete. Types not listed
        // here return 0.
        switch(type)
        {
            case Specimen.Types.Plant: return 100;
            case Specimen.Types.Animal: return 250;
            case Specimen.Types.Rock: return 100;
            default: return 0;
        }
    }

    /// <summary>
    /// Coroutine run once at startup; SaveManager.instance must already exist because the saved
    /// period is read here. The frame rate, sleep timeout, bindings and cursor settings are applied
    /// whichever branch the singleton check takes.
    /// </summary>
    public IEnumerator InitGameManager()
    {
        if(instance == null)
        {
            instance = this;
        }

        else
        {
            Destroy(this);
        }

        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        _characterActions = CharacterActions.CreateBindings();

        _progressedPeriod = SaveManager.instance.GetProgressedPeriod();

        Cursor.lockState = CursorLockMode.None;

        yield return null;
    }

    /// <summary>
    /// Builds the scene's characters for the given scene name; the character list and a fresh
    /// select point are created on every call, so call it once per scene load.
    /// </summary>
    public void SetGameManager(string sceneName)
    {
        _charactersInScene = new List<Character>();

        _selectPoint = Instantiate(_selectPointPrefab);
        _selectPoint.enabled = false;

        switch(sceneName)
        {
            case Welbevio.officeScene:
                {
                    // The office places only the saved player, at tile (4, 4).
                    if(LoadPlayer(WorldManager.instance.currentWorld.GetTileAt(new Vector2(4.0f, 4.0f))))
                    {
                        SetActiveCharacter(_playerCharacter);
                        _activeCharacter.SetCharacterState(Character.CharacterStates.Move, true);
                        _selectScale = Vector3.one;
                        _selectPoint.transform.localScale = _selectScale;

                        // In the office the setter changes only the flag, because the UI toggle is
                        // limited to the dig scene.
                        canSwitchCharacters = false;
                    }

                    else
                    {
                        Debug.Log("No Player!");
                    }
                }
                break;

            case Welbevio.digScene:
                {
                    // Clearing here keeps specimens from an earlier expedition out of this one's
                    // completion totals.
                    _specimensCollectedInExpedition.Clear();

                    //  Editing the initial tiles released for characters to grasp controls
                    Tile_Stack_DigSite startStack = (Tile_Stack_DigSite)WorldManager.instance.currentWorld.GetTileAt(new Vector2(0f, 0f));
                    // The starting top tiles are enabled so each character has a usable tile to
                    // stand on from the first frame.
                    startStack.topTile.Enable();

                    //  Load player and set as starting char
                    if(!LoadPlayer(startStack))
                    {
                        Debug.Log("No Player!");
                    }

                    //  Load other specified team members
                    for(int i = 0; i < _selectedCharacters.Count; ++i)
                    {
                        // Team members line up along y = 0 to the right of the player; with two
                        // selected members they take tiles (1, 0) and (2, 0).
                        Tile_Stack_DigSite startTileStack = (Tile_Stack_DigSite)WorldManager.instance.currentWorld.GetTileAt(new Vector2(i + 1.0f, 0.0f));
                        startTileStack.topTile.Enable();

                        Character character = SpawnCharacter(_selectedCharacters[i], startTileStack);
                        _charactersInScene.Add(character);
                    }

                    SetActiveCharacter(_playerCharacter);
                    _activeCharacter.SetCharacterState(Character.CharacterStates.Move, true);

                    // The select UI gets the player first, then the team in spawn order, matching
                    // the order of _charactersInScene.
                    UIManager.instance.digSiteUI.SetCharacterSelect(_charactersInScene.ToArray());

                    // The camera is placed three units above the active character so the character
                    // sits below the view centre.
                    CameraManager.instance.SetCameraPos(new Vector2(activeCharacter.transform.position.x, activeCharacter.transform.position.y + 3.0f));

                    _selectScale = new Vector3(0.5f, 0.5f, 0.5f);
                    _selectPoint.transform.localScale = _selectScale;

                    // Input stays closed until PlayGame or StartExpedition opens it.
                    _canGameInput = false;
                }
                break;
        }
    }

    /// <summary>
    /// Opens input and character switching together; the setter also shows the character-select UI
    /// on the dig site.
    /// </summary>
    public void PlayGame()
    {
        canSwitchCharacters = true;
        _canGameInput = true;
    }

    #endregion

    #region Data Deserialization
    /// <summary>
    /// Runs the three loaders one after another, each waiting for the previous to finish, and each
    /// saves what it parsed.
    /// </summary>
    public IEnumerator DeserializeData()
    {
        yield return StartCoroutine(DeserializeTeamInfo());
        yield return StartCoroutine(DeserializeArtifacts());
        yield return StartCoroutine(DeserializePeriodInfo());
    }

    /// <summary>
    /// Expects a "Periods" list whose entries hold "name", "period" and "color"; the period string
    /// must match a Periods member name or Enum.Parse throws, and the colour is read as a hex
    /// string.
    /// </summary>
    private IEnumerator DeserializePeriodInfo()
    {
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_periodJsonPath));

        yield return deserialize.coroutine;

        Dictionary<string, object> data = deserialize.result as Dictionary<string, object>;

        if(data != null)
        {
            List<object> periods = data["Periods"] as List<object>;
            _periodInfo = new List<PeriodInfo>();

            for(int i = 0; i < periods.Count; ++i)
            {
                Dictionary<string, object> periodData = periods[i] as Dictionary<string, object>;

                string periodName = periodData["name"] as string;
                string periodKey = periodData["period"] as string;
                Periods p = (Periods)Enum.Parse(typeof(Periods), periodKey);

                Color col = Extensions.HexToColor(periodData["color"] as string);

                _periodInfo.Add(new PeriodInfo(periodName, p, col));
            }

            //  SAVE
            SaveManager.instance.SavePeriodInfo(_periodInfo.ToArray());
        }

        else
        {
            Debug.LogError("Period Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Collects specimens in the order Plant, Animal, Rock; the JSON keys must match Specimen.Types
    /// member names because AddSpecimensOfType parses the key as the type.
    /// </summary>
    private IEnumerator DeserializeArtifacts()
    {
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_specimenJsonPath));

        yield return deserialize.coroutine;

        Dictionary<string, object> data = deserialize.result as Dictionary<string, object>;

        if(data != null)
        {
            _specimens = new List<Specimen>();

            _specimens.AddRange(AddSpecimensOfType(data, "Plant"));
            _specimens.AddRange(AddSpecimensOfType(data, "Animal"));
            _specimens.AddRange(AddSpecimensOfType(data, "Rock"));

            //  SAVE
            SaveManager.instance.SaveSpecimens(_specimens.ToArray());
        }

        else
        {
            Debug.LogError("Artifact Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Turns one typed list of entries into Specimen objects. Rarity is stored as a string and
    /// parsed with int.Parse, so a non-numeric value throws.
    /// </summary>
    private List<Specimen> AddSpecimensOfType(Dictionary<string, object> data, string type)
    {
        List<object> specimenEntries = data[type] as List<object>;
        List<Specimen> specimensOfType = new List<Specimen>();

        for(int i = 0; i < specimenEntries.Count; ++i)
        {
            Dictionary<string, object> specimenData = specimenEntries[i] as Dictionary<string, object>;

            string specimenName = specimenData["Name"] as string;
            string specimenDescription = specimenData["Description"] as string;
            int specimenRarity = int.Parse(specimenData["Rarity"] as string);
            string spriteName = specimenData["SpriteType"] as string;

            // An empty StartPeriod or EndPeriod string falls back to MiddlePermian instead of
            // being parsed.
            Periods startPeriod = Periods.MiddlePermian;
            string startIdentifier = specimenData["StartPeriod"] as string;
            if(startIdentifier != "")
            {
                startPeriod = (Periods)Enum.Parse(typeof(Periods), startIdentifier);
            }

            Periods endPeriod = Periods.MiddlePermian;
            string endIdentifier = specimenData["EndPeriod"] as string;
            if(endIdentifier != "")
            {
                endPeriod = (Periods)Enum.Parse(typeof(Periods), endIdentifier);
            }

            Specimen.Types t = (Specimen.Types)Enum.Parse(typeof(Specimen.Types), type);

            Specimen info = new Specimen(t, startPeriod, endPeriod, specimenName, specimenDescription, specimenRarity, spriteName);
            specimensOfType.Add(info);
        }

        return specimensOfType;
    }

    /// <summary>
    /// Looks up the sprite named "icon_" plus the specimen name in the list for its type; for
    /// example a Plant called Fern searches the flora sprites for "icon_Fern".
    /// </summary>
    public Sprite GetSpecimenSpriteBySpecimenName(string name, Specimen.Types type)
    {
        Sprite s = null;
        switch(type)
        {
            case Specimen.Types.Animal:
                {
                    s = _faunaSprites.Find(x => x.name == "icon_" + name);
                }
                break;

            case Specimen.Types.Plant:
                {
                    s = _floraSprites.Find(x => x.name == "icon_" + name);
                }
                break;

            case Specimen.Types.Rock:
                {
                    s = _mineralSprites.Find(x => x.name == "icon_" + name);
                }
                break;
        }

        // When nothing matches, the first fauna sprite is returned and a warning is logged, so
        // callers always receive a sprite as long as that list is not empty.
        if(s == null)
        {
            s = _faunaSprites[0];
            Debug.LogWarning("No Sprite Found For " + name);
        }

        return s;
    }

    /// <summary>
    /// Reads the male, female and last name lists plus the occupations; only the occupations are
    /// saved, which is why LoadData has to run this again.
    /// </summary>
    private IEnumerator DeserializeTeamInfo()
    {
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_teamMemberJsonPath));

        yield return deserialize.coroutine;

        Dictionary<string, object> data = deserialize.result as Dictionary<string, object>;

        if(data != null)
        {
            _firstNamesM = GetStringList(data, "FirstNames_M");
            _firstNamesF = GetStringList(data, "FirstNames_F");
            _lastNames = GetStringList(data, "LastNames");

            List<object> occupations = data["Occupations"] as List<object>;

            _occupations = new List<Occupation>();

            for(int i = 0; i < occupations.Count; ++i)
            {
                _occupations.Add(GetOccupationFromData(occupations[i] as Dictionary<string, object>));
            }

            //  SAVE
            SaveManager.instance.SaveOccupations(_occupations.ToArray());
        }

        else
        {
            Debug.LogError("Team Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Copies one JSON array into a string list; an entry that is not a string becomes null through
    /// the as cast.
    /// </summary>
    private List<string> GetStringList(Dictionary<string, object> data, string listName)
    {
        List<string> stringsFound = new List<string>();

        List<object> l = data[listName] as List<object>;

        for(int i = 0; i < l.Count; ++i)
        {
            stringsFound.Add(l[i] as string);
        }

        return stringsFound;
    }

    /// <summary>
    /// The occupation type is parsed from "occupationName", so each occupation's display name must
    /// equal an Occupation.Occupations member name.
    /// </summary>
    private Occupation GetOccupationFromData(Dictionary<string, object> data)
    {
        string name = data["occupationName"] as string;
        string description = data["occupationDescription"] as string;
        Occupation.Occupations t = (Occupation.Occupations)Enum.Parse(typeof(Occupation.Occupations), data["occupationName"] as string);
        Specimen.Types recoverableType = (Specimen.Types)Enum.Parse(typeof(Specimen.Types), data["recoverableType"] as string);

        //  Occupation Specific Stats
        float cameraSize = (float)(double)data["workCameraOrthographicSize"];
        int range = (int)(long)data["workSelectRange"];

        return new Occupation(name, description, t, recoverableType, cameraSize, range);
    }

    #endregion

    #region Save/Load Functions

    public IEnumerator LoadData()
    {
        // The name lists are not saved; team select needs them for a saved player without a team.
        yield return StartCoroutine(DeserializeTeamInfo());
        yield return StartCoroutine(LoadSavedData());
    }

    /// <summary>
    /// Runs after DeserializeTeamInfo in LoadData, so the saved occupations replace the ones just
    /// parsed while the name lists stay as parsed.
    /// </summary>
    private IEnumerator LoadSavedData()
    {
        _occupations = SaveManager.instance.LoadOccupations();
        _selectedCharacters = SaveManager.instance.SelectedTeamMembers();
        _specimens = SaveManager.instance.LoadSpecimens();
        _periodInfo = SaveManager.instance.LoadPeriodInfo();

        yield return null;
    }

    /// <summary>
    /// Keeps the caller's list itself, so later changes to that list show up here.
    /// </summary>
    public void OverrideSelectedCharacters(List<Character_Info> characters)
    {
        _selectedCharacters = characters;
    }

    /// <summary>
    /// These lookups return null when nothing matches, for example when no character in the scene
    /// recovers the given specimen type.
    /// </summary>
    public Occupation GetOccupationOfType(Occupation.Occupations occupationType)
    {
        return _occupations.Find(x => x.occupationType == occupationType);
    }

    public Character GetCharacterOfRecoveryType(Specimen.Types specimenType)
    {
        return _charactersInScene.Find(x => x.info.occupation.recoverableType == specimenType);
    }

    public PeriodInfo GetInfoOfPeriod(Periods period)
    {
        return _periodInfo.Find(x => x.period == period);
    }

    /// <summary>
    /// Builds random candidates for team select; for example 3 occupations with
    /// membersToCreatePerOccupation = 2 give 6 candidates, grouped by occupation.
    /// </summary>
    public List<Character_Info> GetTeamSelectMemebers()
    {
        List<Character_Info> characterInfo = new List<Character_Info>();

        for(int i = 0; i < _occupations.Count; ++i)
        {
            //  Create multiple members for each occuapation
            for(int j = 0; j < membersToCreatePerOccupation; ++j)
            {
                //  Random Pronouns Value
                Pronouns pronoun = (Pronouns)(int)Random.Range(1.0f, (int)(Enum.GetValues(typeof(Pronouns)).Cast<Pronouns>().Max()));
                //  Genderspecific values
                int gender = 0;
                List<string> firstNames = null;
                if(pronoun == Pronouns.He)
                {
                    firstNames = _firstNamesM;
                    gender = 1;
                }

                else if(pronoun == Pronouns.She)
                {
                    firstNames = _firstNamesF;
                    gender = 2;
                }

                else
                {
                    // Other pronouns draw from the male and female names together, and the gender
                    // value is picked at random as 1 or 2, since the integer Random.Range excludes
                    // its upper bound.
                    firstNames = new List<string>();
                    firstNames.AddRange(_firstNamesM);
                    firstNames.AddRange(_firstNamesF);

                    gender = Random.Range(1, 3);
                }

                //  Clothes and character segments
                Color pants = _pantsColor[Random.Range(0, _pantsColor.Length)];
                Color shirt = _shirtColor[Random.Range(0, _shirtColor.Length)];
                // Only even hair indices are picked; with 6 hair sprites, Random.Range(0, 3) gives
                // 0, 1 or 2, which becomes 0, 2 or 4.
                int hair = Random.Range(0, _hairSprites.Length / 2) * 2;    //  Need to use the front facing hair which is in main sprite

                Character_Info info = new Character_Info(firstNames[Random.Range(0, firstNames.Count)], _lastNames[Random.Range(0, _lastNames.Count)],
                _occupations[i], Pronouns.They, _hairColors[Random.Range(0, _hairColors.Length)], _skinColors[Random.Range(0, _skinColors.Length)],
                shirt, pants, gender, hair);

                characterInfo.Add(info);
            }
        }

        return characterInfo;
    }

    #endregion

    #region Character Setup

    //  Function to load the player character
    private bool LoadPlayer(Tile startTile)
    {
        Character_Info playerInfo = SaveManager.instance.LoadTeamMember("player");

        if(playerInfo != null)
        {
            Character player = SpawnCharacter(playerInfo, startTile);

            _charactersInScene.Add(player);
            _playerCharacter = player;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates a character at the origin and then moves it onto the given tile. It does not add the
    /// character to _charactersInScene, so callers must do that.
    /// </summary>
    public Character SpawnCharacter(Character_Info characterInfo, Tile startTile)
    {
        Character character = Instantiate(_characterPrefab, Vector3.zero, Quaternion.identity);

        character.SetCharacter(characterInfo);
        character.SetScenePosition(startTile);

        return character;
    }

    /// <summary>
    /// Saves each member under "SelectedTeamMember" plus its index, for example
    /// "SelectedTeamMember0" and "SelectedTeamMember1", in array order.
    /// </summary>
    public void SetTeamMembers(Character_Info[] members)
    {
        _selectedCharacters = members.ToList();

        for(int i = 0; i < members.Length; ++i)
        {
            SaveManager.instance.SaveTeamMember(members[i], "SelectedTeamMember" + i);
        }
    }

    #endregion

    #region Dig Site/Expedition Functions

    public void StartExpedition()
    {
        _canGameInput = true;
    }

    /// <summary>
    /// A specimen whose name is already in the list is not added again, but the end check still
    /// runs, which also closes the recovery activity when the expedition continues.
    /// </summary>
    public void AddCollectedSpecimenAndCompleteActivity(Specimen specimen)
    {
        if(_specimensCollectedInExpedition.Find(x => x.name == specimen.name) == null)
        {
            _specimensCollectedInExpedition.Add(specimen);
        }

        CheckEndExpedition();
    }

    /// <summary>
    /// The expedition ends only when all three types reach their requirement and the progressed
    /// period is not Complete; otherwise play returns to the game panel.
    /// </summary>
    private void CheckEndExpedition()
    {
        bool plants = CheckSpecimenTypeComplete(Specimen.Types.Plant);
        bool animals = CheckSpecimenTypeComplete(Specimen.Types.Animal);
        bool rocks = CheckSpecimenTypeComplete(Specimen.Types.Rock);

        if(plants && animals && rocks && progressedPeriod != Periods.Complete)
        {
            EndExpedition();
        }

        else
        {
            EndActivity();
        }
    }

    /// <summary>
    /// Sums the completeness of collected specimens of one type against the requirement, and
    /// updates that type's progress bar on every call as a side effect.
    /// </summary>
    private bool CheckSpecimenTypeComplete(Specimen.Types type)
    {
        int completion = 0;
        List<Specimen> specimensOfType = _specimensCollectedInExpedition.FindAll(x => x.type == type);

        for(int i = 0; i < specimensOfType.Count; ++i)
        {
            completion += specimensOfType[i].completeness;
        }

        float percComplete = (float)completion / (float)completionRequirement(type);

        UIManager.instance.digSiteUI.digProgress.UpdateProgressBar(percComplete, type);

        if(percComplete >= 1.0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Closes input and kills every tween on each character's transform, which stops any movement
    /// or jump still playing, before showing the completion panel.
    /// </summary>
    private void EndExpedition()
    {
        _canGameInput = false;

        //  Stop all dig site animations
        for(int i = 0; i < _charactersInScene.Count; ++i)
        {
            _charactersInScene[i].transform.DOKill();
        }

        UIManager.instance.digSiteUI.EnablePanel(UI_DigSite.PanelStates.Complete);
    }

    /// <summary>
    /// Saves the full specimen list and then leaves the dig scene: through the post-dig cutscene
    /// unless all periods are complete, in which case it goes straight to the office.
    /// </summary>
    public void CompleteExpedition()
    {
        //  Save Artifact Info here
        SaveManager.instance.SaveSpecimens(_specimens.ToArray());

        if(_progressedPeriod != Periods.Complete)
        {
            Welbevio.instance.TransitionToCutscene("PostDig_Office");
        }

        else
        {
            Welbevio.instance.TransitionScene(Welbevio.officeScene);
        }
    }
    
    /// <summary>
    /// Advances to the next Periods value, clamped to the last member index, and saves the result
    /// even when it was already Complete.
    /// </summary>
    public void ProgressPeriod()
    {
        if(_progressedPeriod != Periods.Complete)
        {
            _progressedPeriod = (Periods)Mathf.Clamp((int)_progressedPeriod + 1, 0, Enum.GetNames(typeof(Periods)).Length - 1);
        }

        SaveManager.instance.SaveProgressedPeriod(_progressedPeriod);
    }

    public void SetProgressedPeriod(Periods period)
    {
        _progressedPeriod = period;
        SaveManager.instance.SaveProgressedPeriod(period);
    }

    /// <summary>
    /// Lets other code pause or resume all input handled in Update.
    /// </summary>
    public void ToggleGameInput(bool val)
    {
        _canGameInput = val;
    }

    #endregion

    #region Recovery

    /// <summary>
    /// Makes the character active if needed and puts it into Recover, which blocks switching
    /// through CheckCanSwitchCharacters. The panel receives the specimen before it is removed from
    /// the world list and recycled.
    /// </summary>
    public void PlayActivity(Character character, Placeable_Specimen specimen)
    {
        if(character != _activeCharacter)
        {
            SetActiveCharacter(character);
        }

        SetActiveCharacterState(Character.CharacterStates.Recover);

        UIManager.instance.digSiteUI.activityPanel.SetActivity(specimen.specimen);
        UIManager.instance.digSiteUI.EnablePanel(UI_DigSite.PanelStates.Recovery);

        UIManager.instance.digSiteUI.activityPanel.SetRecovered(specimen);

        //  Remove specimen from the field and recycle it
        WorldManager.instance.digSiteWorld.specimensInScene.Remove(specimen);
        specimen.Recycle();
    }

    /// <summary>
    /// Returns to the game panel and puts the active character back in Move, which allows switching
    /// again.
    /// </summary>
    private void EndActivity()
    {
        UIManager.instance.digSiteUI.EnablePanel(UI_DigSite.PanelStates.Game);
        SetActiveCharacterState(Character.CharacterStates.Move);
    }

    #endregion

    #region Input

    /// <summary>
    /// Per-frame input. While input is open and the active character is not working, Move handles
    /// hovering and click-to-move, Select handles press, drag and release of a dig area, and any
    /// press may also switch characters. While input is closed, the recovery activity is polled
    /// instead.
    /// </summary>
    private void Update()
    {
        if(_canGameInput)
        {
            if(_activeCharacter != null && !_activeCharacter.working)
            {
                //  Move controls
                switch(_activeCharacter.state)
                {
                    case Character.CharacterStates.Move:
                        {
                            #region PC
                            if(Welbevio.sceneType == Welbevio.digScene)
                            {
                                // A ray with zero direction hits only what is under the pointer,
                                // so this acts as a point test against the click layer mask.
                                RaycastHit2D hit = Physics2D.Raycast(CameraManager.instance.mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, instance.clickLayerMask);
                                if(hit.collider != null && !UICamera.isOverUI)
                                {
                                    if(hit.transform.gameObject.layer == LayerMask.NameToLayer("FloorTile"))
                                    {
                                        Tile_DigSite tile = hit.transform.GetComponent<Tile>() as Tile_DigSite;

                                        // The highlight is changed only when the pointer reaches a
                                        // different stack, so the previous one is switched off
                                        // once and not on every frame.
                                        if(_currentHighlight != tile.stack)
                                        {
                                            if(_currentHighlight != null)
                                            {
                                                _currentHighlight.DisableMouseOverSelection();
                                            }

                                            tile.stack.EnableMouseOverSelection();
                                            _currentHighlight = tile.stack;
                                        }
                                    }
                                }

                                else
                                {
                                    // Clears the highlight when the pointer leaves the floor or
                                    // moves over UI.
                                    if(_currentHighlight != null)
                                    {
                                        _currentHighlight.DisableMouseOverSelection();
                                        _currentHighlight = null;
                                    }
                                }
                            }
                            #endregion

                            #region Common

                            if(_characterActions.Action.WasPressed)
                            {
                                _firstMousePos = Input.mousePosition;
                            }

                            // A press and release at the same pointer position count as a click;
                            // any drag between them cancels the move order.
                            if(_characterActions.Action.WasReleased && Input.mousePosition == _firstMousePos)
                            {
                                _activeCharacter.MoveCharacter(CameraManager.instance.mainCamera.ScreenToWorldPoint(Input.mousePosition));
                            }

                            #endregion
                        }
                        break;

                    case Character.CharacterStates.Select:
                        {
                            // The first press starts a selection only on a valid dig target; after
                            // that the area follows the pointer every frame until release.
                            if(_selectingArea)
                            {
                                SelectArea(Input.mousePosition);

                                if(_characterActions.Action.WasReleased)
                                {
                                    EndAreaSelect();
                                }
                            }

                            else
                            {
                                if(_characterActions.Action.WasPressed)
                                {
                                    CheckStartAreaSelect(Input.mousePosition);
                                }
                            }
                        }
                        break;
                }
            }

            //  Switch active characters
            if(canSwitchCharacters)
            {
                if(_characterActions.Action.WasPressed)
                {
                    CheckActiveCharacter(CameraManager.instance.mainCamera.ScreenToWorldPoint(Input.mousePosition));
                }
            }
        }

        else
        {
            // Runs only while a Recover activity is still incomplete and the character is not
            // working.
            if(_activeCharacter != null && !_activeCharacter.working && _activeCharacter.state == Character.CharacterStates.Recover && !UIManager.instance.digSiteUI.activityPanel.activity.complete)
            {
                UIManager.instance.digSiteUI.activityPanel.activity.CheckActivity();
            }
        }
    }

    /// <summary>
    /// Does nothing when the character is already active. The previous character is still in
    /// _activeCharacter while its highlights are cleared and its job sprite is greyed out, which is
    /// why the field is assigned last.
    /// </summary>
    public void SetActiveCharacter(Character character)
    {
        if(character != _activeCharacter)
        {
            UIManager.instance.SetCharacterUI(character);

            CameraManager.instance.GoToSceneZoom();
            DisableSelectPoint();

            if(WorldManager.instance.currentWorld == WorldManager.instance.digSiteWorld)
            {
                Tile_DigSite cTile = (Tile_DigSite)character.currentTile;
                // Shows the specimens of the type this character's occupation recovers around the
                // stack it stands on.
                WorldManager.instance.digSiteWorld.DisplayArtifacts(character.info.occupation.recoverableType, cTile.stack);

                character.jobSprite.color = Color.white;
            }

            character.KillMoveTween();
            // The jump is made in place at the current position, with a height of 0.7, two bounces
            // and 0.5 seconds, after any movement tween is stopped.
            character.transform.DOJump(character.transform.position, 0.7f, 2, 0.5f).SetEase(Ease.Linear).Play();

            character.SetCharacterState(Character.CharacterStates.Move, true);

            if(Welbevio.sceneType == Welbevio.digScene)
            {
                if(_activeCharacter != null)
                {
                    _activeCharacter.ToggleDiggableTileHighlights(false);
                    _activeCharacter.jobSprite.color = new Color32(80, 80, 80, 255);
                }

                character.ToggleDiggableTileHighlights(true);
                CameraManager.instance.MoveToPoint(character.transform.position, CameraManager.CameraSpeeds.VeryFast);
            }

            _activeCharacter = character;
        }
    }

    /// <summary>
    /// Only in MainGameplay: Move and Work allow switching, while Select and Recover block it so a
    /// selection or activity is not left half done. In other stages the flag is left as it is.
    /// </summary>
    public void CheckCanSwitchCharacters()
    {
        Character.CharacterStates state = activeCharacter.state;

        if(Welbevio.gameStage == GameStages.MainGameplay)
        {
            switch(state)
            {
                case Character.CharacterStates.Move:
                    {
                        canSwitchCharacters = true;
                    }
                    break;

                case Character.CharacterStates.Select:
                    {
                        canSwitchCharacters = false;
                    }
                    break;

                case Character.CharacterStates.Work:
                    {
                        canSwitchCharacters = true;
                    }
                    break;

                case Character.CharacterStates.Recover:
                    {
                        canSwitchCharacters = false;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Every state change goes through here so that the switching rule and the character UI stay in
    /// step with the new state.
    /// </summary>
    public void SetActiveCharacterState(Character.CharacterStates state)
    {
        _activeCharacter.SetCharacterState(state, true);

        CheckCanSwitchCharacters();
        UIManager.instance.SetCharacterUI(_activeCharacter);
    }

    /// <summary>
    /// Switches to a character only when the hit object is on the Player layer and the pointer is
    /// not over UI.
    /// </summary>
    private void CheckActiveCharacter(Vector3 pos)
    {
        RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, Mathf.Infinity, _layerMask);

        if(hit.collider != null)
        {
            if(!UICamera.isOverUI)
            {
                if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Player"))
                {
                    Character character = hit.transform.GetComponent<Character>();
                    
                    if(character != _activeCharacter)
                    {
                        SetActiveCharacter(character);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops the select point from 10 units above the target to the target with a bounce over 0.75
    /// seconds. The sorting order follows depth during the tween; for example z = 0.5 gives -50 +
    /// 10 = -40.
    /// </summary>
    public void DisplaySelectPoint(Vector3 pos)
    {
        _selectPoint.transform.position = new Vector3(pos.x, pos.y + 10.0f, pos.z);
        _selectPoint.transform.localScale = _selectScale;
        _selectPoint.enabled = true;

        if(_tweenSelect != null)
        {
            _tweenSelect.Kill();
        }

        _tweenSelect = DOTween.Sequence();

        _tweenSelect.OnUpdate(delegate
        {
            _selectPoint.sortingOrder = -Mathf.RoundToInt(_selectPoint.transform.position.z * 100.0f) + 10;
        });

        _tweenSelect.Insert(0.0f, _selectPoint.transform.DOMove(pos, 0.75f).SetEase(Ease.OutBounce));
        _tweenSelect.Play();
    }

    public void DisableSelectPoint()
    {
        _selectPoint.enabled = false;
    }

    #endregion

    #region Area Selection

    /// <summary>
    /// A dig can start only on a stack connected to the character's stack, exactly one level higher
    /// and not the tile the character stands on. The character faces BottomLeft when the target has
    /// a larger y or smaller x; from (3, 3), target (3, 4) faces BottomLeft and target (4, 3) faces
    /// BottomRight.
    /// </summary>
    private void CheckStartAreaSelect(Vector3 pos)
    {
        Tile_Stack_DigSite tStack = WorldManager.instance.digSiteWorld.GetDigPoint(CameraManager.instance.mainCamera.ScreenToWorldPoint(pos), true);
        Tile_DigSite cTile = (Tile_DigSite)_activeCharacter.currentTile;

        if(tStack != null && cTile.stack.connections.Contains(tStack) && cTile.stack.height + 1 == tStack.height && tStack.topTile != _activeCharacter.currentTile)
        {
            if(tStack.tPos.y > _activeCharacter.currentTile.tPos.y || tStack.tPos.x < _activeCharacter.currentTile.tPos.x)
            {
                _activeCharacter.art.SetSpriteDirection(IsoDirections.BottomLeft);
            }

            else
            {
                _activeCharacter.art.SetSpriteDirection(IsoDirections.BottomRight);
            }

            StartAreaSelect(tStack);
        }
    }

    /// <summary>
    /// Same checks as the pointer version, and it also records which touch started the selection.
    /// </summary>
    private void CheckStartAreaSelect(Vector3 pos, int touchID)
    {
        Tile_Stack_DigSite tStack = WorldManager.instance.digSiteWorld.GetDigPoint(CameraManager.instance.mainCamera.ScreenToWorldPoint(pos), true);
        Tile_DigSite cTile = (Tile_DigSite)_activeCharacter.currentTile;

        if(tStack != null && cTile.stack.connections.Contains(tStack) && cTile.stack.height + 1 == tStack.height && tStack.topTile != _activeCharacter.currentTile)
        {
            if(tStack.tPos.y > _activeCharacter.currentTile.tPos.y || tStack.tPos.x < _activeCharacter.currentTile.tPos.x)
            {
                _activeCharacter.art.SetSpriteDirection(IsoDirections.BottomLeft);
            }

            else
            {
                _activeCharacter.art.SetSpriteDirection(IsoDirections.BottomRight);
            }

            StartAreaSelect(tStack);
            _digTouch = touchID;
        }
    }

    /// <summary>
    /// Hides the character's diggable-tile highlights while the area is chosen and marks the
    /// selection as started.
    /// </summary>
    private void StartAreaSelect(Tile_Stack_DigSite startStack)
    {
        _activeCharacter.ToggleDiggableTileHighlights(false);
        _startStack = startStack;
        _selectingArea = true;
    }

    /// <summary>
    /// Work is given to the character only when a range was built; the zoom reset and clearing of
    /// highlights happen before PerformWork gets the stacks.
    /// </summary>
    private void EndAreaSelect()
    {
        _selectingArea = false;
        _digTouch = -1;

        DisableSelectPoint();

        if(_stacksInRange != null)
        {
            CameraManager.instance.GoToSceneZoom();

            for(int i = 0; i < _stacksInRange.Length; ++i)
            {
                _stacksInRange[i].DisableDiggableSelection();
            }

            _activeCharacter.PerformWork(_stacksInRange.ToArray());
        }

        // The next selection starts afresh, so it never works the stacks of this one.
        _endStack = null;
        _stacksInRange = null;
    }

    /// <summary>
    /// Keeps the end stack within gridRange of the start on each axis by snapping any axis that
    /// reaches the limit to start plus or minus gridRange. With workSelectRange 3 (gridRange 2) and
    /// start (5, 5), pointer (9, 6) gives end (7, 6), pointer (6, 9) gives (6, 7), pointer (9, 9)
    /// gives (7, 7), and pointer (4, 4) stays (4, 4).
    /// </summary>
    private void SelectArea(Vector3 pos)
    {
        //  Base selection grid on character given range
        int gridRange = _activeCharacter.info.occupation.workSelectRange - 1;

        Tile_Stack_DigSite tStack = WorldManager.instance.digSiteWorld.GetDigPoint(CameraManager.instance.mainCamera.ScreenToWorldPoint(pos), false);
        Tile_Stack_DigSite lastStack = _endStack;

        if(tStack != null)
        {
            if(Mathf.Abs(tStack.tPos.x - _startStack.tPos.x) < gridRange)
            {
                if(Mathf.Abs(tStack.tPos.y - _startStack.tPos.y) < gridRange)
                {
                    _endStack = tStack;
                }

                else
                {
                    int offset = 0;

                    if(tStack.tPos.y < _startStack.tPos.y)
                    {
                        offset = (int)_startStack.tPos.y - gridRange;
                    }

                    else
                    {
                        offset = (int)_startStack.tPos.y + gridRange;
                    }

                    _endStack = (Tile_Stack_DigSite)WorldManager.instance.digSiteWorld.GetTileAt(new Vector2((int)tStack.tPos.x, offset));
                }
            }

            else
            {
                if(Mathf.Abs(tStack.tPos.y - _startStack.tPos.y) < gridRange)
                {
                    int offset = 0;

                    if(tStack.tPos.x < _startStack.tPos.x)
                    {
                        offset = (int)_startStack.tPos.x - gridRange;
                    }

                    else
                    {
                        offset = (int)_startStack.tPos.x + gridRange;
                    }

                    _endStack = (Tile_Stack_DigSite)WorldManager.instance.digSiteWorld.GetTileAt(new Vector2(offset, (int)tStack.tPos.y));
                }

                else
                {
                    int xOffset = 0;
                    int yOffset = 0;
                    if(tStack.tPos.x < _startStack.tPos.x)
                    {
                        xOffset = (int)_startStack.tPos.x - gridRange;
                    }

                    else
                    {
                        xOffset = (int)_startStack.tPos.x + gridRange;
                    }

                    if(tStack.tPos.y < _startStack.tPos.y)
                    {
                        yOffset = (int)_startStack.tPos.y - gridRange;
                    }

                    else
                    {
                        yOffset = (int)_startStack.tPos.y + gridRange;
                    }

                    _endStack = (Tile_Stack_DigSite)WorldManager.instance.digSiteWorld.GetTileAt(new Vector2(xOffset, yOffset));
                }
            }

            // Redraws only when the end stack changes; the old range is switched off before the
            // new one is built.
            if(_endStack != lastStack)
            {
                _selectPoint.enabled = true;

                // The select point sorts from the end tile's depth with +20, placing it above
                // tiles drawn at the +10 offset of DisplaySelectPoint.
                _selectPoint.sortingOrder = -Mathf.RoundToInt(_endStack.topTile.transform.position.z * 100.0f) + 20;
                _selectPoint.transform.position = new Vector3(_endStack.topTile.transform.position.x, _endStack.topTile.transform.position.y + _endStack.topTile.col.offset.y + 0.5f, _endStack.topTile.transform.position.z);

                if(_stacksInRange != null)
                {
                    //  Disable all other blocks
                    for(int i = 0; i < _stacksInRange.Length; ++i)
                    {
                        _stacksInRange[i].DisableDiggableSelection();
                    }
                }

                Tile_Stack_DigSite[] stacksInRange = WorldManager.instance.digSiteWorld.GetTileStackRange(_startStack, _endStack, true);

                // When no range is returned, the previous range is kept and highlighted again, so
                // the selection never shrinks to nothing mid-drag.
                if(stacksInRange != null)
                {
                    _stacksInRange = stacksInRange;
                }

                //  Find tiles from each other to shows selection
                EnableSelectedBlocks(_stacksInRange);
            }
        }
    }

    /// <summary>
    /// Switches on diggable selection for each stack in the range; a null range does nothing.
    /// </summary>
    private void EnableSelectedBlocks(Tile_Stack_DigSite[] stacksInRange)
    {
        if(stacksInRange != null)
        {
            for(int i = 0; i < stacksInRange.Length; ++i)
            {
                stacksInRange[i].EnableDiggableSelection();
            }
        }
    }

    #endregion
}
