/*
 * Plays scripted command lists through Play and checks the text screens that each "show" command
 * captures. A saved Paleontologist team is built once, lazily, and each FromSave run starts from a
 * copy of it, so tests do not share progress. Command lists are joined with Concat from helpers
 * such as Spaces, _opening and the local Dig, Recover and PostDig builders. In the assertions,
 * each screen index counts the "show" commands in order.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Dialogue and cutscenes: the dialogue box, the dig-site
/// tutorial, the office intro and tutorial, the post-dig scenes and DebugManager.LoadCutscene.
/// </summary>
public class CutsceneTests
{
    /// <summary>A saved Paleontologist with a team, back at the title in a new run.</summary>
    private static readonly Lazy<string> _saved = new Lazy<string>(() =>
    {
        // NewSave gives a save directory, and Run plays team creation into it once for all tests
        // that use _saved.
        string save = Play.NewSave();
        Play.Run(save, Play.NewTeam(1));
        return save;
    });

    private static string FromSave(params string[] commands)
    {
        // The run gets a fresh copy of the shared save, so its commands never change _saved. Two
        // seconds pass before the given commands.
        return Play.Run(Play.CopySave(_saved.Value), new[] { "wait 2" }.Concat(commands).ToArray());
    }

    /// <summary>n presses of Space, each followed by the wait a line takes to type.</summary>
    private static string[] Spaces(int n, string wait = "wait 2.5")
    {
        // Repeat yields the same two-element array n times, and SelectMany flattens it. Spaces(2)
        // gives key Space, wait 2.5, key Space, wait 2.5, and n of zero gives an empty array.
        return Enumerable.Repeat(new[] { "key Space", wait }, n).SelectMany(x => x).ToArray();
    }

    /// <summary>The dig-site tutorial's opening dialogue up to the MoveCamera task (choice "Not yet.").</summary>
    private static readonly string[] _opening = new[] { "wait 9.5" }.Concat(Spaces(1))
        .Concat(new[] { "press UI_Dialogue_Choice.SubmitChoice @1", "wait 2.5" }).Concat(Spaces(4)).ToArray();

    /// <summary>
    /// Seven shows in order: mid-typing, after an early Space, fully typed, the choice, the chosen
    /// branch, the player's line, and after three more lines.
    /// </summary>
    [Fact]
    public void DialogueBoxTypesContinuesBranchesFillsAndCloses()
    {
        // Counting from the end, s[^7] is the screen of the first of the seven shows listed here
        // and s[^1] the last.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), Play.NewTeam(1).Concat(new[]
        {
            "wait 5.2", "show", "key Space", "show", "wait 2", "show", "key Space", "wait 2.5", "show",
            "press UI_Dialogue_Choice.SubmitChoice @2", "wait 2", "show", "key Space", "wait 2", "show",
        }).Concat(Spaces(3)).Concat(new[] { "show" }).ToArray()));
        // The advisor's whole first line must be missing from the first two screens and present
        // from the third on.
        string first = "label dialogueLabel: Welcome to the training ground, Ann. I'll be your advisor on this first dig.";
        // typed letter by letter; Space before the end of the line does not continue
        Assert.Contains("label dialogueLabel: Welcome to", s[^7]);
        Assert.DoesNotContain(first, s[^7]);
        Assert.Contains("label nameLabel: Advisor", s[^7]);
        Assert.Contains("portrait: bodyType2Head, hair_0", s[^7]);
        Assert.DoesNotContain(first, s[^6]);
        // Two more seconds of typing complete the line, and the next Space moves on to the
        // question.
        Assert.Contains(first, s[^5]);
        // the two-choice phase, then the chosen branch
        Assert.Contains("label dialogueLabel: Have you worked at a dig site before?", s[^4]);
        Assert.Contains("label choiceLabel: Not yet.", s[^4]);
        Assert.Contains("label choiceLabel: A little.", s[^4]);
        // Choice @2 is the second button, "A little.". Its branch answers with this line and
        // removes the choice labels.
        Assert.Contains("label dialogueLabel: Good. A quick refresher never hurts.", s[^3]);
        Assert.DoesNotContain("choiceLabel", s[^3]);
        // the player speaks with her own portrait; placeholders filled
        Assert.Contains("label nameLabel: Ann Lee", s[^2]);
        Assert.Contains("label dialogueLabel: As a paleontologist, I'm here to find animal fossils.", s[^2]);
        // Only the prefix up to hair_ is checked, so any hair index passes.
        Assert.Contains("portrait: bodyType1Head, hair_", s[^2]);
        // the box closes at the end and the first task's tooltip opens
        Assert.DoesNotContain("First, take a look around the site.", s[^1]);
        // The portrait is hidden once the box shows the task text instead of a speaker's line.
        Assert.DoesNotContain("portrait:", s[^1]);
        Assert.Contains("label dialogueLabel: Drag the view or use W A S D to look around the dig site.", s[^1]);
    }

    /// <summary>
    /// The order of the tutorial's first dig follows the player's occupation, and the dialogue
    /// names the player's occupation, find type and the member of each specimen type.
    /// </summary>
    [Theory]
    [InlineData(1, "paleontologist", "animal", "Bram Grant handles plants, Ann Lee animals and Amir Grant rocks", "until an animal fossil shows.")]
    [InlineData(3, "paleobotanist", "plant", "Ann Lee handles plants, Dario Ito animals and Amir Grant rocks", "until a plant fossil shows.")]
    [InlineData(5, "geologist", "rock", "Fern Holm handles plants, Elif Janssen animals and Ann Lee rocks", "until a rock sample shows.")]
    public void TutorialFirstDigAndPlaceholdersFollowTheOccupation(int occupation, string name, string type, string team, string firstDig)
    {
        // Five Spaces and one choice, as in _opening. The shows come after the second Space
        // (s[0]), the third (s[1]), and the fifth plus key W (s[2]); W completes the look-around
        // task, so the walking prompt appears.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), Play.NewTeam(occupation).Concat(new[] { "wait 9.5", "key Space", "wait 2.5",
            "press UI_Dialogue_Choice.SubmitChoice @1", "wait 2.5", "key Space", "wait 2.5", "show", "key Space", "wait 3", "show",
            "key Space", "wait 2.5", "key Space", "wait 1", "key W", "wait 3", "show" }).ToArray()));
        Assert.Contains("label dialogueLabel: As a " + name + ", I'm here to find " + type + " fossils.", s[0]);
        // The player's own name fills the slot of her occupation's specimen type, as in row 3,
        // where Ann Lee handles plants.
        Assert.Contains("label dialogueLabel: Right. " + team + ".", s[1]);
        Assert.Contains("label dialogueLabel: Click a tile to walk there.", s[2]);
        // A second fresh run: the opening, W for the camera task, a click on tile 0 1 to walk
        // there, and one show whose screen is kept.
        string walked = Play.Screens(Play.Run(Play.NewSave(), Play.NewTeam(occupation).Concat(_opening)
            .Concat(new[] { "key W", "wait 3", "click tile 0 1", "wait 2", "show" }).ToArray()))[^1];
        // Each row's firstDig names the find type that follows the occupation: animal for 1, plant
        // for 3 and rock for 5.
        Assert.Contains(firstDig, walked);
    }

    [Fact]
    public void OfficeIntroHandsOnToTheTutorialWhosePickedSiteLoads()
    {
        // Eight shows: the intro's first line, after two lines, after four more, after three more,
        // after the pegboard click, after two more lines, after toggling a location and a site,
        // and after submitting.
        string[] s = Play.Screens(FromSave(new[] { "press DebugManager.LoadCutscene Intro_Office", "wait 6", "show" }.Concat(Spaces(2, "wait 3")).Concat(new[] { "show" })
            .Concat(Spaces(4, "wait 3")).Concat(new[] { "wait 1", "show" }).Concat(Spaces(3, "wait 3")).Concat(new[] { "show",
            "click object Placeable_Pegboard(Clone)", "wait 5", "show", "key Space", "wait 3", "key Space", "wait 2", "show",
            "toggle Panel_LocationSelect_Location_Option on", "wait 1.5", "toggle Panel_LocationSelect_DigSite_Option on", "wait 1", "show",
            "press Panel_LocationSelect.SubmitDigSite", "wait 5", "show" }).ToArray()));
        Assert.Contains("scene: Intro_Office  stage: Cutscene", s[0]);
        Assert.Contains("label dialogueLabel: This is our office, Ann Lee. It's where we make sense of our finds.", s[0]);
        // The advisor starts at 4,3, and the next screen checks that he moved to 3,3.
        Assert.Contains("character: Advisor (Paleontologist) tile 4,3", s[0]);
        // the dialogue's moves: the advisor to the table, the player along
        Assert.Contains("character: Advisor (Paleontologist) tile 3,3", s[1]);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 2,4", s[1]);
        // Six lines into the intro, Tutorial_Office has replaced it without any load command.
        Assert.Contains("scene: Tutorial_Office", s[2]);
        Assert.Contains("label dialogueLabel: Every expedition starts at the pegboard, Ann.", s[2]);
        Assert.Contains("label dialogueLabel: Walk to the pegboard and look at the map.", s[3]);
        Assert.Contains("character: Advisor (Paleontologist) tile 3,1", s[3]);
        // The pegboard click opens the location panel, with the player standing at 4,1.
        Assert.Contains("panel: Panel_LocationSelect", s[4]);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 4,1", s[4]);
        Assert.Contains("label dialogueLabel: Each flag is a location from this period.", s[4]);
        Assert.Contains("label dialogueLabel: Pick a location, then one of its dig sites.", s[5]);
        // Once both options are toggled on, the prompt to pick them is gone from the dialogue.
        Assert.DoesNotContain("Pick a location, then", s[6]);
        // Submitting loads the Red Gully dig site in MainGameplay with the team and without the
        // advisor.
        Assert.Contains("scene: DigSite  stage: MainGameplay", s[7]);
        Assert.Contains("label digSiteTitle: Dig Site: Red Gully", s[7]);
        Assert.Contains("character: Amir Grant (Geochemist) tile 2,0", s[7]);
        Assert.DoesNotContain("Advisor", s[7]);
    }

    [Fact]
    public void PostDigShowsRecordTimelineAndLandscapeThenOpensTheNextPeriod()
    {
        // Six shows: the opening line, then after 2, 2, 3 and 1 more lines, and last after three
        // more lines, six seconds and a pegboard click.
        string[] s = Play.Screens(FromSave(new[] { "press DebugManager.LoadCutscene PostDig_Office", "wait 6", "show" }
            .Concat(Spaces(2)).Concat(new[] { "show" }).Concat(Spaces(2)).Concat(new[] { "show" })
            .Concat(Spaces(3)).Concat(new[] { "show" }).Concat(Spaces(1)).Concat(new[] { "show" }).Concat(Spaces(3))
            .Concat(new[] { "wait 6", "click object Placeable_Pegboard(Clone)", "wait 5", "show" }).ToArray()));
        Assert.Contains("scene: PostDig_Office  stage: Cutscene", s[0]);
        Assert.Contains("label dialogueLabel: Welcome back, Ann. Let's see what the Middle Permian gave us.", s[0]);
        Assert.Contains("panel: Panel_FossilRecord", s[1]);
        // The fossil record highlights the period just finished.
        Assert.Contains("highlight: MiddlePermian", s[1]);
        Assert.Contains("character: Advisor (Paleontologist) tile 1,4", s[1]);
        Assert.Contains("panel: Panel_FossilTimeline", s[2]);
        Assert.Contains("label dialogueLabel: Sorted by their last period", s[2]);
        Assert.Contains("panel: Panel_Landscapes", s[3]);
        // s[3] shows one landscape layer, and one line later s[4] shows a second.
        Assert.Contains("landscape MiddlePermian: layers 0", s[3]);
        Assert.DoesNotContain("layers 0 1", s[3]);
        Assert.Contains("landscape MiddlePermian: layers 0 1", s[4]);
        // The closing lines lead to the Office in MainGameplay, where the pegboard offers
        // locationOptions2 and not locationOptions0.
        Assert.Contains("scene: Office  stage: MainGameplay", s[5]);
        Assert.Contains("flag: locationOptions2", s[5]);
        Assert.DoesNotContain("flag: locationOptions0", s[5]);
    }

    [Fact]
    public void DebugManagerLoadsTheNamedCutsceneWhichResumesAfterARestart()
    {
        // A fresh directory filled from the shared save, because the two runs below write to it
        // and read it back.
        string save = Play.NewSave();
        // Only top-level files are copied, since GetFiles without options does not list
        // subdirectories.
        foreach (string file in Directory.GetFiles(_saved.Value)) File.Copy(file, Path.Combine(save, Path.GetFileName(file)));
        // From the title, the debug load goes straight into Tutorial_Office in the Cutscene stage.
        string loaded = Play.LastScreen(Play.Run(save, "wait 2", "press DebugManager.LoadCutscene Tutorial_Office", "wait 7", "show"));
        Assert.Contains("scene: Tutorial_Office  stage: Cutscene", loaded);
        Assert.Contains("label dialogueLabel: Every expedition starts at the pegboard, Ann.", loaded);
        Assert.Contains("character: Advisor (Paleontologist) tile 0,1", loaded);
        // A second run on the same save: BeginGame brings the cutscene back, so the load was kept
        // in the save.
        string resumed = Play.LastScreen(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 7", "show"));
        Assert.Contains("scene: Tutorial_Office  stage: Cutscene", resumed);
    }

    /// <summary>Each post-dig scene plays the period reached and its End advances it, up to Complete, where every location is offered.</summary>
    [Fact]
    public void PostDigScenesFollowThePeriodWhichAdvancesToComplete()
    {
        // One post-dig scene gives two screens: its first line, and the screen after two Spaces.
        // The remaining lines minus 2 Spaces and six seconds then let its End take effect.
        string[] PostDig(int lines) => new[] { "press DebugManager.LoadCutscene PostDig_Office", "wait 6", "show" }.Concat(Spaces(2))
            .Concat(new[] { "show" }).Concat(Spaces(lines - 2)).Concat(new[] { "wait 6" }).ToArray();
        // Four scenes in a row, the first one line longer, give screens 0 to 7, and the pegboard
        // click after them gives s[8].
        string[] s = Play.Screens(FromSave(PostDig(11).Concat(PostDig(10)).Concat(PostDig(10)).Concat(PostDig(10))
            .Concat(new[] { "click object Placeable_Pegboard(Clone)", "wait 5", "show" }).ToArray()));
        // Even screens hold each scene's first line, one period further each time.
        Assert.Contains("Let's see what the Middle Permian gave us.", s[0]);
        Assert.Contains("The Late Permian is where things change.", s[2]);
        Assert.Contains("The Early Triassic was a hard time to be alive.", s[4]);
        Assert.Contains("That's the Middle Triassic done, Ann Lee.", s[6]);
        // the record lights the period reached, and only that one
        string[] periods = { "MiddlePermian", "LatePermian", "EarlyTriassic", "MiddleTriassic" };
        // Odd screens s[2i+1] come after two lines with the record open, and must hold exactly one
        // highlight line, for period i.
        for (int i = 0; i < 4; i++)
            Assert.Equal(new[] { "highlight: " + periods[i] }, s[2 * i + 1].Split('\n').Where(l => l.StartsWith("highlight")).ToArray());
        Assert.Contains("scene: Office", s[8]);
        // After four scenes the period is Complete, and flags 0 to 7 are all offered.
        for (int i = 0; i < 8; i++) Assert.Contains("flag: locationOptions" + i, s[8]);
    }

    /// <summary>
    /// The dig-site tutorial in one run: the animal, plant and rock strands of a Paleontologist's team, each dug, recovered
    /// by its activity and catalogued, then the conclusion, the office intro and the office tutorial, whose timeline
    /// holds the found plant and animal.
    /// </summary>
    [Fact]
    public void DigSiteTutorialRunsThroughAllThreeFindsToTheOffice()
    {
        // Walks to walkTo, picks dig, presses and releases on the single tile dig, then waits
        // twelve seconds and adds one screen.
        string[] Dig(string walkTo, string dig, string wait) => new[] { "click tile " + walkTo, wait, "press Popup_Dig.SetPlayerState", "wait 1",
            "mouse down tile " + dig, "mouse up tile " + dig, "wait 12", "show" };
        // Two lines, a click on the find's tile to open its activity, and a show; then the
        // activity, closing recovery, a show of the record, the drop on period area 3, and a last
        // show. Each call adds three screens.
        string[] Recover(string tile, string[] activity, string wait = "wait 8") => Spaces(2).Concat(new[] { "click tile " + tile, "wait 3", "show" }).Concat(activity)
            .Concat(new[] { "press Panel_Recovery.DisableRecovered", "wait 1", "show", "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@3", wait, "show" }).ToArray();
        // Holds the mouse down and sweeps 26 times between x 500 and 660 at y 360, 0.2 seconds a
        // sweep, 5.2 seconds in all.
        var rub = new[] { "mouse down 500 360" }.Concat(Enumerable.Repeat(new[] { "mouse move 660 360", "wait 0.1", "mouse move 500 360", "wait 0.1" }, 26)
            .SelectMany(x => x)).Concat(new[] { "mouse up 500 360", "wait 3" }).ToArray();
        // Ten clicks on the rock with no wait between them, then five seconds.
        var tap = Enumerable.Repeat("click ui mineralCollider", 10).Concat(new[] { "wait 5" }).ToArray();
        // Eighteen screens: s0 to s2 for the first walk and dig, three per Recover, one per Dig,
        // s6 after the animal's closing lines, s15 after the conclusion, and s16 and s17 in the
        // office.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), Play.NewTeam(1).Concat(_opening).Concat(new[] { "key W", "wait 3", "show",
            "click tile 2 1", "wait 5", "show", "press Popup_Dig.SetPlayerState", "wait 1", "mouse down tile 2 2", "mouse up tile 2 2", "wait 11", "show" })
            .Concat(Recover("2 2", new[] { "mouse down 640 335", "mouse move 710 335", "mouse up 710 335", "mouse down 640 365", "mouse move 710 365", "mouse up 710 365", "wait 2" }))
            .Concat(Spaces(3)).Concat(new[] { "show" }).Concat(Dig("11 2", "11 3", "wait 8")).Concat(Recover("11 3", rub))
            .Concat(Spaces(3)).Concat(Dig("10 9", "11 9", "wait 10")).Concat(Recover("11 9", tap, "wait 10")).Concat(Spaces(3)).Concat(new[] { "wait 4", "show" })
            .Concat(Spaces(6, "wait 3")).Concat(new[] { "wait 1" }).Concat(Spaces(3, "wait 3"))
            .Concat(new[] { "show", "click object Placeable_Bookshelf(Clone)", "wait 4", "show" }).ToArray()));
        Assert.Contains("label dialogueLabel: Click a tile to walk there.", s[0]);
        Assert.Contains("label dialogueLabel: Pick dig, then drag over the tiles to clear until an animal fossil shows.", s[1]);
        Assert.Contains("label dialogueLabel: Look at that, Ann Lee. Those are animal bones.", s[2]);
        Assert.Contains("find: Thrinaxodon (Animal) at 2,2", s[2]);
        Assert.Contains("label dialogueLabel: Wrap the fossil in bandages to keep it safe.", s[3]);
        Assert.Contains("panel: Panel_Recovery", s[3]);
        Assert.Contains("label dialogueLabel: Drag the animal onto a period it lived in.", s[4]);
        Assert.Contains("panel: Panel_FossilRecord", s[4]);
        Assert.Contains("label dialogueLabel: Thrinaxodon is in the record. Well done.", s[5]);
        // After the animal strand the active member is Bram Grant, who handles plants in a
        // Paleontologist's team.
        Assert.Contains("character: Bram Grant (Paleoecologist) tile 1,0 Move [active]", s[6]);
        Assert.Contains("label dialogueLabel: Walk next to a higher tile to start digging for plants.", s[6]);
        // the plant strand: dug from the lower 11,2, rubbed out, catalogued
        Assert.Contains("label dialogueLabel: Nice digging, Bram Grant. That print in the rock is a plant fossil.", s[7]);
        Assert.Contains("find: Dicroidium (Plant) at 11,3", s[7]);
        Assert.Contains("label dialogueLabel: Rub over the stone to bring out the plant print.", s[8]);
        // Recovery leaves the member on the find's tile in the Recover state.
        Assert.Contains("character: Bram Grant (Paleoecologist) tile 11,3 Recover [active]", s[8]);
        Assert.Contains("label dialogueLabel: Drag the plant onto a period it lived in.", s[9]);
        Assert.Contains("label dialogueLabel: Dicroidium is in the record. Well done.", s[10]);
        // the rock strand, then the conclusion names the last find
        Assert.Contains("label dialogueLabel: Good work, Amir Grant. That rock sample can tell us about the climate.", s[11]);
        Assert.Contains("find: Quartz (Rock) at 11,9", s[11]);
        Assert.Contains("label dialogueLabel: Tap the rock until it cracks open.", s[12]);
        Assert.Contains("character: Amir Grant (Geochemist) tile 11,9 Recover [active]", s[12]);
        Assert.Contains("label dialogueLabel: Drag the rock onto a period it formed in.", s[13]);
        Assert.Contains("label dialogueLabel: A plant, an animal and a rock. The last one was Quartz.", s[14]);
        // the conclusion's End loads the office intro, which hands on to the office tutorial
        Assert.Contains("scene: Intro_Office  stage: Cutscene", s[15]);
        Assert.Contains("label dialogueLabel: This is our office, Ann Lee. It's where we make sense of our finds.", s[15]);
        Assert.Contains("scene: Tutorial_Office  stage: MainGameplay", s[16]);
        // The office tutorial opens with the pegboard task, and the bookshelf click after it shows
        // the timeline with bars for the claw and frond only.
        Assert.Contains("label dialogueLabel: Walk to the pegboard and look at the map.", s[16]);
        // the saved finds of the tutorial show on the office's fossil timeline
        Assert.Equal(new[] { "bar: icon_claw EarlyTriassic to MiddleTriassic", "bar: icon_frond EarlyTriassic to MiddleTriassic" },
            s[17].Split('\n').Where(l => l.StartsWith("bar: ")).ToArray());
    }
}
