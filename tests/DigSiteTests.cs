// The dig site played through the host on Red Gully with seed 7,
// from a saved player and team in the office, and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DigSiteTests
{
    private static readonly string[] ToDigSite =
    {
        Play.Title, "press Panel_Title.BeginGame", "wait 4", "press Placeable_Pegboard.Interact", "wait 2",
        "toggle Panel_LocationSelect_Location_Option on", "wait 1", "toggle Panel_LocationSelect_DigSite_Option on", "wait 1",
        "press Panel_LocationSelect.SubmitDigSite", "wait 5",
    };

    /// <summary>Ann walks below the buried animal at 4,2 and digs 4,2 to 5,3.</summary>
    private static readonly string[] DigAnimal =
    {
        "press Panel_DigStart.StartDig", "wait 1", "click tile 3 2", "wait 4", "press Popup_Dig.SetPlayerState", "wait 1",
        "mouse down tile 4 2", "mouse move tile 4 3", "mouse move tile 5 3", "mouse up tile 5 3", "wait 1",
    };

    /// <summary>Two bandage strips across the fossil at the screen's centre.</summary>
    private static readonly string[] Bandage =
    {
        "mouse down 640 335", "mouse move 710 335", "mouse up 710 335", "show",
        "mouse down 640 365", "mouse move 710 365", "mouse up 710 365", "wait 1", "show",
    };

    private static string Run(string save, params string[][] parts)
    {
        return Play.Run(save, ToDigSite.Concat(parts.SelectMany(p => p)).ToArray());
    }

    private static string Save(Func<string, string> edit = null)
    {
        return Play.CopySave(Play.OfficeSave.Value, edit);
    }

    [Fact]
    public void DigSite_StartPanel_Walk_And_SwitchCharacters()
    {
        string[] s = Play.Screens(Run(Save(), new[] { "show", "click 1200 650", "wait 3", "show", "press Panel_DigStart.StartDig", "wait 1", "show",
            "click tile 1 1", "wait 3", "show", "toggle UI_DigSite_CharacterSelect@2 on", "wait 1", "show", "click object Character- Amir Grant", "wait 1", "show" }));
        Assert.Contains("panel: Panel_DigStart", s[0]);
        Assert.Contains("label digSiteTitle: Dig Site: Red Gully", s[0]);
        Assert.Contains("label digSiteInfo: Era: Middle Permian", s[0]);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 0,0 Move [active]", s[0]);
        Assert.Contains("character: Bram Grant (Paleoecologist) tile 1,0", s[0]);
        Assert.Contains("character: Amir Grant (Geochemist) tile 2,0", s[0]);
        // the start panel hides the HUD and holds the pointer: a click near a corner of the screen walks nobody
        Assert.DoesNotContain("label name:", s[0]);
        Assert.Contains("character: Ann Lee (Paleontologist) tile 0,0 Move [active]", s[1]);
        // flags mark the buried finds, never on the outer rows
        var flags = Regex.Matches(s[0], @"stack (\d+),(\d+) height \d flag").Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToList();
        Assert.True(flags.Count >= 6);
        Assert.DoesNotContain(flags, f => f.Item1 == 0 || f.Item2 == 0 || f.Item1 == 13 || f.Item2 == 13);
        // the dig starts with the Dig button up, and it follows each member switched to
        Assert.DoesNotContain("panel: Panel_DigStart", s[2]);
        Assert.Contains("label name: Ann Lee", s[2]);
        Assert.Contains("label digLabel: Dig", s[2]);
        Assert.Contains("Ann Lee (Paleontologist) tile 1,1 Move [active]", s[3]);
        Assert.Contains("Bram Grant (Paleoecologist) tile 1,0 Move [active]", s[4]);
        Assert.Contains("label digLabel: Dig", s[4]);
        Assert.Contains("Amir Grant (Geochemist) tile 2,0 Move [active]", s[5]);
        Assert.Contains("label digLabel: Dig", s[5]);
    }

    [Fact]
    public void Dig_RevealsOwnFinds_And_CancelReturnsToWalking()
    {
        string[] s = Play.Screens(Run(Save(), DigAnimal, new[] { "show", "toggle UI_DigSite_CharacterSelect@2 on", "wait 1", "show",
            "wait 3", "click tile 6 1", "wait 1", "toggle UI_DigSite_CharacterSelect@1 on", "wait 10", "show",
            "press Popup_Dig.SetPlayerState", "wait 1", "show", "press Popup_Dig.CancelDig", "wait 3", "show" }));
        Assert.Contains("Ann Lee (Paleontologist) tile 3,2 Work [active]", s[0]);
        Assert.DoesNotContain("find:", s[0]);
        Assert.Contains("find: Dicynodon (Animal) at 4,2", s[2]);
        Assert.Contains("Ann Lee (Paleontologist) tile 3,2 Move [active]", s[2]);
        // another member walks to the tile clicked while her dig goes on, past its dug blocks
        Assert.Contains("Bram Grant (Paleoecologist) tile 6,1 Move", s[2]);
        // the cancel button is up while she works, gone once another member is switched to, and
        // gone once the dig is over
        Assert.Contains("label cancelLabel: Cancel", s[0]);
        Assert.DoesNotContain("label cancelLabel: Cancel", s[1]);
        Assert.Contains("label digLabel: Dig", s[1]);
        Assert.DoesNotContain("label cancelLabel: Cancel", s[2]);
        Assert.Contains("tile 3,2 Select [active]", s[3]);
        Assert.Contains("tile 3,2 Move [active]", s[4]);
    }

    [Fact]
    public void Recover_Animal_BandagedUntilCovered()
    {
        string[] s = Play.Screens(Run(Save(), DigAnimal, new[] { "wait 15", "click tile 4 2", "wait 3", "show" }, Bandage));
        Assert.Contains("panel: Panel_Recovery", s[0]);
        Assert.Contains("Ann Lee (Paleontologist) tile 4,2 Recover [active]", s[0]);
        Assert.DoesNotContain("panel: Popup_Recovery", s[1]);
        Assert.Contains("panel: Popup_Recovery", s[2]);
        Assert.Contains("label artifactName: Dicynodon", s[2]);
        Assert.Contains("label artifactEra: Middle Permian", s[2]);
        Assert.Contains("label artifactAmount: 55 %", s[2]);
        Assert.Contains("label artifactDescription: A tusked plant eater", s[2]);
        // the HUD stays hidden under the activity and its popup
        Assert.All(s, screen => Assert.DoesNotContain("label name:", screen));
    }

    [Fact]
    public void Recover_Plant_ByRubbing_And_Rock_ByTapping()
    {
        var rub = Enumerable.Range(0, 26).SelectMany(i => new[] { "mouse move 660 360", "wait 0.1", "mouse move 500 360", "wait 0.1" });
        var tap = Enumerable.Repeat("click ui mineralCollider", 9);
        string[] s = Play.Screens(Run(Save(), new[] { "press Panel_DigStart.StartDig", "wait 1",
            // the plant expert digs the plant at 2,3 from 2,2 and rubs it out
            "toggle UI_DigSite_CharacterSelect@2 on", "wait 1", "click tile 2 2", "wait 3", "press Popup_Dig.SetPlayerState", "wait 1",
            "mouse down tile 2 3", "mouse up tile 2 3", "wait 6", "click tile 2 3", "wait 3", "mouse down 500 360" },
            rub.Take(40).ToArray(), new[] { "show" }, rub.Skip(40).ToArray(), new[] { "mouse up 500 360", "wait 3", "show",
            // the rock expert digs the rock at 2,4 from 1,4 and cracks it
            "press Panel_Recovery.DisableRecovered", "wait 1", "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@1", "wait 6",
            "toggle UI_DigSite_CharacterSelect@3 on", "wait 1", "click tile 1 4", "wait 4", "press Popup_Dig.SetPlayerState", "wait 1",
            "mouse down tile 2 4", "mouse up tile 2 4", "wait 6", "click tile 2 4", "wait 3" },
            tap.ToArray(), new[] { "show", "click ui mineralCollider", "wait 1", "show", "wait 4", "show" }));
        Assert.Matches(@"fill floraRecoveryPanel/sprite: 0\.[1-9]", s[0]);
        Assert.DoesNotContain("panel: Popup_Recovery", s[0]);
        Assert.Contains("label artifactName: Schizoneura", s[1]);
        Assert.Contains("Bram Grant (Paleoecologist) tile 2,3 Catalog [active]", s[1]);
        Assert.Contains("fill mineralRecoveryPanel/crackSprite: 0.90", s[2]);
        Assert.DoesNotContain("panel: Popup_Recovery", s[2]);
        // the rock splits into the two halves of its own sprite
        Assert.Contains("rock half: miniGame_rock_left_crystal", s[3]);
        Assert.Contains("rock half: miniGame_rock_right_crystal", s[3]);
        Assert.Contains("label artifactName: Calcite", s[4]);
        Assert.Contains("Amir Grant (Geochemist) tile 2,4 Catalog [active]", s[4]);
    }

    [Fact]
    public void Catalog_FindGoesOnlyToItsPeriods_AndRaisesProgress()
    {
        string[] s = Play.Screens(Run(Save(), DigAnimal, new[] { "wait 15", "click tile 4 2", "wait 3" }, Bandage, new[] {
            "wait 1", "press Panel_Recovery.DisableRecovered", "wait 1",
            // Dicynodon lived in the Middle and Late Permian, not the Early Triassic
            "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@3", "wait 4", "show",
            "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@1", "wait 4", "show",
            "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@2", "wait 4", "show" }));
        Assert.Contains("panel: Panel_FossilRecord", s[2]);
        Assert.DoesNotContain("Dicynodon/specimenSprite", s[2]);
        Assert.Contains("fill Specimen_MiddlePermian_Dicynodon/specimenSprite: 0.55", s[3]);
        // the catalog closes: the animal bar at 55 of 250, one find of eleven gone
        Assert.Contains("cannot be picked up", s[3] + s[4]);
        Assert.DoesNotContain("panel: Panel_FossilRecord", s[4]);
        Assert.Contains("fill faunaProgress/fillBar: 0.22", s[4]);
        Assert.Contains("fill digOverlay/remainingSpecimens: 0.91", s[4]);
        Assert.Contains("Ann Lee (Paleontologist) tile 4,2 Move [active]", s[4]);
    }

    [Fact]
    public void Walk_StepsOneLevelAtATime()
    {
        // 9,9 lies two levels above 10,9: from 11,9 the walk goes round by 11,10, 10,10 and 9,10
        string[] s = Play.Screens(Run(Save(), new[] { "press Panel_DigStart.StartDig", "wait 1", "click tile 11 9", "wait 12", "show",
            "click tile 9 9", "wait 0.5", "show", "wait 0.5", "show", "wait 2", "show" }));
        Assert.Contains("Ann Lee (Paleontologist) tile 11,9 Move [active]", s[0]);
        Assert.Contains("Ann Lee (Paleontologist) tile 11,10 Move walking [active]", s[1]);
        Assert.Contains("Ann Lee (Paleontologist) tile 10,10 Move walking [active]", s[2]);
        Assert.Contains("Ann Lee (Paleontologist) tile 9,9 Move [active]", s[3]);
    }

    [Fact]
    public void DigArea_IsClampedToTheOccupationsRange()
    {
        // range 3: dragging from 4,2 to 8,6 selects 4..6 by 2..4, the six stacks of height 5 there,
        // three seconds of work each
        string[] s = Play.Screens(Run(Save(), DigAnimal.Take(7).ToArray(), new[] { "mouse move tile 8 6", "mouse up tile 8 6",
            "wait 18", "show", "wait 3", "show" }));
        Assert.Contains("tile 3,2 Work [active]", s[0]);
        Assert.Contains("tile 3,2 Move [active]", s[1]);
    }

    [Fact]
    public void DigArea_ASecondSelectionEndingOnTheSameStackWorksItsOwnStacks()
    {
        // after 4,2 to 5,3, Ann digs from 4,3 the one stack 4,4 by a drag that ends on 5,3 again:
        // three seconds of work, not twelve on the first area's stacks
        string[] s = Play.Screens(Run(Save(), DigAnimal, new[] { "wait 15", "click tile 4 3", "wait 3", "press Popup_Dig.SetPlayerState", "wait 1",
            "mouse down tile 4 4", "mouse move tile 5 3", "mouse up tile 5 3", "wait 1", "show", "wait 6", "show" }));
        Assert.Contains("tile 4,3 Work [active]", s[0]);
        Assert.Contains("tile 4,3 Move [active]", s[1]);
    }

    /// <summary>Card N's character walks to stand, digs target alone, recovers its find and catalogs it in the Middle Permian.</summary>
    private static string[] Find(int card, string stand, string target, string[] activity, string walk = "wait 5")
    {
        return new[] { "toggle UI_DigSite_CharacterSelect@" + card + " on", "wait 1", "click tile " + stand, walk, "press Popup_Dig.SetPlayerState",
            "wait 1", "mouse down tile " + target, "mouse up tile " + target, "wait 6", "click tile " + target, "wait 3" }
            .Concat(activity).Concat(new[] { "wait 5", "press Panel_Recovery.DisableRecovered", "wait 1",
            "dragdrop Panel_FossilRecord_DragDrop Panel_FossilRecord_PeriodArea@1", "wait 6" }).ToArray();
    }

    [Fact]
    public void Expedition_EndsWhenEveryTypeMeetsItsRequirement_ThenThePostDigCutscene()
    {
        // a fresh team's first finds, each worth what its recovery gives: two plants (59 + 65 of
        // 100), two rocks (67 + 67 of 100) and five animals, the Diictodon twice (55 + 44 + 53 + 51
        // + 69 of 250); the new finds then join the office's fossil timeline
        var rub = new[] { "mouse down 500 360" }.Concat(Enumerable.Range(0, 26).SelectMany(i => new[] { "mouse move 660 360", "wait 0.1", "mouse move 500 360", "wait 0.1" }))
            .Append("mouse up 500 360").ToArray();
        string[] tap = Enumerable.Repeat("click ui mineralCollider", 10).ToArray();
        string[] bandage = Bandage.Where(c => c != "show").ToArray();
        string[] s = Play.Screens(Run(Save(), new[] { "press Panel_DigStart.StartDig", "wait 1" },
            Find(2, "2 2", "2 3", rub), Find(3, "1 4", "2 4", tap), Find(1, "3 2", "4 2", bandage), Find(1, "1 4", "1 5", bandage),
            Find(1, "1 6", "2 6", bandage), Find(2, "4 12", "5 12", rub, "wait 9"), Find(3, "4 11", "5 11", tap, "wait 9"),
            Find(1, "6 7", "7 7", bandage), new[] { "wait 4", "show" }, Find(1, "5 8", "5 9", bandage),
            new[] { "show", "press Panel_DigComplete.EndDig", "wait 8", "show" }));
        Assert.Contains("fill faunaProgress/fillBar: 0.80", s[0]);
        Assert.DoesNotContain("Panel_DigComplete", s[0]);
        Assert.Contains("panel: Panel_DigComplete", s[1]);
        Assert.StartsWith("scene: PostDig_Office  stage: Cutscene", s[2]);
        Assert.Contains("Let's see what the Middle Permian gave us.", s[2]);
    }

    [Fact]
    public void AfterEveryPeriod_EndDigButton_ReturnsToOffice()
    {
        string[] s = Play.Screens(Run(Save(t => t.Replace("\"progressedPeriod\":\"MiddlePermian\"", "\"progressedPeriod\":\"Complete\"")),
            new[] { "press Panel_DigStart.StartDig", "wait 1", "show", "press UI_DigSite.EndDig", "wait 4", "show" }));
        Assert.Contains("label endDigLabel: End Dig", s[0]);
        Assert.StartsWith("scene: Office", s[1]);
    }
}
