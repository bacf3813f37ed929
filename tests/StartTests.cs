/*
 * Checks that a new save opens on the title panel, and that pressing BeginGame and waiting reaches
 * player creation showing a Geochemist label.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerReachesTitleWithDataFromFiles()
    {
        string save = Play.NewSave();
        string title = Play.LastScreen(Play.Run(save, Play.Title, "show"));
        Assert.Contains("scene: Start", title);
        Assert.Contains("panel: Panel_Title", title);

        // Runs the same save again with a scripted press and wait.
        string creation = Play.LastScreen(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 1", "show"));
        Assert.Contains("panel: Panel_PlayerCreation", creation);
        Assert.Contains("label titleLabel: Geochemist", creation);
    }
}
