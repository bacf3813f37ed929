// Runs the start (host) as a player does: a fresh process on a save folder, typed commands in,
// the printed screen out.
using System;
using System.Diagnostics;
using System.IO;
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

    /// <summary>The text of the last `show` in a run.</summary>
    public static string LastScreen(string output)
    {
        return output.Substring(output.LastIndexOf("scene: ", StringComparison.Ordinal));
    }
}
