/*
 * Each test starts the game as a fresh process on a save folder through Play.Run, feeds it a
 * command list built from Play's shared steps, splits the printed output into screens with
 * Play.Screens and checks the lines of each screen. Command prefixes such as _created and
 * _teamReady are reused, and With appends a test's own commands to them. Screens are indexed in
 * the order of the "show" commands, so adding or removing a show shifts every index after it.
 * Tests that run a second process on the same save check what the first run persisted.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The start screen: title and intro, player creation, team select and tutorial choice, options.</summary>
public class StartScreenTests
{
    /// <summary>A new player's creation as far as the Submit button (Ann Lee, She/Her, the first occupation).</summary>
    private static readonly string[] _created = Play.CreatePlayer();

    /// <summary>Then team select with the Paleontologist player, a plant and a rock member dragged on: ready.</summary>
    private static readonly string[] _teamReady = _created.Concat(Play.SubmitPlayer).Concat(Play.PickTeam()).ToArray();

    /// <summary>
    /// Splitting into lines lets Assert.Contains match a whole line exactly, where Contains on the
    /// screen string would also accept a longer line holding the same text.
    /// </summary>
    private static string[] Lines(string screen)
    {
        return screen.Split('\n');
    }

    /// <summary>
    /// Concat builds a new array, so the shared static prefixes are never changed by one test's
    /// additions.
    /// </summary>
    private static string[] With(string[] first, params string[] then)
    {
        return first.Concat(then).ToArray();
    }

    [Fact]
    public void IntroThenTitleCreditsOptionsAndQuit()
    {
        // The waits put shows at 3 s, 7 s and 10 s, catching the first logo, the second logo and
        // then the title, which opens about 8.8 s in.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), "wait 3", "show", "wait 4", "show", "wait 3", "show",
            "press Panel_Title.PlayCredits", "wait 1", "show",
            "press Panel_Credits.GoBack", "wait 1", "show",
            "press Panel_Title.ShowOptions", "wait 1", "show",
            "press Panel_Options.ClosePanel", "wait 1", "show",
            "press Panel_Title.Quit", "show"));
        // Seven shows must give exactly seven screens, so a show that printed no "scene: " line
        // would fail here before the indexed checks.
        Assert.Equal(7, s.Length);
        Assert.Contains("panel: Panel_Intro", s[0]);
        Assert.Contains("label logo: fenveRex logo", s[0]);
        Assert.DoesNotContain("panel: Panel_Title", s[0]);
        Assert.Contains("label logo: nsf logo", s[1]);
        Assert.DoesNotContain("fenveRex", s[1]);
        Assert.Contains("panel: Panel_Title", s[2]);
        Assert.DoesNotContain("panel: Panel_Intro", s[2]);
        Assert.Contains("panel: Panel_Credits", s[3]);
        Assert.Contains("panel: Panel_Title", s[4]);
        Assert.Contains("panel: Panel_Options", s[5]);
        Assert.Contains("panel: Panel_Title", s[6]);
    }

    [Fact]
    public void CreatePlayerWithPaletteAndCustomColours()
    {
        // The first nine creation steps run up to SetBodyType. The hairstyle toggle and a show are
        // put in place of the tenth step, which opens the hair colour picker, and Skip(10) resumes
        // at its SelectColor.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), With(_created.Take(9).ToArray(),
            "toggle Panel_PlayerCreation_Hairstyle@3 on",
            "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @1", "show").Concat(_created.Skip(10))
            .Concat(new[] { "show", "press Panel_PlayerCreation.Submit", "wait 2", "show" }).ToArray()));
        // the hair button opens the picker with the hair palette
        Assert.Contains("colour colorOptions0: 2B1A0EFF", s[0]);
        Assert.Contains("colour colorOptions5: 1C1C1CFF", s[0]);
        // While the hair picker is open, the body type labels are not on screen.
        Assert.DoesNotContain("label Type 1", s[0]);
        // the chosen palette colours and the custom one (hue 0.3, saturation 0.5, brightness 0.8), opaque
        Assert.Contains("colour ColorButton_Hair: 5A3825FF", s[1]);
        Assert.Contains("colour ColorButton_Skin: E0AC69FF", s[1]);
        Assert.Contains("colour ColorButton_Pant: 2F4F4FFF", s[1]);
        // Hue 0.3 is 108 degrees. With saturation 0.5 and brightness 0.8, chroma is 0.4 and the
        // minimum is 0.4, which gives R 0.48, G 0.8 and B 0.4. That is 7A, CC and 66, with alpha
        // FF.
        Assert.Contains("colour ColorButton_Shirt: 7ACC66FF", s[1]);
        Assert.Contains("preview: bodyType1(Clone) hair hair_4 5A3825FF", s[1]);
        Assert.Contains("panel: Panel_TeamSelect", s[2]);
        Assert.Contains("label nameLabel: Ann Lee", s[2]);
        Assert.Contains("label memberAmountLabel: (1 out of 3 members)", s[2]);
    }

    [Fact]
    public void NextAndSubmitShowOnlyWhenTheirFieldsAreSet()
    {
        // The second and third colours are set without picking an option. Only the fourth is left
        // unset until after the first Submit, and it is set after the fifth show.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), Play.Title, "press Panel_Title.BeginGame", "wait 1",
            "press Panel_PlayerCreation.SetName Ann Lee", "press Panel_PlayerCreation.SetPronoun She/Her true", "show",
            "press Panel_PlayerCreation.NextPage", "wait 1", "show",
            "toggle Panel_PlayerCreation_Occupation on", "show",
            "press Panel_PlayerCreation.NextPage", "wait 1",
            "press Panel_PlayerCreation.SetBodyType \"Type 1\" true",
            "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @1",
            "press Panel_PlayerCreation_ColorPicker_ColorOption.SelectColor @2", "press Panel_PlayerCreation.SetColor",
            "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @2", "press Panel_PlayerCreation.SetColor",
            "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @3", "press Panel_PlayerCreation.SetColor",
            "show", "press Panel_PlayerCreation.Submit", "wait 2", "show",
            "press Panel_PlayerCreation_ColorButton.EnableColorSelecting @4", "press Panel_PlayerCreation.SetColor", "show"));
        // This show comes after name and pronoun but before any occupation, so the Next button
        // must not be shown yet.
        Assert.DoesNotContain("label nextButton", s[0]);
        // NextPage before the occupation stays on the first page
        Assert.Contains("label She/Her", s[1]);
        Assert.Contains("label nextButton: Next", s[2]);
        Assert.DoesNotContain("label submitButton", s[3]);
        // Submit without the fourth colour saves nothing
        Assert.Contains("panel: Panel_PlayerCreation", s[4]);
        Assert.DoesNotContain("label submitButton", s[4]);
        Assert.Contains("label submitButton: Submit", s[5]);
    }

    [Theory]
    [InlineData("Ann Marie Lee", "Ann Marie")]
    [InlineData("Cher", "Cher")]
    public void SetNameKeepsTheFirstTwoWords(string typed, string shown)
    {
        // Only the SetName step is rewritten. Every other creation step stays the same, and each
        // InlineData case runs in its own process and save.
        string[] commands = _created.Select(c => c.Replace("SetName Ann Lee", "SetName " + typed)).ToArray();
        string screen = Play.LastScreen(Play.Run(Play.NewSave(), With(commands, "press Panel_PlayerCreation.Submit", "wait 2", "show")));
        // The team select name label is matched as a whole line, so "Ann Marie Lee" showing in
        // full would fail the "Ann Marie" case.
        Assert.Contains("label nameLabel: " + shown, Lines(screen));
    }

    [Fact]
    public void TeamSubmitOffersTheTutorialWhosePlayStartsItAndTheSaveResumesIt()
    {
        // The same save folder is used again by the second process below.
        string save = Play.NewSave();
        string[] s = Play.Screens(Play.Run(save, With(_teamReady, "show", "click ui submitButton", "wait 1", "show",
            "press Panel_Tutorial_Select.PlayTutorial", "wait 4", "show")));
        // Three out of three counts the player together with the two dragged members.
        Assert.Contains("label readyLabel: READY", s[0]);
        Assert.Contains("label memberAmountLabel: (3 out of 3 members)", s[0]);
        Assert.Contains("panel: Panel_Tutorial_Select", s[1]);
        Assert.Contains("label playButton: Play tutorial", s[1]);
        Assert.Contains("label skipButton: Skip tutorial", s[1]);
        Assert.DoesNotContain("panel: Panel_TeamSelect", s[1]);
        Assert.Contains("scene: Intro_DigSite  stage: Cutscene", s[2]);
        Assert.Contains("character: Bram Grant (Paleoecologist)", s[2]);
        Assert.Contains("character: Amir Grant (Geochemist)", s[2]);

        // A new process on the same save goes from the title straight back into the tutorial
        // cutscene, with the saved members.
        string resumed = Play.LastScreen(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 4", "show"));
        Assert.Contains("scene: Intro_DigSite  stage: Cutscene", resumed);
        Assert.Contains("character: Bram Grant (Paleoecologist)", resumed);
    }

    [Fact]
    public void SlotsTakeOnlyTheirTypeWhenFreeAndSubmitNeedsTwo()
    {
        // The dragdrop indices select options and slots by position. The first two drops are made
        // onto the wrong slot types, and the screen after them checks that they were refused.
        string[] s = Play.Screens(Play.Run(Play.NewSave(), With(_created, "press Panel_PlayerCreation.Submit", "wait 2",
            "toggle Panel_TeamSelect_Occupation_Select@2 on", "wait 1", "show",
            // a plant member onto the rock slot, an animal one onto the player's slot: both go back
            "dragdrop Panel_TeamSelect_Option@2 Panel_TeamSelect_SelectedArea@3",
            "toggle Panel_TeamSelect_Occupation_Select@1 on", "wait 1",
            "dragdrop Panel_TeamSelect_Option@2 Panel_TeamSelect_SelectedArea@2", "show",
            // a plant member onto the plant slot, then a second onto it
            "toggle Panel_TeamSelect_Occupation_Select@2 on", "wait 1",
            "dragdrop Panel_TeamSelect_Option@2 Panel_TeamSelect_SelectedArea@1",
            "dragdrop Panel_TeamSelect_Option@3 Panel_TeamSelect_SelectedArea@1", "show",
            // Submit while NOT READY does nothing, and a later click once ready still submits
            "click ui submitButton", "wait 4", "show",
            "toggle Panel_TeamSelect_Occupation_Select@4 on", "wait 1",
            "dragdrop Panel_TeamSelect_Option@3 Panel_TeamSelect_SelectedArea@3", "click ui submitButton", "wait 1", "show")));
        Assert.Contains("label occupationDescriptionLabel: Pieces together", s[0]);
        // Lines are counted by exact match, so only labels holding exactly this occupation name
        // count.
        Assert.Equal(3, Lines(s[0]).Count(l => l == "label occupationLabel: Paleoecologist"));
        Assert.Contains("label occupationDescriptionLabel: Studies the bones", s[1]);
        Assert.Equal(4, Lines(s[1]).Count(l => l == "label occupationLabel: Paleontologist"));
        Assert.Contains("label memberAmountLabel: (1 out of 3 members)", s[1]);
        // A second member dropped onto the already filled plant slot does not raise the count past
        // two.
        Assert.Contains("label memberAmountLabel: (2 out of 3 members)", s[2]);
        Assert.Contains("label readyLabel: NOT READY", s[2]);
        Assert.Equal(3, Lines(s[2]).Count(l => l == "label occupationLabel: Paleoecologist"));
        // Even after four seconds, a Submit while NOT READY leaves the run in the Start scene on
        // team select.
        Assert.Contains("scene: Start", s[3]);
        Assert.Contains("panel: Panel_TeamSelect", s[3]);
        // The rock member fills the last slot, so the same Submit button now goes through to the
        // tutorial choice.
        Assert.Contains("panel: Panel_Tutorial_Select", s[4]);
    }

    [Fact]
    public void SkipTutorialGoesToTheOfficeAndTheSaveResumesThere()
    {
        string save = Play.NewSave();
        string[] s = Play.Screens(Play.Run(save, With(_teamReady, "click ui submitButton", "wait 1", "show",
            "press Panel_Tutorial_Select.SkipTutorial", "wait 4", "show")));
        Assert.Contains("label skipButton: Skip tutorial", s[0]);
        // Skipping lands in the office with the stage set to MainGameplay. The check after it
        // confirms the saved player is placed there.
        Assert.Contains("scene: Office  stage: MainGameplay", s[1]);
        Assert.Contains("character: Ann Lee (Paleontologist)", s[1]);

        // A fresh process on this save resumes in the office, not at the title or in a cutscene.
        string resumed = Play.LastScreen(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 4", "show"));
        Assert.Contains("scene: Office  stage: MainGameplay", resumed);
    }

    [Fact]
    public void OptionsChangeTheScreenAndDeleteTheSave()
    {
        string save = Play.NewSave();
        // A player is saved without a team, so the save holds data that DeleteData can remove
        // below.
        Play.Run(save, With(_created, "press Panel_PlayerCreation.Submit", "wait 1"));
        string[] s = Play.Screens(Play.Run(save, Play.Title, "press Panel_Title.ShowOptions", "wait 1", "show",
            "press Panel_Options.ResolutionUp", "press Panel_Options.ResolutionUp", "show",
            "press Panel_Options.ResolutionDown", "press Panel_Options.ResolutionDown", "press Panel_Options.ResolutionDown", "show",
            "toggle UIToggle on", "press Panel_Options.ConfirmSettings", "press Panel_Options.ClosePanel", "wait 1", "show",
            "press Panel_Title.ShowOptions", "wait 1", "show",
            "press Panel_Options.DeleteData", "press Panel_Options.ClosePanel", "wait 1", "press Panel_Title.BeginGame", "wait 1", "show"));
        Assert.Contains("label resolutionPrompt: 1280 x 720 @ 60Hz", s[0]);
        Assert.DoesNotContain("on: fullscreenToggle", s[0]);
        // up twice from the third of four modes wraps to the first, down three times wraps to the second
        Assert.Contains("label resolutionPrompt: 800 x 600 @ 60Hz", s[1]);
        Assert.Contains("label resolutionPrompt: 1024 x 768 @ 60Hz", s[2]);
        Assert.Contains("panel: Panel_Title", s[3]);
        // Reopening options shows the resolution and fullscreen that were confirmed before
        // closing, so ConfirmSettings kept them.
        Assert.Contains("label resolutionPrompt: 1024 x 768 @ 60Hz", s[4]);
        Assert.Contains("on: fullscreenToggle", s[4]);
        // After DeleteData, BeginGame in the same run starts player creation again.
        Assert.Contains("panel: Panel_PlayerCreation", s[5]);

        // A third process shows that the deletion was written to the save folder, not only applied
        // in memory.
        string next = Play.LastScreen(Play.Run(save, Play.Title, "press Panel_Title.BeginGame", "wait 1", "show"));
        Assert.Contains("panel: Panel_PlayerCreation", next);
    }
}
