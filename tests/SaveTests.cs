using System.Linq;
using Xunit;

public class SaveTests
{
    // Player creation as a player does it: name, pronoun, occupation, body type and the four colours.
    private static readonly string[] CreatePlayer = Play.CreatePlayer().Concat(Play.SubmitPlayer).ToArray();

    // Two candidates dragged onto the plant and rock slots.
    private static readonly string[] PickTeam = Play.PickTeam();

    private static readonly string[] SubmitTeam = Play.SubmitTeam.Concat(new[] { "press Panel_Tutorial_Select.PlayTutorial", "wait 4", "show" }).ToArray();
    private static readonly string[] Begin = { Play.Title, "press Panel_Title.BeginGame", "wait 5", "show" };
    private static readonly string[] DeleteData = { Play.Title, "press Panel_Title.ShowOptions", "wait 1", "press Panel_Options.DeleteData", "press Panel_Options.ClosePanel", "wait 1" };

    private static string[] Cmds(params string[][] parts) => parts.SelectMany(p => p).ToArray();

    private static string[] Characters(string screen) => screen.Split('\n').Where(l => l.StartsWith("character: ")).ToArray();

    [Fact]
    public void PlayerAndTeamResumeInTheSavedCutscene()
    {
        string save = Play.NewSave();
        string before = Play.LastScreen(Play.Run(save, Cmds(CreatePlayer, PickTeam, SubmitTeam)));
        Assert.Contains("scene: Intro_DigSite  stage: Cutscene", before);
        Assert.Equal(4, Characters(before).Length);

        string after = Play.LastScreen(Play.Run(save, Begin));
        Assert.Contains("scene: Intro_DigSite  stage: Cutscene", after);
        // The player, the two saved team members with their occupations, and the advisor, whose
        // occupation comes from the saved occupations.
        Assert.Equal(Characters(before), Characters(after));
        Assert.Contains("character: Advisor (Paleontologist)", after);
    }

    [Fact]
    public void OfficeStagePeriodAndLastCutsceneSurviveRestarts()
    {
        string save = Play.NewSave();
        Play.Run(save, Cmds(CreatePlayer, PickTeam, Play.SubmitTeam, new[] { "press Panel_Tutorial_Select.SkipTutorial", "wait 4" }));

        // The office with the saved player; the post-dig cutscene speaks of the saved period and
        // moves it on.
        string run2 = Play.Run(save, Cmds(Begin, new[] { "press DebugManager.LoadCutscene PostDig_Office", "wait 6", "show" },
            Enumerable.Repeat(new[] { "key Space", "wait 1" }, 30).SelectMany(c => c).ToArray(), new[] { "wait 3", "show" }));
        string office = run2.Substring(run2.IndexOf("scene: Office"));
        Assert.Contains("scene: Office  stage: MainGameplay", office);
        Assert.Contains("label name: Ann Lee", office);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 4,4", office);
        Assert.Contains("Middle Permian gave us", run2);
        Assert.Contains("scene: Office  stage: MainGameplay", Play.LastScreen(run2));

        // The progressed period is read back; quitting inside the cutscene resumes that cutscene.
        string run3 = Play.Run(save, Cmds(Begin, new[] { "press DebugManager.LoadCutscene PostDig_Office", "wait 6", "show" }));
        Assert.Contains("scene: Office  stage: MainGameplay", run3);
        Assert.Contains("The Late Permian is where things change", Play.LastScreen(run3));

        string run4 = Play.LastScreen(Play.Run(save, Begin));
        Assert.Contains("scene: PostDig_Office  stage: Cutscene", run4);
        Assert.Contains("The Late Permian is where things change", run4);
    }

    [Fact]
    public void PlayerWithoutTeamAndDeletedData()
    {
        string save = Play.NewSave();
        Play.Run(save, CreatePlayer);

        // A saved player without a team begins at player creation again and reaches team select.
        string again = Play.LastScreen(Play.Run(save, Cmds(CreatePlayer, new[] { "show" })));
        Assert.Contains("panel: Panel_TeamSelect", again);
        Assert.Contains("label nameLabel: Ann Lee", again);

        // Deleting and creating a new player in the same run: the next start resumes that player.
        string created = Play.LastScreen(Play.Run(save, Cmds(DeleteData, CreatePlayer.Skip(1).ToArray(), PickTeam, SubmitTeam)));
        Assert.Contains("scene: Intro_DigSite", created);
        Assert.Equal(Characters(created), Characters(Play.LastScreen(Play.Run(save, Begin))));

        // Deleting empties the save: the next start is a new player.
        Play.Run(save, DeleteData);
        string fresh = Play.LastScreen(Play.Run(save, Begin));
        Assert.Contains("scene: Start  stage: None", fresh);
        Assert.Contains("panel: Panel_PlayerCreation", fresh);
    }
}
