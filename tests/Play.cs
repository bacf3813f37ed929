// Runs the start (host) as a player does: a fresh process on a save folder, typed commands in,
// the printed screen out.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static string NewSave()
    {
        string dir = Path.Combine(Path.GetTempPath(), "welbevio-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the game on that save folder, types the commands and returns all it printed.</summary>
    public static string Run(string save, params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        info.ArgumentList.Add(typeof(GameHost).Assembly.Location);
        foreach (string arg in new[] { "--save", save, "--seed", "7" }) info.ArgumentList.Add(arg);
        using Process p = Process.Start(info);
        var error = p.StandardError.ReadToEndAsync();
        var output = p.StandardOutput.ReadToEndAsync();
        foreach (string c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.Close();
        Assert.True(p.WaitForExit(120000), "the game did not end");
        string text = output.Result + error.Result;
        Assert.DoesNotContain("Exception:", text);
        return text;
    }

    /// <summary>At launch the intro's two logos play, then the title opens (about 8.8 s in) and fades in.</summary>
    public const string Title = "wait 10";

    /// <summary>A new player, Ann Lee (She/Her, occupation toggle 1 Paleontologist, 3 Paleobotanist or 5 Geologist),
    /// through body type and the four colours (the last from the hue picker), ready to submit.</summary>
    public static string[] CreatePlayer(int occupation = 1) => new[]
    {
        Title, "press Panel_Title.BeginGame", "wait 1",
        "press Panel_PlayerCreation.SetName Ann Lee",
        "press Panel_PlayerCreation.SetPronoun She/Her true",
        "toggle Panel_PlayerCreation_Occupation@" + occupation + " on",
        "press Panel_PlayerCreation.NextPage", "wait 1",
        "press Panel_PlayerCreation.SetBodyType \"Type 1\" true",
        "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @1",
        "press Panel_PlayerCreation_ColorPicker_ColorOption.SelectColor @2",
        "press Panel_PlayerCreation.SetColor",
        "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @2",
        "press Panel_PlayerCreation_ColorPicker_ColorOption.SelectColor @3",
        "press Panel_PlayerCreation.SetColor",
        "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @3",
        "press Panel_PlayerCreation_ColorPicker_ColorOption.SelectColor @1",
        "press Panel_PlayerCreation.SetColor",
        "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @4",
        "press ColorHuePicker.OnDragColor 0.3,0,0",
        "press ColorIndicator.SetSaturationBrightness 0.5,0.8",
        "press Panel_PlayerCreation.SetColor",
    };

    public static readonly string[] SubmitPlayer = { "press Panel_PlayerCreation.Submit", "wait 2" };

    /// <summary>In team select, a candidate of each of the two other specimen types dragged onto its slot.</summary>
    public static string[] PickTeam(int occupation = 1)
    {
        string[] t = occupation switch
        {
            1 => new[] { "2", "2", "1", "4", "3", "3" },
            3 => new[] { "1", "2", "2", "4", "3", "3" },
            _ => new[] { "3", "2", "1", "1", "3", "2" },
        };
        return new[]
        {
            "toggle Panel_TeamSelect_Occupation_Select@" + t[0] + " on", "wait 1",
            "dragdrop Panel_TeamSelect_Option@" + t[1] + " Panel_TeamSelect_SelectedArea@" + t[2],
            "toggle Panel_TeamSelect_Occupation_Select@" + t[3] + " on", "wait 1",
            "dragdrop Panel_TeamSelect_Option@" + t[4] + " Panel_TeamSelect_SelectedArea@" + t[5], "wait 1",
        };
    }

    /// <summary>Team select's Submit button clicked: the team is saved and the tutorial choice opens.</summary>
    public static readonly string[] SubmitTeam = { "click ui submitButton", "wait 1" };

    /// <summary>A new player and team, submitted, and the tutorial played: the dig-site tutorial loads.</summary>
    public static string[] NewTeam(int occupation = 1)
    {
        return CreatePlayer(occupation).Concat(SubmitPlayer).Concat(PickTeam(occupation)).Concat(SubmitTeam)
            .Concat(new[] { "press Panel_Tutorial_Select.PlayTutorial", "wait 4" }).ToArray();
    }

    /// <summary>A save of a player and team who skipped the tutorial into the office (stage MainGameplay).</summary>
    public static readonly Lazy<string> OfficeSave = new Lazy<string>(() =>
    {
        string save = NewSave();
        Run(save, CreatePlayer().Concat(SubmitPlayer).Concat(PickTeam()).Concat(SubmitTeam)
            .Concat(new[] { "press Panel_Tutorial_Select.SkipTutorial", "wait 4" }).ToArray());
        return save;
    });

    /// <summary>A new save folder holding a copy of that save, edited as given.</summary>
    public static string CopySave(string from, Func<string, string> edit = null)
    {
        string save = NewSave();
        foreach (string file in Directory.GetFiles(from))
        {
            string text = File.ReadAllText(file);
            File.WriteAllText(Path.Combine(save, Path.GetFileName(file)), edit == null ? text : edit(text));
        }
        return save;
    }

    /// <summary>The text of each `show` in a run, in order.</summary>
    public static string[] Screens(string output)
    {
        return output.Split("scene: ").Skip(1).Select(x => "scene: " + x).ToArray();
    }

    /// <summary>The text of the last `show` in a run.</summary>
    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("scene: ", StringComparison.Ordinal));
    }
}
