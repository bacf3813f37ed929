/*
 * Keeps all progress and game data in one JsonObject, read at start and written back whole to
 * Save.json whenever Save runs. Enums are stored by name and parsed back by name, and colours as
 * four-number arrays. The game data lists go through Load with a converter per type, and team
 * members are stored under caller-chosen keys. InitSaveManager must run first, since every other
 * public method reads or writes _data. DeleteData removes the file but keeps occupations,
 * specimens and periods in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

/// <summary>
/// Keeps the game's progress in one JSON file, Save.json under Application.persistentDataPath.
/// Every save writes the whole file, so the progress survives a restart.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    /// <summary>
    /// The whole save document in memory; it stays null until InitSaveManager fills it.
    /// </summary>
    private JsonObject _data;

    private string savePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "Save.json");
        }
    }

    /// <summary>
    /// Keeps the first instance as the singleton and reads the save file if there is one.
    /// </summary>
    public IEnumerator InitSaveManager()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }

        // A missing file starts an empty document. An existing file is parsed whole and must hold
        // an object at its top level.
        _data = File.Exists(savePath) ? JsonNode.Parse(File.ReadAllText(savePath)).AsObject() : new JsonObject();

        yield return null;
    }

    private void Save(string key, JsonNode value)
    {
        // A key's new value replaces the old one, and the whole document is rewritten each time,
        // so the file always matches memory.
        _data[key] = value;
        File.WriteAllText(savePath, _data.ToJsonString());
    }

    /// <summary>
    /// The player exists once Panel_PlayerCreation has saved it.
    /// </summary>
    public bool PlayerExists()
    {
        // Only the key's presence counts, not what it holds.
        return _data.ContainsKey("player");
    }

    /// <summary>
    /// Removes the file and the player's progress, so the next start is a new player. The game
    /// data read from the files (occupations, specimens at no completeness, periods) stays held,
    /// so a player created after this in the same run is saved with the data it loads next start.
    /// </summary>
    public void DeleteData()
    {
        JsonObject kept = new JsonObject();

        foreach (string key in new[] { "occupations", "specimens", "periods" })
        {
            if (_data[key] != null)
            {
                // A JsonNode can have only one parent, so each kept value is cloned before it goes
                // into the new object.
                kept[key] = _data[key].DeepClone();
            }
        }

        // With no specimens saved the loop sees an empty array. Otherwise each kept specimen's
        // completeness is reset, for example 60 becomes 0.
        foreach (JsonNode specimen in kept["specimens"]?.AsArray() ?? new JsonArray())
        {
            specimen["completeness"] = 0;
        }

        // Memory now holds only the data keys, so GetGameStage gives None and PlayerExists gives
        // false. No file exists until the next Save writes one.
        _data = kept;
        File.Delete(savePath);
    }

    #region Progress

    public GameStages GetGameStage()
    {
        // Enum.Parse throws on a stored name that is not a GameStages member.
        return _data.ContainsKey("gameStage") ? Enum.Parse<GameStages>((string)_data["gameStage"]) : GameStages.None;
    }

    public void SaveGameStage(GameStages stage)
    {
        Save("gameStage", stage.ToString());
    }

    public string GetLastCutscene()
    {
        // Gives null when no cutscene has been saved.
        return (string)_data["lastCutscene"];
    }

    public void SetLastCutscene(string cutscene)
    {
        Save("lastCutscene", cutscene);
    }

    /// <summary>
    /// Before any save the first period, MiddlePermian, is progressed.
    /// </summary>
    public Periods GetProgressedPeriod()
    {
        return _data.ContainsKey("progressedPeriod") ? Enum.Parse<Periods>((string)_data["progressedPeriod"]) : Periods.MiddlePermian;
    }

    public void SaveProgressedPeriod(Periods period)
    {
        Save("progressedPeriod", period.ToString());
    }

    #endregion

    #region Data

    public void SaveOccupations(Occupation[] occupations)
    {
        // Replaces the whole occupations list, and each occupation is converted by
        // OccupationToJson.
        Save("occupations", new JsonArray(Array.ConvertAll(occupations, OccupationToJson)));
    }

    public List<Occupation> LoadOccupations()
    {
        return Load("occupations", OccupationFromJson);
    }

    public void SaveSpecimens(Specimen[] specimens)
    {
        Save("specimens", new JsonArray(Array.ConvertAll(specimens, s => (JsonNode)new JsonObject
        {
            ["type"] = s.type.ToString(),
            ["startPeriod"] = s.startPeriod.ToString(),
            ["endPeriod"] = s.endPeriod.ToString(),
            ["name"] = s.name,
            ["description"] = s.description,
            ["rarity"] = s.rarity,
            ["spriteName"] = s.spriteName,
            ["completeness"] = s.completeness
        })));
    }

    public List<Specimen> LoadSpecimens()
    {
        // The fields are read back in the order the Specimen constructor takes them, and rarity
        // and completeness are read as int.
        return Load("specimens", s => new Specimen(Enum.Parse<Specimen.Types>((string)s["type"]), Enum.Parse<Periods>((string)s["startPeriod"]),
            Enum.Parse<Periods>((string)s["endPeriod"]), (string)s["name"], (string)s["description"], (int)s["rarity"], (string)s["spriteName"], (int)s["completeness"]));
    }

    public void SavePeriodInfo(PeriodInfo[] periods)
    {
        Save("periods", new JsonArray(Array.ConvertAll(periods, p => (JsonNode)new JsonObject
        {
            ["name"] = p.name,
            ["period"] = p.period.ToString(),
            ["color"] = ColorToJson(p.color)
        })));
    }

    public List<PeriodInfo> LoadPeriodInfo()
    {
        return Load("periods", p => new PeriodInfo((string)p["name"], Enum.Parse<Periods>((string)p["period"]), ColorFromJson(p["color"])));
    }

    /// <summary>
    /// The key must already be saved, since its array is read directly. Elements are converted in
    /// stored order, so the list keeps the order they were saved in.
    /// </summary>
    private List<T> Load<T>(string key, Func<JsonNode, T> fromJson)
    {
        List<T> list = new List<T>();

        foreach (JsonNode node in _data[key].AsArray())
        {
            list.Add(fromJson(node));
        }

        return list;
    }

    #endregion

    #region Team

    public void SaveTeamMember(Character_Info info, string key)
    {
        // The occupation is nested whole, so a member loads without needing the occupations list.
        Save(key, new JsonObject
        {
            ["firstName"] = info.firstName,
            ["lastName"] = info.lastName,
            ["occupation"] = OccupationToJson(info.occupation),
            ["pronoun"] = info.pronoun.ToString(),
            ["hairColor"] = ColorToJson(info.hairColor),
            ["skinColor"] = ColorToJson(info.skinColor),
            ["shirtColor"] = ColorToJson(info.shirtColor),
            ["pantColor"] = ColorToJson(info.pantColor),
            ["bodyType"] = info.bodyType,
            ["hairType"] = info.hairType,
            ["level"] = info.level,
            ["speed"] = info.speed,
            ["fossilRecovery"] = info.fossilRecovery,
            ["luck"] = info.luck
        });
    }

    /// <summary>
    /// The team member saved under the key, or null when none is.
    /// </summary>
    public Character_Info LoadTeamMember(string key)
    {
        JsonNode m = _data[key];

        if (m == null)
        {
            return null;
        }

        return new Character_Info((string)m["firstName"], (string)m["lastName"], OccupationFromJson(m["occupation"]), Enum.Parse<Pronouns>((string)m["pronoun"]),
            ColorFromJson(m["hairColor"]), ColorFromJson(m["skinColor"]), ColorFromJson(m["shirtColor"]), ColorFromJson(m["pantColor"]),
            (int)m["bodyType"], (int)m["hairType"], (int)m["level"], (int)m["speed"], (int)m["fossilRecovery"], (int)m["luck"]);
    }

    /// <summary>
    /// The members GameManager.SetTeamMembers saved as SelectedTeamMember0, SelectedTeamMember1, ...
    /// </summary>
    public List<Character_Info> SelectedTeamMembers()
    {
        List<Character_Info> members = new List<Character_Info>();

        // The next key is numbered by how many members are loaded so far: after two members it
        // reads SelectedTeamMember2. Reading stops at the first missing number, so keys 0, 1 and 3
        // give two members.
        for (Character_Info member = LoadTeamMember("SelectedTeamMember0"); member != null; member = LoadTeamMember("SelectedTeamMember" + members.Count))
        {
            members.Add(member);
        }

        return members;
    }

    #endregion

    #region Conversion

    private static JsonNode OccupationToJson(Occupation o)
    {
        return new JsonObject
        {
            ["name"] = o.name,
            ["description"] = o.description,
            ["occupationType"] = o.occupationType.ToString(),
            ["recoverableType"] = o.recoverableType.ToString(),
            ["workCameraOrthographicSize"] = o.workCameraOrthographicSize,
            ["workSelectRange"] = o.workSelectRange
        };
    }

    private static Occupation OccupationFromJson(JsonNode o)
    {
        // Both enum fields are parsed by name, and the camera size is read as float.
        return new Occupation((string)o["name"], (string)o["description"], Enum.Parse<Occupation.Occupations>((string)o["occupationType"]),
            Enum.Parse<Specimen.Types>((string)o["recoverableType"]), (float)o["workCameraOrthographicSize"], (int)o["workSelectRange"]);
    }

    private static JsonNode ColorToJson(Color c)
    {
        // Channels are stored as r, g, b, a in Color's 0 to 1 range, and ColorFromJson reads them
        // back by the same indices.
        return new JsonArray(c.r, c.g, c.b, c.a);
    }

    private static Color ColorFromJson(JsonNode c)
    {
        return new Color((float)c[0], (float)c[1], (float)c[2], (float)c[3]);
    }

    #endregion
}
