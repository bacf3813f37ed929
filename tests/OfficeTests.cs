using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The office, reached as a returning player with a saved player and team:
/// the first run creates them and submits the team, the second skips the tutorial into the office,
/// and each test then starts from a copy of that save and begins the game from the title.
/// </summary>
public class OfficeTests
{
    /// <summary>Begins the saved game from the title into the office, then plays the commands.</summary>
    private static string Office(params string[] commands)
    {
        return Play.Run(Play.CopySave(Play.OfficeSave.Value), new[] { Play.Title, "press Panel_Title.BeginGame", "wait 4" }.Concat(commands).ToArray());
    }

    [Fact]
    public void OfficeRoomHudWalkCameraAndQuit()
    {
        string[] s = Play.Screens(Office("show", "click tile 2 2", "wait 2", "show",
            "key W", "key D", "key R", "show",
            "mouse down 640 360", "mouse move 3000 -3000", "mouse up 3000 -3000", "show",
            "press UI_Office.Quit", "wait 3", Play.Title, "show", "press Panel_Title.BeginGame", "wait 4", "show"));
        string room = s[0];
        Assert.Contains("scene: Office  stage: MainGameplay", room);
        Assert.Contains("label name: Ann Lee", room);
        Assert.Contains("label occupation: Paleontologist", room);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 4,4 Move [active]", room);
        foreach (string p in new[] { "Pegboard at 4,1", "CoatRack at 4,2", "Table at 3,3", "Bookshelf at 3,4", "Desk at 1,2", "Cabinet at 1,4", "Chair at 0,3" })
            Assert.Contains("placeable: Placeable_" + p, room);
        Assert.Contains("camera: (0.00, 1.38, -10.00) size 3.00", room);

        Assert.Contains("Ann Lee (Paleontologist) tile 2,2 Move [active]", s[1]);
        // One frame of W, D and R: 5 units (and sizes) a second for 1/60 s.
        Assert.Contains("camera: (0.08, 1.46, -10.00) size 2.92", s[2]);
        // Dragging far up-right pulls the camera to the room's left and top edge, no further.
        Assert.Contains("camera: (-2.80, 2.75, -10.00)", s[3]);
        Assert.Contains("Ann Lee (Paleontologist) tile 2,2", s[3]);

        Assert.Contains("scene: Start", s[4]);
        Assert.Contains("panel: Panel_Title", s[4]);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 4,4", s[5]);
        Assert.Contains("camera: (0.00, 1.38, -10.00) size 3.00", s[5]);
    }

    [Theory]
    [InlineData("Placeable_Pegboard", "Panel_LocationSelect", "4,1")]
    [InlineData("Placeable_Bookshelf", "Panel_FossilTimeline", "3,4")]
    [InlineData("Placeable_Cabinet", "Panel_FossilRecord", "1,4")]
    [InlineData("Placeable_Desk", "Panel_Options", "1,2")]
    [InlineData("Placeable_Table", "Panel_Landscapes", "3,3")]
    public void FurnitureWalkedToOpensItsPanel(string furniture, string panel, string tile)
    {
        string[] s = Play.Screens(Office("click object " + furniture + "(Clone)", "wait 3", "show"));
        Assert.Contains("panel: " + panel, s[0]);
        Assert.Contains("tile " + tile + " Move [active]", s[0]);
        // The HUD is put away while a panel is open.
        Assert.DoesNotContain("label name: Ann Lee", s[0]);
    }

    [Fact]
    public void LocationSelectShowsTheSitesOfAFlagAndLoadsThePickedSite()
    {
        string[] s = Play.Screens(Office("click object Placeable_Pegboard(Clone)", "wait 3", "show",
            "toggle Panel_LocationSelect_Location_Option@1 on", "wait 1.5", "show",
            "toggle Panel_LocationSelect_Location_Option@2 on", "wait 1.5", "show",
            "toggle Panel_LocationSelect_DigSite_Option@2 on", "wait 1", "press Panel_LocationSelect.SubmitDigSite", "wait 4", "show"));
        // Middle Permian, the period reached, offers its two locations and no other.
        Assert.Contains("flag: locationOptions0", s[0]);
        Assert.Contains("flag: locationOptions1", s[0]);
        Assert.Equal(2, s[0].Split("flag: ").Length - 1);

        Assert.Contains("flag: locationOptions0 selected", s[1]);
        Assert.Contains("label titleLabel: Karoo Basin", s[1]);
        Assert.Contains("label nameLabel: Dig Site Red Gully", s[1]);
        Assert.Contains("label informationLabel: Artifact Amount: 25% / Era: Middle Permian", s[1]);
        Assert.Contains("label nameLabel: Dig Site Dry Creek", s[1]);
        Assert.Contains("label informationLabel: Artifact Amount: 50% / Era: Middle Permian", s[1]);

        // the other location's cards show its own sites only
        Assert.Contains("flag: locationOptions1 selected", s[2]);
        Assert.DoesNotContain("flag: locationOptions0 selected", s[2]);
        Assert.Contains("label titleLabel: Ural Foreland", s[2]);
        Assert.Contains("label nameLabel: Dig Site River Bend", s[2]);
        Assert.Contains("label informationLabel: Artifact Amount: 30% / Era: Middle Permian", s[2]);
        Assert.Contains("label nameLabel: Dig Site Pine Ridge", s[2]);
        Assert.DoesNotContain("Red Gully", s[2]);
        Assert.DoesNotContain("Dry Creek", s[2]);

        Assert.Contains("scene: DigSite", s[3]);
        Assert.Contains("label digSiteTitle: Dig Site: Pine Ridge", s[3]);
    }

    [Fact]
    public void FossilTimelineShowsFoundPlantsAndAnimalsFilteredAndSorted()
    {
        // Three finds and a rock at 40%: the rock has no bar; taxonomy orders by type then sprite,
        // LastPeriod by the end period.
        string save = Play.CopySave(Play.OfficeSave.Value, t => Regex.Replace(t,
            "(\"name\":\"(Glossopteris|Dimetrodon|Thrinaxodon|Quartz)\"[^}]*\"completeness\":)0", "${1}40"));
        string[] s = Play.Screens(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 4",
            "click object Placeable_Bookshelf(Clone)", "wait 3", "show",
            "press Panel_FossilTimeline.ToggleFlora false", "show", "press Panel_FossilTimeline.ToggleFlora true",
            "press Panel_FossilTimeline_Grid.EditSortBy true LastPeriod", "show",
            "press Panel_FossilTimeline_Specimen.OpenNotebook @2", "wait 1", "show",
            "press Panel_FossilTimeline.CloseNotebook", "press Panel_FossilTimeline.ClosePanel", "wait 1", "show",
            "click object Placeable_Bookshelf(Clone)", "wait 1", "press Panel_FossilTimeline.ClosePanel", "wait 0.2",
            "click object Placeable_Bookshelf(Clone)", "wait 1", "show"));
        string[] Bars(string screen) => screen.Split('\n').Where(l => l.StartsWith("bar: ")).ToArray();
        Assert.Equal(new[] { "bar: icon_claw EarlyTriassic to MiddleTriassic", "bar: icon_skull MiddlePermian to MiddlePermian",
            "bar: icon_frond MiddlePermian to LatePermian" }, Bars(s[0]));
        Assert.Equal(Bars(s[0]).Take(2), Bars(s[1]));
        Assert.Equal(new[] { "bar: icon_skull MiddlePermian to MiddlePermian", "bar: icon_frond MiddlePermian to LatePermian",
            "bar: icon_claw EarlyTriassic to MiddleTriassic" }, Bars(s[2]));
        Assert.Contains("label artifactName: Dimetrodon", s[3]);
        Assert.Contains("label artifactEra: Middle Permian", s[3]);
        Assert.Contains("label artifactAmount: 40 %", s[3]);
        Assert.DoesNotContain("panel: Panel_FossilTimeline", s[4]);
        Assert.Contains("label name: Ann Lee", s[4]);
        // opened again while it still fades out, the timeline stays open
        Assert.Contains("panel: Panel_FossilTimeline", s[5]);
    }

    [Fact]
    public void FossilRecordListsEachPeriodOnItsPageAndLightsTheCentredOne()
    {
        string[] s = Play.Screens(Office("click object Placeable_Cabinet(Clone)", "wait 3", "show",
            "press UIScrollView.Drag -2000,0", "press UIScrollView.Press false", "wait 1", "show",
            "press Panel_FossilRecord.OpenNotebook", "wait 1", "show",
            "press Panel_FossilRecord.CloseNotebook", "wait 1", "show",
            "press Panel_FossilRecord.ClosePanel", "wait 1", "show",
            "press DebugManager.LoadCutscene Tutorial_Office", "wait 6", "press Placeable_Cabinet.Interact", "wait 2", "show"));
        string first = s[0];
        Assert.Contains("highlight: MiddlePermian", first);
        Assert.Equal(1, first.Split("highlight: ").Length - 1);
        Assert.Contains("label nameLabel: Dimetrodon", first);
        Assert.Contains("label nameLabel: Glossopteris", first);
        Assert.DoesNotContain("label nameLabel: Lystrosaurus", first);
        Assert.Contains("label amountLabel: Completion: 0%", first);

        // Dragged two pages on, the record centres Early Triassic and lights it alone.
        Assert.Contains("highlight: EarlyTriassic", s[1]);
        Assert.Equal(1, s[1].Split("highlight: ").Length - 1);
        Assert.Contains("label nameLabel: Lystrosaurus", s[1]);
        Assert.DoesNotContain("label nameLabel: Dimetrodon", s[1]);

        Assert.Contains("panel: Popup_Recovery", s[2]);
        Assert.DoesNotContain("panel: Popup_Recovery", s[3]);
        Assert.Contains("panel: Panel_FossilRecord", s[3]);
        Assert.DoesNotContain("panel: Panel_FossilRecord", s[4]);
        Assert.Contains("label name: Ann Lee", s[4]);

        // The office set up again (a cutscene's office) lists each specimen once, not twice.
        Assert.Equal(1, s[5].Split("label nameLabel: Dimetrodon").Length - 1);
    }

    [Fact]
    public void LandscapesStopAtBothEndsAndClose()
    {
        string[] s = Play.Screens(Office("click object Placeable_Table(Clone)", "wait 3", "show",
            "press Panel_Landscapes.GoBack", "wait 1", "show",
            "press Panel_Landscapes.GoForward", "wait 1", "show",
            "press Panel_Landscapes.GoForward", "press Panel_Landscapes.GoForward", "press Panel_Landscapes.GoForward", "wait 1", "show",
            "press Panel_Landscapes.GoBack", "wait 1", "show",
            "press Panel_Landscapes.ClosePanel", "wait 1", "show"));
        // The period reached is shown first, with only its base layer.
        Assert.Contains("landscape MiddlePermian: layers 0\n", s[0]);
        Assert.Contains("landscape MiddlePermian: layers 0\n", s[1]);
        Assert.Contains("landscape LatePermian: layers 0\n", s[2]);
        Assert.Contains("landscape MiddleTriassic: layers 0\n", s[3]);
        Assert.Contains("landscape EarlyTriassic: layers 0\n", s[4]);
        Assert.Equal(1, s[3].Split("landscape ").Length - 1);
        Assert.DoesNotContain("panel: Panel_Landscapes", s[5]);
        Assert.Contains("label name: Ann Lee", s[5]);
    }

    [Fact]
    public void OfficePathsGoRoundTheDeskAndNeverToAClosedTile()
    {
        // From 0,1 to 0,4 the closed tile 0,2 and the desk's closed west, south and east sides leave
        // only the way round by x = 2; the desk itself is reached from its open north side only.
        string[] walk = new[] { "click tile 0 1", "wait 2", "click tile 0 4" }
            .Concat(Enumerable.Repeat(new[] { "wait 0.1", "show" }, 14).SelectMany(x => x))
            .Concat(new[] { "click tile 1 1", "wait 2", "click object Placeable_Desk(Clone)" })
            .Concat(Enumerable.Repeat(new[] { "wait 0.1", "show" }, 14).SelectMany(x => x))
            .Concat(new[] { "press Panel_Options.ClosePanel", "wait 1", "click tile 3 2", "wait 1", "show", "click tile 0 2", "wait 1", "show" })
            .ToArray();
        string[] s = Play.Screens(Office(walk));
        string round = string.Concat(s.Take(14)), toDesk = string.Concat(s.Skip(14).Take(14));

        foreach (string tile in new[] { "1,1", "2,1", "2,2", "2,3" })
            Assert.Contains("tile " + tile + " Move walking", round);
        Assert.DoesNotContain("tile 1,2", round);
        Assert.DoesNotContain("tile 0,2", round);
        Assert.Contains("tile 0,4 Move [active]", s[13]);

        foreach (string tile in new[] { "2,1", "2,2", "2,3", "1,3" })
            Assert.Contains("tile " + tile + " Move walking", toDesk);
        Assert.Contains("tile 1,2 Move [active]", s[27]);
        Assert.Contains("panel: Panel_Options", s[27]);

        // The closed tiles 3,2 and 0,2 are never walked to.
        Assert.Contains("tile 1,2 Move [active]", s[28]);
        Assert.Contains("tile 1,2 Move [active]", s[29]);
    }
}
