/*
 * Runs the game's top-level flow as a persistent singleton: it finds the save, game, UI, world and
 * camera managers, initialises them one after another, loads or creates save data and shows the
 * title screen. Later it moves between scenes through an intermediate Loading scene, fading the UI
 * out and in, and records the game stage and last cutscene in the save manager so a later start
 * can resume. Gameplay scenes and cutscenes use separate loaders that hand control to the new
 * scene differently.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using InControl;

/// <summary>
/// Main class of the game. Oversees managers and scenes.
/// </summary>
public class Welbevio : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; a newer copy destroys the older copy's GameObject and takes over, so this
    /// points at the most recently awoken object.
    /// </summary>
    public static Welbevio instance;

    private GameManager     _gameManager;
    private UIManager       _uiManager;
    private WorldManager    _worldManager;
    private CameraManager   _cameraManager;
    private SaveManager     _saveManager;

    /// <summary>
    /// When unchecked, Awake skips manager initialisation, so StartGame and the title screen never
    /// run from this object.
    /// </summary>
    [SerializeField]
    private bool            _init;

    /// <summary>
    /// Forces fresh deserialized data in StartGame, and makes the first StartClicked call return
    /// false and clear the flag.
    /// </summary>
    [SerializeField]
    private bool            _resetData;

    /// <summary>
    /// Asynchronous variable for loading/unloading
    /// </summary>
    private AsyncOperation  _loadAsync;
    private AsyncOperation  _unloadAsync;

    /// <summary>
    /// Scene name for detection
    /// </summary>
    public static string sceneType;

    /// <summary>
    /// Current scene name
    /// </summary>
    private string _currentScene;
    public const string officeScene = "Office";
    public const string digScene = "DigSite";
    public const string startScene = "Start";

    /// <summary>
    /// The current stage in the game
    /// </summary>
    public static GameStages gameStage;

    /// <summary>
    /// Setup behaviour
    /// </summary>
    private void Awake()
    {
        // Singleton
        if (!instance) instance = this;
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }

        // Initialisation
        DontDestroyOnLoad(transform);
        sceneType = SceneManager.GetActiveScene().name;
        _saveManager = GetComponent<SaveManager>();
        _gameManager = GetComponent<GameManager>();
        _worldManager = GetComponent<WorldManager>();
        _uiManager = GetComponent<UIManager>();
        // The camera manager lives on the main camera rather than on this object, so it is looked
        // up there.
        _cameraManager = Camera.main.GetComponent<CameraManager>();
        _uiManager.overallUI.gameObject.SetActive(true);

        // Initialise Managers
        if (_init)
        {
            StartCoroutine(InitManagers());
        }
    }

    /// <summary>
    /// Popuilate the classes
    /// </summary>
    /// <returns>Waits for all classes to be populated</returns>
    IEnumerator InitManagers()
    {
        // Managers initialise strictly in order, each awaited before the next; a missing one only
        // clears ready and is logged, the rest still initialise, and StartGame runs only if all
        // five were found.
        bool ready = true;

        if (_saveManager != null)
        {
            yield return StartCoroutine(_saveManager.InitSaveManager());
        }
        else
        {
            ready = false;
            Debug.Log("Save Manager Not Found");
        }

        if (_gameManager != null)
        {
            yield return StartCoroutine(_gameManager.InitGameManager());
        }
        else
        {
            ready = false;
            Debug.Log("Game Manager Not Found");
        }

        if (_uiManager != null)
        {
            yield return StartCoroutine(_uiManager.InitUIManager());
        }
        else
        {
            ready = false;
            Debug.Log("UI Manager Not Found");
        }

        if(_worldManager != null)
        {
            yield return StartCoroutine(_worldManager.InitWorldManager());
        }
        else
        {
            ready = false;
            Debug.Log("World Manager Not Found");
        }

        if (_cameraManager != null)
        {
            yield return StartCoroutine(_cameraManager.InitCameraManager());
        }
        else
        {
            ready = false;
            Debug.Log("Camera Manager Not Found");
        }

        if (ready)
        {
            StartCoroutine(StartGame());
        }
    }

    IEnumerator StartGame()
    {
        // The stage is read before any data is loaded; StartClicked later uses it to choose where
        // to resume.
        gameStage = _saveManager.GetGameStage();

        // No saved player, or a forced reset, takes the fresh path: default data is deserialized
        // and MiddlePermian is saved as the progressed period; otherwise saved data is loaded.
        if (!_saveManager.PlayerExists() || _resetData)
        {
            yield return _gameManager.DeserializeData();
            yield return _worldManager.DeserializeData();
            SaveManager.instance.SaveProgressedPeriod(Periods.MiddlePermian);
        }
        else
        {
            yield return _gameManager.LoadData();
            yield return _worldManager.LoadData();
        }

        _uiManager.SetUIManager(startScene);
        UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Title);
        StartCoroutine(_uiManager.FadeIn(0.5f));
    }

    /// <summary>
    /// Check saves and loads the scene
    /// </summary>
    /// <returns>True if a scene should be loaded</returns>
    public bool StartClicked()
    {
        // A pending reset consumes this one click without loading a scene, so the next click
        // proceeds normally.
        if (_resetData)
        {
            _resetData = false;
            return false;
        }

        if (_saveManager.PlayerExists())
        {
            Debug.Log(gameStage);

            // Cutscene resumes the saved last cutscene, MainGameplay goes to the office, and None
            // returns false; a stage with no case here returns true without starting a transition.
            switch (gameStage)
            {
                case GameStages.Cutscene:
                    TransitionToCutscene(SaveManager.instance.GetLastCutscene());
                    break;
                case GameStages.MainGameplay:
                    TransitionScene(officeScene);
                    break;
                case GameStages.None:
                    return false;
            }

            return true;
        }

        return false;
    }

    IEnumerator LoadScene(string sceneName, bool start)
    {
        // Running tweens are stopped before the fade and the single-mode load that replaces the
        // old scene's objects.
        DOTween.KillAll();

        // Current scene
        string prevScene = SceneManager.GetActiveScene().name;

        yield return _uiManager.FadeOut(0.33f);
        UnloadSceneSystems(prevScene);

        // Load loading scene
        _loadAsync = null;
        _loadAsync = SceneManager.LoadSceneAsync("Loading", LoadSceneMode.Single);
        _loadAsync.allowSceneActivation = true;

        // Load until complete
        yield return _loadAsync;
        // Holds the Loading scene on screen for at least one second after it activates.
        yield return new WaitForSeconds(1f);

        // Load scene
        _loadAsync = null;
        _loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        _loadAsync.allowSceneActivation = true;

        // Load until complete
        yield return _loadAsync;

        sceneType = sceneName;
        _currentScene = sceneName;
        // Only a non-start scene loaded with start true sets the stage to MainGameplay, points
        // each manager at the scene, fades in and saves the stage.
        if(start && sceneName != startScene)
        {
            gameStage = GameStages.MainGameplay;
            SetSceneSystems(sceneName);
            StartCoroutine(StartScene());
            _saveManager.SaveGameStage(gameStage);
        }
        else
            Destroy(gameObject);
    }

    IEnumerator LoadCutscene(string sceneName)
    {
        DOTween.KillAll();

        // Current scene
        string prevScene = SceneManager.GetActiveScene().name;

        yield return _uiManager.FadeOut(0.33f);
        UnloadSceneSystems(prevScene);

        // Load loading scene
        _unloadAsync = null;
        _loadAsync = SceneManager.LoadSceneAsync("Loading", LoadSceneMode.Single);
        _loadAsync.allowSceneActivation = true;

        // Load until complete
        yield return _loadAsync;
        yield return new WaitForSeconds(1f);

        // Load scene
        _loadAsync = null;
        _loadAsync = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        _loadAsync.allowSceneActivation = true;

        // Load until complete
        yield return _loadAsync;

        // Unlike LoadScene, managers are not reconfigured; the cutscene name is saved so
        // StartClicked can resume it, and the cutscene component drives the scene.
        _currentScene = sceneName;
        SaveManager.instance.SetLastCutscene(_currentScene);
        gameStage = GameStages.Cutscene;
        StartCoroutine(StartCutscene(sceneName));
        _saveManager.SaveGameStage(gameStage);
    }

    public void TransitionToCutscene(string scene)
    {
        StartCoroutine(LoadCutscene(scene));
    }

    public void TransitionScene(string sceneName)
    {
        StartCoroutine(LoadScene(sceneName, true));
    }

    IEnumerator StartScene()
    {
        yield return _uiManager.FadeIn(0.33f);
        _uiManager.currentUI.StartUI();
        _gameManager.PlayGame();
    }

    IEnumerator StartCutscene(string sceneName)
    {
        // The component is found by name on the SceneManagers object: a cutscene scene named Intro
        // needs a Cutscene_Intro component derived from AbstractCutscene, and its own sceneType
        // replaces the scene name.
        AbstractCutscene scene = (AbstractCutscene)GameObject.Find("SceneManagers").GetComponent("Cutscene_" + sceneName);
        sceneType = scene.sceneType;
        yield return scene.LoadCutscene();
        yield return _uiManager.FadeIn(1f);
        scene.PlayCutscene();
    }

    /// <summary>
    /// Unload the UI of a scene
    /// </summary>
    /// <param name="scene">Scene to unload</param>
    private void UnloadSceneSystems(string scene)
    {
        _uiManager.UnloadUI(scene);
    }

    /// <summary>
    /// Set scene systems to gameplay
    /// </summary>
    /// <param name="scene">Scene to set to</param>
    public void SetSceneSystems(string scene)
    {
        // LoadScene calls this before StartScene, so every manager is set for the scene before the
        // UI and game are started.
        _uiManager.SetUIManager(scene);
        _cameraManager.SetCameraManager(scene);
        _worldManager.SetWorldManager(scene);
        _gameManager.SetGameManager(scene);
    }
}
