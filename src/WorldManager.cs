using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the locations and their dig sites from the location data file, remembers the dig site
/// picked for the next expedition and builds the world of each gameplay scene.
/// </summary>
public class WorldManager : MonoBehaviour
{
    #region Variables

    [SerializeField]
    private string                      _locationJsonPath;

    public static WorldManager          instance;

    private List<Location>              _locations = new List<Location>();
    private DigSite                     _selectedDigSite;

    private AbstractWorld               _currentWorld;
    private World_DigSite               _digSiteWorld;

    #endregion

    #region Properties

    public List<Location>               locations                                       { get { return _locations; } }
    public DigSite                      selectedDigSite                                 { get { return _selectedDigSite; } }

    /// <summary>
    /// The world of the loaded gameplay scene, office or dig site.
    /// </summary>
    public AbstractWorld                currentWorld                                    { get { return _currentWorld; } }
    /// <summary>
    /// The last dig site world built; it equals currentWorld only while in a dig site.
    /// </summary>
    public World_DigSite                digSiteWorld                                    { get { return _digSiteWorld; } }

    #endregion

    #region WorldManager

    /// <summary>
    /// Keeps the first instance as the singleton; a later duplicate has only this component
    /// destroyed.
    /// </summary>
    public IEnumerator InitWorldManager()
    {
        if(instance == null)
        {
            instance = this;
        }

        else
        {
            Destroy(this);
        }

        yield return null;
    }

    /// <summary>
    /// Finds the scene's world and builds it. The world is stored before it is built, because the
    /// tiles and finds it creates reach it through currentWorld and digSiteWorld. Other scenes
    /// leave the worlds unchanged.
    /// </summary>
    public void SetWorldManager(string scene)
    {
        switch(scene)
        {
            case Welbevio.officeScene:
                {
                    World_Office office = FindObjectOfType<World_Office>();
                    _currentWorld = office;

                    office.SetOffice();
                }
                break;

            case Welbevio.digScene:
                {
                    _digSiteWorld = FindObjectOfType<World_DigSite>();
                    _currentWorld = _digSiteWorld;

                    _digSiteWorld.SetDigSite(_selectedDigSite);
                }
                break;
        }
    }

    public void SelectDigSite(DigSite digSite)
    {
        _selectedDigSite = digSite;
    }

    /// <summary>
    /// Selects the dig site, then loads the dig site scene, which builds it.
    /// </summary>
    public void TransitionToLocation(DigSite digSite)
    {
        SelectDigSite(digSite);
        Welbevio.instance.TransitionScene(Welbevio.digScene);
    }

    #endregion

    #region Data Deserialization

    /// <summary>
    /// A new player reads the locations from the data file.
    /// </summary>
    public IEnumerator DeserializeData()
    {
        yield return StartCoroutine(DeserializeLocations());
    }

    /// <summary>
    /// The locations are fixed data, not progress, so they are not saved: a returning player reads
    /// the same file.
    /// </summary>
    public IEnumerator LoadData()
    {
        yield return StartCoroutine(DeserializeLocations());
    }

    /// <summary>
    /// The file's keys are period names, each holding a list of locations with a name and their
    /// DigSites. Locations keep the file's order, which the location select flags follow.
    /// </summary>
    private IEnumerator DeserializeLocations()
    {
        CoroutineWithData deserialize = new CoroutineWithData(this, Extensions.DeserializeData(_locationJsonPath));

        yield return deserialize.coroutine;

        Dictionary<string, object> data = deserialize.result as Dictionary<string, object>;

        if(data != null)
        {
            _locations = new List<Location>();

            foreach(KeyValuePair<string, object> periodLocations in data)
            {
                Periods period = (Periods)Enum.Parse(typeof(Periods), periodLocations.Key);
                List<object> locationList = periodLocations.Value as List<object>;

                for(int i = 0; i < locationList.Count; ++i)
                {
                    Dictionary<string, object> locationData = locationList[i] as Dictionary<string, object>;
                    List<object> digSiteList = locationData["DigSites"] as List<object>;
                    List<DigSite> digSites = new List<DigSite>();

                    for(int j = 0; j < digSiteList.Count; ++j)
                    {
                        digSites.Add(GetDigSiteFromData(digSiteList[j] as Dictionary<string, object>, period));
                    }

                    _locations.Add(new Location(locationData["name"] as string, period, digSites));
                }
            }
        }

        else
        {
            Debug.LogError("Location Data Could Not Be Deserialized");
        }
    }

    /// <summary>
    /// Builds a dig site of the given period from its data: name, mapSize as [x, y, z] whole
    /// numbers (z is the most tiles in a stack), ruffness, amplitude and artifactFrequency as
    /// numbers with a point, and a whole seed.
    /// </summary>
    public DigSite GetDigSiteFromData(Dictionary<string, object> data, Periods period)
    {
        List<object> size = data["mapSize"] as List<object>;
        Vector3 mapSize = new Vector3((long)size[0], (long)size[1], (long)size[2]);

        float ruffness = (float)(double)data["ruffness"];
        float amplitude = (float)(double)data["amplitude"];
        int seed = (int)(long)data["seed"];
        float artifactFrequency = (float)(double)data["artifactFrequency"];

        return new DigSite(data["name"] as string, period, mapSize, ruffness, amplitude, seed, artifactFrequency);
    }

    #endregion
}
