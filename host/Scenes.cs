// The scenes the game loads by name, made as the scene files would hold them, with blank
// placeholder art. Start holds the game root (Welbevio and its managers), the main camera and the
// UI root; the others hold their world and, for a cutscene, an object SceneManagers with its
// Cutscene_<scene>. The UI root sits far from the world so a point test never hits both.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SmoothMoves;
using UnityEngine;

/// <summary>
/// Lays out each scene's objects in code, using Filler for the references the scene file would wire
/// and setting by hand what Fill leaves alone: values, arrays, text, layout, toggle groups and
/// callbacks. Fill only fills references that are still empty, so every hand-set reference must be
/// assigned before the Fill call that would otherwise make a child for it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Tiles sit on FloorTile, placeables and the artifact on Interactable, the character on
    /// Player, and the UI root on UILayer; Filler.Child copies its parent's layer, so every UI
    /// object made under the root stays on layer 5.
    /// </summary>
    public const int UILayer = 5, FloorTile = 8, Interactable = 9, Player = 10;
    /// <summary>
    /// Filler.Child reparents without keeping world position, so a child at local origin lands on
    /// its parent; the whole UI tree therefore gathers around this point.
    /// </summary>
    private static readonly Vector3 _uiOrigin = new Vector3(10000, 0, 0);

    /// <summary>
    /// A name not listed falls through and builds nothing. Each cutscene scene first builds its
    /// world, exactly as the plain scene does, and only then adds the cutscene object.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "Start": BuildStart(); break;
            case "Office": Office(); break;
            case "DigSite": DigSite(); break;
            case "Intro_DigSite": DigSite(); Cutscene<Cutscene_Intro_DigSite>(); break;
            case "Intro_Office": Office(); Cutscene<Cutscene_Intro_Office>(); break;
            case "Tutorial_Office": Office(); Cutscene<Cutscene_Tutorial_Office>(); break;
            case "PostDig_Office": Office(); Cutscene<Cutscene_PostDig_Office>(); break;
        }
    }

    /// <summary>
    /// Fill makes the cutscene's empty references as children of SceneManagers, except the shared
    /// UI types, which it looks up among the objects already loaded.
    /// </summary>
    private static void Cutscene<T>() where T : Component
    {
        var go = new GameObject("SceneManagers");
        Filler.Fill(go.AddComponent<T>());
    }

    /// <summary>
    /// Each entry is a six-digit hex colour without a leading '#', turned into a Color by the
    /// HexToColor extension.
    /// </summary>
    private static Color[] Palette(params string[] hex)
    {
        return hex.Select(h => h.HexToColor()).ToArray();
    }

    /// <summary>The sprite kinds the data files name for each type of specimen.</summary>
    private static List<string> SpriteTypes(string type)
    {
        // The file is read again on every call, and it is scanned as text rather than parsed as
        // JSON.
        string json = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Specimens.json"));
        var kinds = new List<string>();
        // Scans the text after the first quoted type name, up to the next ']', and takes the first
        // quoted string after each "SpriteType" key. For example, "Plant": [{"SpriteType":
        // "fern"}, {"SpriteType": "moss"}] splits into parts beginning ": [{", ": \"fern\"}, {"
        // and ": \"moss\"}"; after skipping the first part, the text between the first pair of
        // quotes in each gives fern and moss. If the type name never appears, indexing [1] throws.
        foreach (string part in json.Split(new[] { "\"" + type + "\"" }, StringSplitOptions.None)[1].Split(']')[0].Split(new[] { "\"SpriteType\"" }, StringSplitOptions.None).Skip(1))
            kinds.Add(part.Split('"')[1]);
        return kinds.Distinct().ToList();
    }

    private static List<Sprite> Sprites(string prefix, IEnumerable<string> names)
    {
        // Each name becomes a 100 by 100 placeholder named prefix plus name; "icon_" and "fern"
        // give "icon_fern".
        return names.Select(n => Filler.Sprite(prefix + n)).ToList();
    }

    /// <summary>
    /// Reuses a UIToggle already on the object (Fill may have added one) or adds one. The group
    /// number makes the toggles sharing it exclusive in NGUI, while group 0 leaves a toggle on its
    /// own. The callback is appended to onChange and reads UIToggle.current for the new value.
    /// </summary>
    private static T Toggle<T>(T c, int group, EventDelegate.Callback onChange) where T : Component
    {
        UIToggle toggle = c.GetComponent<UIToggle>() ?? c.gameObject.AddComponent<UIToggle>();
        toggle.group = group;
        EventDelegate.Add(toggle.onChange, onChange);
        return c;
    }

    private static UILabel Label(Transform parent, string name, string text)
    {
        // Child fills the label first; the text is set afterwards, so Fill cannot touch it.
        UILabel label = Filler.Child<UILabel>(parent, name);
        label.text = text;
        return label;
    }

    private static T[] Children<T>(Component owner, string field, int count, Action<T, int> set = null, Transform parent = null) where T : Component
    {
        // Makes count filled children named after the field without its underscore plus an index,
        // so "_occupationToggles" with 5 gives occupationToggles0 to occupationToggles4. They go
        // under parent when given, else under owner.
        T[] items = Enumerable.Range(0, count).Select(i => Filler.Child<T>(parent ?? owner.transform, field.TrimStart('_') + i)).ToArray();
        // The per-item setup runs only after every item exists, and before the array is stored.
        if (set != null) for (int i = 0; i < count; i++) set(items[i], i);
        // The field must accept a T[]; otherwise FieldInfo.SetValue throws an ArgumentException.
        Filler.Set(owner, field, items);
        return items;
    }

    /// <summary>A character rig: the bones Character_Art and Panel_PlayerCreation colour and hang hair on.</summary>
    private static BoneAnimation Rig(string name)
    {
        // The fifteen bones listed below are flat children of the rig root, not a nested chain;
        // each carries a filled SpriteRenderer named after its bone.
        var go = new GameObject(name);
        go.AddComponent<SkinnedMeshRenderer>();
        BoneAnimation rig = go.AddComponent<BoneAnimation>();
        foreach (string bone in new[] { "waist", "legR", "shinR", "legL", "shinL", "bodyR", "bodyL", "armR", "armL", "lowerArmL", "handL", "neck", "head", "lowerArmR", "handR" })
            Filler.Child<SpriteRenderer>(go.transform, bone);
        // Returns the prefab's BoneAnimation, so each call yields a separate rig prefab.
        return Engine.MakePrefab(rig);
    }

    #region Start

    private static void BuildStart()
    {
        // The UI is built first so that Fill on the managers below finds the shared AbstractUI,
        // UI_Overall and UICamera objects with FindObjectOfType rather than making new ones.
        UIRoot root = BuildUI();

        var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>();
        // CameraManager is added after the Camera, so its object already holds one when Fill runs.
        Filler.Fill(cameraObject.AddComponent<CameraManager>());

        // SaveManager, the managers, Welbevio and DebugManager share one object; only UIManager
        // and GameManager are filled here.
        var game = new GameObject("Welbevio");
        game.AddComponent<SaveManager>();
        GameManager gm = game.AddComponent<GameManager>();
        WorldManager wm = game.AddComponent<WorldManager>();
        UIManager ui = game.AddComponent<UIManager>();
        Welbevio welbevio = game.AddComponent<Welbevio>();
        game.AddComponent<DebugManager>();
        // Fill ignores flags, strings, numbers, arrays and masks, so every such value the game
        // reads is set by hand.
        Filler.Set(welbevio, "_init", true);
        Filler.Set(wm, "_locationJsonPath", "Locations.json");
        // The root and its UICamera are set before Fill, so Fill keeps them instead of making
        // child objects for these fields.
        Filler.Set(ui, "_uiRoot", root);
        Filler.Set(ui, "_uiCamera", root.GetComponentInChildren<UICamera>());
        Filler.Fill(ui);

        Filler.Set(gm, "_teamMemberJsonPath", "Team.json");
        Filler.Set(gm, "_specimenJsonPath", "Specimens.json");
        Filler.Set(gm, "_cutsceneJsonPath", "Cutscene_Data.json");
        Filler.Set(gm, "_periodJsonPath", "Periods.json");
        Filler.Set(gm, "membersToCreatePerOccupation", 3);
        // (1 << 8) | (1 << 9) | (1 << 10) = 256 + 512 + 1024 = 1792: floor tiles, interactables
        // and the player.
        Filler.Set(gm, "_layerMask", (LayerMask)((1 << FloorTile) | (1 << Interactable) | (1 << Player)));
        // Six hair, skin, pants and shirt colours each. The character art below uses the first
        // four pants and shirt colours.
        Filler.Set(gm, "_hairColors", Palette("2b1a0e", "5a3825", "a0522d", "d9b380", "e8e8e8", "1c1c1c"));
        Filler.Set(gm, "_skinColors", Palette("ffdbac", "f1c27d", "e0ac69", "c68642", "8d5524", "5c3a1e"));
        Filler.Set(gm, "_pantsColor", Palette("2f4f4f", "556b2f", "8b4513", "191970", "696969", "bdb76b"));
        Filler.Set(gm, "_shirtColor", Palette("b22222", "4682b4", "daa520", "2e8b57", "9932cc", "f5f5dc"));
        // Six hair placeholders, hair_0 to hair_5, matching the six hair colours in count.
        Filler.Set(gm, "_hairSprites", Enumerable.Range(0, 6).Select(i => Filler.Sprite("hair_" + i)).ToArray());
        // One icon per distinct sprite type that Specimens.json names for each specimen type.
        Filler.Set(gm, "_floraSprites", Sprites("icon_", SpriteTypes("Plant")));
        Filler.Set(gm, "_faunaSprites", Sprites("icon_", SpriteTypes("Animal")));
        Filler.Set(gm, "_mineralSprites", Sprites("icon_", SpriteTypes("Rock")));
        Filler.Set(gm, "_characterPrefab", CharacterPrefab());
        // Filled last, after every hand-set reference, so only the fields still empty get made.
        Filler.Fill(gm);
    }

    private static Character CharacterPrefab()
    {
        // The character sits on the Player layer, so the GameManager mask above includes it; its
        // box collider is half a unit wide and one unit tall.
        var go = new GameObject("Character") { layer = Player };
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
        Character character = go.AddComponent<Character>();
        // Child fills the art before the lines below run, so the four rig fields get whatever Fill
        // made and are then replaced by the rig prefabs.
        Character_Art art = Filler.Child<Character_Art>(go.transform, "art");
        Filler.Set(art, "_pantsColor", Palette("2f4f4f", "556b2f", "8b4513", "191970"));
        Filler.Set(art, "_shirtColor", Palette("b22222", "4682b4", "daa520", "2e8b57"));
        foreach (string field in new[] { "_boneAnimationFront1", "_boneAnimationFront2", "_boneAnimationBack1", "_boneAnimationBack2" })
            Filler.Set(art, field, Rig(field.TrimStart('_')));
        Filler.Set(character, "_art", art);
        Filler.Fill(character);
        // _art is set before Fill so the art child is kept; the finished object becomes the
        // character prefab.
        return Engine.MakePrefab(character);
    }

    private static UIRoot BuildUI()
    {
        // The root is made directly rather than through Filler.Child, so it has no parent and
        // takes its layer from here.
        var rootObject = new GameObject("UI Root") { layer = UILayer };
        rootObject.transform.position = _uiOrigin;
        UIRoot root = rootObject.AddComponent<UIRoot>();
        // Fill walks only types in the global namespace, so the Camera is left unfilled.
        Camera cam = Filler.Child<Camera>(rootObject.transform, "Camera");
        // An orthographic size is half the visible height, so on a screen 1080 pixels high, a size
        // of 540 shows 1080 units and one unit covers one pixel.
        cam.orthographicSize = Screen.height / 2f;
        cam.gameObject.AddComponent<UICamera>();

        // Made unfilled so the hand-built panels go in first. The UIPanel is added before Fill so
        // that "_panel", one of Filler's own-component names, resolves to this object's panel.
        UI_Start start = Filler.Child<UI_Start>(rootObject.transform, "UI_Start", false);
        start.gameObject.AddComponent<UIPanel>();
        StartPanels(start);
        Filler.Fill(start);

        UI_Office office = Filler.Child<UI_Office>(rootObject.transform, "UI_Office", false);
        office.gameObject.AddComponent<UIPanel>();
        OfficePanels(office);
        Filler.Fill(office);
        // The options panel is one Fill made, so its checkbox is wired after Fill.
        FullScreenToggle(office.optionsPanel);

        UI_DigSite dig = Filler.Child<UI_DigSite>(rootObject.transform, "UI_DigSite", false);
        dig.gameObject.AddComponent<UIPanel>();
        DigSitePanels(dig);
        Filler.Fill(dig);

        UI_Overall overall = Filler.Child<UI_Overall>(rootObject.transform, "UI_Overall", false);
        overall.gameObject.AddComponent<UIPanel>();
        // Here "_panel" is set to a separate Fade panel under the root before Fill, so it does not
        // fall back to UI_Overall's own UIPanel.
        Filler.Set(overall, "_panel", Filler.Child<UIPanel>(rootObject.transform, "Fade"));
        Filler.Fill(overall);
        // The tooltip panel exists only after Fill, so its data path is set after it.
        Filler.Set(overall.tooltipPanel, "_tooltipJsonPath", "Tooltips.json");
        // The HUD's widget, which SetCharacterInfo shows or hides, holds the name and occupation.
        HUD_CharacterInfo hud = overall.characterInfoHUD;
        // Fill made _name and _occupation as direct children of the HUD. They are moved under the
        // new widget, keeping their local positions.
        UIWidget info = Filler.Child<UIWidget>(hud.transform, "widget");
        foreach (string field in new[] { "_name", "_occupation" })
            ((Component)Filler.Get(hud, field)).transform.SetParent(info.transform, false);
        // "_widget" is one of Filler's own-component names, so Fill pointed it at the HUD's own
        // object; it is repointed at the child that now holds the two labels.
        Filler.Set(hud, "_widget", info);
        UI_Dialogue dialogue = overall.dialoguePanel;
        foreach (UI_Dialogue_Choice choice in new[] { (UI_Dialogue_Choice)Filler.Get(dialogue, "_choiceBox1"), (UI_Dialogue_Choice)Filler.Get(dialogue, "_choiceBox2") })
            Filler.Set(choice, "_uiButton", choice.gameObject.AddComponent<UIButton>());
        // The box holds the name, the line and the portrait (face and hair on its background); the tooltip box its text.
        Transform box = (Transform)Filler.Get(dialogue, "_dialogueBox"), portrait = ((Component)Filler.Get(dialogue, "_bgSprite")).transform;
        foreach (string field in new[] { "_nameLabel", "_dialogueLabel", "_bgSprite", "_faceSprite", "_hairSprite" })
            ((Component)Filler.Get(dialogue, field)).transform.SetParent(field.Contains("Label") || field == "_bgSprite" ? box : portrait, false);
        ((Component)Filler.Get(overall.tooltipPanel, "_dialogueLabel")).transform.SetParent((Transform)Filler.Get(overall.tooltipPanel, "tooltipTransform"), false);
        // Only the root is returned; callers reach the camera through it.
        return root;
    }

    /// <summary>The options' full-screen checkbox tells the panel its value when it changes.</summary>
    private static void FullScreenToggle(Panel_Options options)
    {
        // Group 0, so the checkbox does not clear other toggles. This is called for both the Start
        // and the Office options panels.
        Toggle((UIToggle)Filler.Get(options, "_fullscreenToggle"), 0, () => options.ChooseFullScreen(UIToggle.current.value));
    }

    private static void StartPanels(UI_Start start)
    {
        // Made unfilled, and filled only at the end, so every field set below survives Fill.
        Panel_PlayerCreation creation = Filler.Child<Panel_PlayerCreation>(start.transform, "PlayerCreation", false);
        Filler.Set(start, "_playerCreationPanel", creation);
        Transform page1 = Filler.Child<UIWidget>(creation.transform, "Page1").transform;
        Transform page2 = Filler.Child<UIWidget>(creation.transform, "Page2").transform;
        // The page transforms lead back to the UIWidget components that Child added.
        Filler.Set(creation, "_playerCreationPanel1", page1.GetComponent<UIWidget>());
        Filler.Set(creation, "_playerCreationPanel2", page2.GetComponent<UIWidget>());
        // The five occupation toggles are made under the creation panel, then moved to page 1;
        // they share group 1.
        foreach (var o in Children<Panel_PlayerCreation_Occupation>(creation, "_occupationToggles", 5, (o, i) => Toggle(o, 1, () => o.SelectOccupation(UIToggle.current.value))))
            o.transform.SetParent(page1, false);
        // The buttons' own text lets a player see when each shows.
        Filler.Set(creation, "_nextButton", Label(page1, "nextButton", "Next").gameObject);
        Filler.Set(creation, "_submitButton", Label(page2, "submitButton", "Submit").gameObject);
        // foreach gives each iteration its own variable, so each callback passes its own label;
        // the pronoun toggles share group 2.
        foreach (string pronoun in new[] { "He/Him", "She/Her", "They/Them" })
        {
            UILabel label = Label(page1, pronoun, pronoun);
            Toggle(label, 2, () => creation.SetPronoun(label, UIToggle.current.value));
        }
        foreach (string body in new[] { "Type 1", "Type 2" })
        {
            UILabel label = Label(page2, body, body);
            // Body types pass the label's text, "Type 1" or "Type 2"; they share group 3.
            Toggle(label, 3, () => creation.SetBodyType(label.text, UIToggle.current.value));
        }
        // A prefab outside the scene, filled before it was made a prefab; the toggle added here is
        // part of it, so every clone carries one in group 4.
        Panel_PlayerCreation_Hairstyle hair = Filler.Prefab<Panel_PlayerCreation_Hairstyle>("hairstylePrefab");
        // Bound to the toggle's own option, as the binding of each clone points at that clone.
        Toggle(hair, 4, () => UIToggle.current.GetComponent<Panel_PlayerCreation_Hairstyle>().SelectOption(UIToggle.current.value));
        Filler.Set(creation, "_hairstylePrefab", hair);
        // Each body type gets a separate rig prefab.
        Filler.Set(creation, "_bodyType1", Rig("bodyType1"));
        Filler.Set(creation, "_bodyType2", Rig("bodyType2"));
        foreach (Panel_PlayerCreation.ColorSelecting kind in new[] { Panel_PlayerCreation.ColorSelecting.Hair, Panel_PlayerCreation.ColorSelecting.Skin, Panel_PlayerCreation.ColorSelecting.Pant, Panel_PlayerCreation.ColorSelecting.Shirt })
            Filler.Set(Filler.Child<Panel_PlayerCreation_ColorButton>(page2, "ColorButton_" + kind), "_colorSelecting", kind);
        Panel_PlayerCreation_ColorPicker picker = Filler.Child<Panel_PlayerCreation_ColorPicker>(creation.transform, "ColorPicker", false);
        // The picker itself is never filled; it gets only its six option children and the fields
        // set here.
        Children<Panel_PlayerCreation_ColorPicker_ColorOption>(picker, "_colorOptions", 6);
        // The hue picker and the indicator share a parent of their own, which their messages go through.
        Transform custom = Filler.Child<Transform>(picker.transform, "CustomColor");
        Filler.Set(picker, "_colorIndicator", Filler.Child<ColorIndicator>(custom, "ColorIndicator"));
        // The hue picker goes in no field; it is reached only through its place under CustomColor.
        Filler.Child<ColorHuePicker>(custom, "HuePicker");
        Filler.Set(creation, "_colorPicker", picker);
        // Deactivated only after its children are made and set.
        picker.gameObject.SetActive(false);
        // Runs last, so _colorPicker, the pages and the rigs are already set and are kept.
        Filler.Fill(creation);

        // The logos start transparent for the intro to fade in; each shows its name.
        Panel_Intro intro = Filler.Child<Panel_Intro>(start.transform, "Intro");
        Filler.Set(start, "_introPanel", intro);
        foreach (string logo in new[] { "_fenveRexSprite", "_nsfSprite" })
        {
            // Child filled the intro, so both logo sprites already exist as its children.
            UI2DSprite sprite = (UI2DSprite)Filler.Get(intro, logo);
            sprite.alpha = 0;
            // Substring(1, Length - 7) drops the leading underscore and the six-letter "Sprite"
            // suffix, so a field "_xSprite" gives the text "x logo".
            Label(sprite.transform, "logo", logo.Substring(1, logo.Length - 7) + " logo");
        }

        Panel_Tutorial_Select tutorial = Filler.Child<Panel_Tutorial_Select>(start.transform, "TutorialSelect");
        Filler.Set(start, "_tutorialSelectPanel", tutorial);
        // These are plain labels: no toggle or click handler is wired to them here.
        Label(tutorial.transform, "playButton", "Play tutorial");
        Label(tutorial.transform, "skipButton", "Skip tutorial");

        Panel_Options options = Filler.Child<Panel_Options>(start.transform, "Options");
        Filler.Set(start, "_optionsPanel", options);
        FullScreenToggle(options);

        Panel_TeamSelect team = Filler.Child<Panel_TeamSelect>(start.transform, "TeamSelect", false);
        Filler.Set(start, "_teamSelectPanel", team);
        Occupation.Occupations[] jobs = (Occupation.Occupations[])Enum.GetValues(typeof(Occupation.Occupations));
        // One tab per Occupations value, in the order Enum.GetValues returns. Each gets its
        // occupation before Fill(team), and the tabs share group 5.
        Children<Panel_TeamSelect_Occupation_Select>(team, "_occupationTabs", jobs.Length, (t, i) =>
        {
            Filler.Set(t, "_occupation", jobs[i]);
            Toggle(t, 5, () => t.SelectTab(UIToggle.current.value));
        });
        Filler.Fill(team);
        // Submit: a click on the button submits the team; its collider is off while NOT READY.
        Panel_TeamSelect_Button submit = (Panel_TeamSelect_Button)Filler.Get(team, "_button");
        // "_button" is one of Filler's own-component names; this reference comes from Fill.
        submit.name = "submitButton";
        submit.transform.localPosition = new Vector3(400, -250, 0);
        ((BoxCollider2D)Filler.Get(submit, "_col")).size = new Vector2(200, 60);
        EventDelegate.Add(((UIButton)Filler.Get(submit, "_button")).onClick, team.SubmitMembers);
        // Each specimen select comes from Fill; only its specimen type is set by hand.
        Filler.Set(Filler.Get(team, "_floraSelect"), "_type", Specimen.Types.Plant);
        Filler.Set(Filler.Get(team, "_faunaSelect"), "_type", Specimen.Types.Animal);
        Filler.Set(Filler.Get(team, "_mineralSelect"), "_type", Specimen.Types.Rock);
    }

    #endregion

    #region Office and dig-site UI

    private static void OfficePanels(UI_Office office)
    {
        // Unfilled until its option lists are in.
        Panel_LocationSelect select = Filler.Child<Panel_LocationSelect>(office.transform, "LocationSelect", false);
        Filler.Set(office, "_locationSelectPanel", select);
        // The flags and the site cards are toggle groups; a flag's toggle selects its location.
        Children<Panel_LocationSelect_Location_Option>(select, "_locationOptions", 8, (o, i) => Toggle(o, 6, o.SelectOption));
        // The two site cards are set to group 7 on the uiToggle that Fill gave them. The dig
        // site's character cards share that number.
        Children<Panel_LocationSelect_DigSite_Option>(select, "_digSiteOptions", 2, (o, i) => o.uiToggle.group = 7);
        Filler.Fill(select);

        Panel_FossilTimeline timeline = Filler.Child<Panel_FossilTimeline>(office.transform, "FossilTimeline", false);
        Filler.Set(office, "_fossilTimelinePanel", timeline);
        // Two bare box colliders fill "_scrollCols".
        Children<BoxCollider2D>(timeline, "_scrollCols", 2);
        Filler.Fill(timeline);
        // The recovery popup exists only after Fill, so it is hidden afterwards.
        Hidden(timeline.popupRecovery.panel);

        Filler.Set(office, "_fossilRecordPanel", FossilRecord(office.transform));

        Panel_Landscapes landscapes = Filler.Child<Panel_Landscapes>(office.transform, "Landscapes", false);
        Filler.Set(office, "_landscapesPanel", landscapes);
        UICenterOnChild carousel = ScrollContent(landscapes, "_centerOn");
        Children<Panel_Landscapes_Landscape>(landscapes, "_landscapes", 4, (l, i) =>
        {
            // Period i from 0 to 3. Pages sit 1000 units apart under the carousel content, wider
            // than the 800-unit clip, so only one is in view when centred.
            Filler.Set(l, "_period", (Periods)i);
            l.transform.localPosition = new Vector3(i * 1000, 0, 0);
            // Each landscape gets three texture layers and three info-point transforms.
            Children<UITexture>(l, "_landscapeLayers", 3);
            Children<Transform>(l, "_infoPoints", 3);
        }, carousel.transform);
        Filler.Fill(landscapes);
    }

    /// <summary>
    /// A clipped scroll view of one 800 by 600 page under owner, and its content that centres a
    /// child (owner's field and, when given, a second field name the same component).
    /// </summary>
    private static UICenterOnChild ScrollContent(Component owner, string field, string field2 = null)
    {
        // Filled by Child; the clip region is NGUI's centre x, centre y, width and height.
        UIPanel view = Filler.Child<UIPanel>(owner.transform, "ScrollView");
        view.baseClipRegion = new Vector4(0, 0, 800, 600);
        UIScrollView scroll = view.gameObject.AddComponent<UIScrollView>();
        UICenterOnChild content = Filler.Child<UICenterOnChild>(view.transform, "Content");
        Filler.Set(owner, field, content);
        // Panel_FossilRecord passes two field names, and both get the same UICenterOnChild.
        if (field2 != null) Filler.Set(owner, field2, content);
        if (owner is Panel_FossilRecord) Filler.Set(owner, "_scrollView", scroll);
        return content;
    }

    /// <summary>A popup panel that starts closed: inactive and faded out.</summary>
    private static void Hidden(UIPanel panel)
    {
        // The alpha is set while the panel is still active, then the object is switched off.
        panel.alpha = 0;
        panel.gameObject.SetActive(false);
    }

    private static Panel_FossilRecord FossilRecord(Transform parent)
    {
        // Built once for the office and once for the dig site, each time a separate copy under the
        // given parent.
        Panel_FossilRecord record = Filler.Child<Panel_FossilRecord>(parent, "FossilRecord", false);
        // One page per period side by side; each lists its specimens in rows of four.
        UICenterOnChild pages = ScrollContent(record, "_centerOnChild", "_centerOn");
        Children<Panel_FossilRecord_PeriodArea>(record, "_periodAreas", 4, (a, i) =>
        {
            Filler.Set(a, "_period", (Periods)i);
            a.transform.localPosition = new Vector3(i * 1000, 0, 0);
            Panel_FossilRecord_Grid grid = (Panel_FossilRecord_Grid)Filler.Get(a, "_grid");
            grid.maxPerLine = 4;
            grid.cellWidth = 150;
            grid.cellHeight = 100;
            // If cells are laid from the grid's origin in steps of cellWidth, the four columns
            // fall at x -225, -75, 75 and 225 (-225 + 3 × 150), centred on the page.
            grid.transform.localPosition = new Vector3(-225, 150, 0);
        }, pages.transform);
        // The first period's page is the one shown, and lit, when the record opens.
        Children<UI2DSprite>(record, "_fossilRecordHighlights", 4, (h, i) => h.alpha = i == 0 ? 0.5f : 0);
        // The found specimen to drag (its collider lets it be picked up), shown once there is one.
        Panel_FossilRecord_DragDrop find = Filler.Child<Panel_FossilRecord_DragDrop>(record.transform, "dragDropSpecimen");
        find.gameObject.AddComponent<BoxCollider2D>();
        find.gameObject.SetActive(false);
        // Set before Fill so Fill keeps this inactive object with its collider.
        Filler.Set(record, "_dragDropSpecimen", find);
        Filler.Fill(record);
        Popup_Recovery notebook = (Popup_Recovery)Filler.Get(record, "_notebook");
        // The notebook is one Fill made, and its panel becomes "_notebookPanel".
        Filler.Set(record, "_notebookPanel", notebook.panel);
        Hidden(notebook.panel);
        return record;
    }

    private static void DigSitePanels(UI_DigSite dig)
    {
        // The dig site's record is stored in its "_fossilTimelinePanel" field.
        Filler.Set(dig, "_fossilTimelinePanel", FossilRecord(dig.transform));
        // the HUD (ToggleHUD hides it under the panels): character cards, dig popups, progress
        UIPanel overlay = Filler.Child<UIPanel>(dig.transform, "digOverlay");
        Filler.Set(dig, "_digOverlay", overlay);
        Transform cards = Filler.Child<Transform>(overlay.transform, "characterSelect");
        Filler.Set(dig, "_characterSelectParent", cards.gameObject);
        // The three cards are made under the dig UI, then moved under characterSelect; they share
        // group 7.
        foreach (UI_DigSite_CharacterSelect c in Children<UI_DigSite_CharacterSelect>(dig, "_characterSelect", 3, (c, i) => Toggle(c, 7, () => c.SelectCharacter(UIToggle.current.value))))
            c.transform.SetParent(cards, false);
        // one Popup_Dig that the dig and cancel buttons call, so its coroutine outlives the popups
        overlay.gameObject.AddComponent<Popup_Dig>();
        Transform digPopup = Filler.Child<Transform>(overlay.transform, "digPopup");
        Label(digPopup, "digLabel", "Dig");
        Filler.Set(dig, "_digPopup", digPopup);
        Transform cancel = Filler.Child<Transform>(overlay.transform, "cancelPopup");
        Label(cancel, "cancelLabel", "Cancel");
        // The cancel popup starts at zero scale and inactive; the dig popup is left as made.
        cancel.localScale = Vector3.zero;
        cancel.gameObject.SetActive(false);
        Filler.Set(dig, "_cancelPopup", cancel);
        Panel_Dig_Progress progress = Filler.Child<Panel_Dig_Progress>(overlay.transform, "digProgress");
        foreach (string bar in new[] { "_faunaProgress", "_floraProgress", "_mineralProgress" })
            ((UI2DSprite)Filler.Get(Filler.Get(progress, bar), "_fillBar")).fillAmount = 0;
        Filler.Set(dig, "_digProgress", progress);
        Transform endDig = Filler.Child<Transform>(overlay.transform, "endDigButton");
        Label(endDig, "endDigLabel", "End Dig");
        Filler.Set(dig, "_endDigButton", endDig);
        Filler.Set(dig, "_remainingSpecimens", Filler.Child<UI2DSprite>(overlay.transform, "remainingSpecimens"));
        Panel_DigStart start = Filler.Child<Panel_DigStart>(dig.transform, "DigStart", false);
        Children<Panel_DigStart_TeamMember>(start, "_teamMembers", 3);
        Filler.Fill(start);
        // its backdrop covers the screen (manualHeight of the root's units high), so the pointer
        // is over the UI while the panel is up
        UIWidget backdrop = Filler.Child<UIWidget>(start.transform, "backdrop");
        backdrop.gameObject.AddComponent<BoxCollider2D>();
        int height = dig.GetComponentInParent<UIRoot>().manualHeight;
        // Integer arithmetic: a 1920 by 1080 screen with a manualHeight of 1080 gives 1920 × 1080
        // / 1080 = 1920 by 1080; any remainder is truncated. This works because dig is already
        // under the UI root.
        backdrop.SetDimensions(Screen.width * height / Screen.height, height);
        ((UILabel)Filler.Get(start, "_digSiteInfo")).text = "Era: [INSERT]";
        Filler.Set(dig, "_digStartPanel", start);

        Panel_Recovery recovery = Filler.Child<Panel_Recovery>(dig.transform, "Recovery");
        Filler.Set(dig, "_activityPanel", recovery);
        Transform popup = ((Component)Filler.Get(recovery, "_popupRecovery")).transform;
        // The recovery popup and close button start hidden.
        popup.localScale = Vector3.zero;
        popup.gameObject.SetActive(false);
        ((Transform)Filler.Get(recovery, "_closeButton")).gameObject.SetActive(false);
        Panel_Recovery_Fauna fauna = (Panel_Recovery_Fauna)Filler.Get(recovery, "_faunaRecoveryPanel");
        List<string> animals = SpriteTypes("Animal");
        // Sprites, textures and colliders are each built from the same animal list, so index i in
        // each means the same fauna type.
        Filler.Set(fauna, "_fossilTypeSprites", Sprites("miniGame_fauna_", animals));
        UI2DSprite bandage = (UI2DSprite)Filler.Get(fauna, "_bandagePrefab");
        bandage.gameObject.AddComponent<BoxCollider2D>();
        // The bandage comes from Fill under a "Prefab" name, so it is a prefab outside the scene;
        // these changes apply to that prefab.
        bandage.SetDimensions(100, 40);
        Filler.Set(fauna, "_fossilTypeTextures", animals.Select(a => new Texture2D(100, 100) { name = "miniGame_fauna_" + a }).ToList());
        Filler.Set(fauna, "_fossilTypeColliders", animals.Select(a =>
        {
            Panel_Recovery_Fauna_Collider c = Filler.Child<Panel_Recovery_Fauna_Collider>(fauna.transform, "collider_" + a);
            c.tag = "FaunaRecoveryCollider";
            Filler.Set(c, "_faunaType", a);
            PolygonCollider2D poly = c.gameObject.AddComponent<PolygonCollider2D>();
            // in sprite units (100 pixels each); UpdateSize scales them to the shown sprite
            poly.points = new[] { new Vector2(-0.4f, -0.3f), new Vector2(0.4f, -0.3f), new Vector2(0.3f, 0.3f), new Vector2(-0.3f, 0.3f) };
            Filler.Set(c, "_col", poly);
            c.gameObject.SetActive(false);
            return c;
        }).ToList());
        // Passing true also searches inactive children.
        Filler.Set(recovery.GetComponentInChildren<Panel_Recovery_Flora>(true), "_floraSprites", Sprites("miniGame_plant_", SpriteTypes("Plant")));
        Panel_Recovery_Mineral mineral = recovery.GetComponentInChildren<Panel_Recovery_Mineral>(true);
        // Left sprites come first, then right ones: with n rock types, indices 0 to n-1 are left
        // and n to 2n-1 are right.
        Filler.Set(mineral, "_mineralSprites", Sprites("miniGame_rock_left_", SpriteTypes("Rock")).Concat(Sprites("miniGame_rock_right_", SpriteTypes("Rock"))).ToList());
        ((BoxCollider2D)Filler.Get(mineral, "_mineralCollider")).size = new Vector2(200, 200);
    }

    #endregion

    #region Worlds

    private static void Office()
    {
        var go = new GameObject("World_Office");
        World_Office world = go.AddComponent<World_Office>();
        // Tile makes a scene object, and MakePrefab turns it into the prefab.
        Tile_Office tile = Engine.MakePrefab(Tile<Tile_Office>("tilePrefab", 0.5f, 0.25f, 0));
        Filler.Set(world, "tilePrefab", tile);
        Filler.Set(world, "pegboardPrefab", Placeable<Placeable_Pegboard>("Placeable_Pegboard"));
        Filler.Set(world, "bookshelfPrefab", Placeable<Placeable_Bookshelf>("Placeable_Bookshelf"));
        Filler.Set(world, "cabinetPrefab", Placeable<Placeable_Cabinet>("Placeable_Cabinet"));
        Filler.Set(world, "deskPrefab", Placeable<Placeable_Desk>("Placeable_Desk"));
        Filler.Set(world, "tablePrefab", Placeable<Placeable_Table>("Placeable_Table"));
        // Coat rack and chair share Placeable_Decoration and differ only in name, and so in their
        // sprite's name.
        Filler.Set(world, "coatRackPrefab", Placeable<Placeable_Decoration>("Placeable_CoatRack"));
        Filler.Set(world, "chairPrefab", Placeable<Placeable_Decoration>("Placeable_Chair"));
        // The three floor colours are public fields, set directly.
        world.color1 = "c8b08a".HexToColor();
        world.color2 = "b09872".HexToColor();
        world.color3 = "9a825e".HexToColor();
    }

    /// <summary>A floor tile whose collider is the diamond of its top face.</summary>
    private static T Tile<T>(string name, float halfWidth, float halfHeight, float top) where T : Component
    {
        var go = new GameObject(name) { layer = FloorTile };
        // At 100 pixels per unit, halfWidth × 200 pixels spans 2 × halfWidth units, matching the
        // collider's diamond; the office tile's 0.5 and 0.25 give 100 by 50 pixels.
        go.AddComponent<SpriteRenderer>().sprite = Filler.Sprite("tile", (int)(halfWidth * 200), (int)(halfHeight * 200));
        PolygonCollider2D col = go.AddComponent<PolygonCollider2D>();
        col.points = new[] { new Vector2(-halfWidth, 0), new Vector2(0, halfHeight), new Vector2(halfWidth, 0), new Vector2(0, -halfHeight) };
        // The offset lifts the diamond by top, so it covers the top face of a taller sprite.
        col.offset = new Vector2(0, top);
        T tile = go.AddComponent<T>();
        Filler.Fill(tile);
        return tile;
    }

    private static T Placeable<T>(string name) where T : Component
    {
        var go = new GameObject(name) { layer = Interactable };
        // A 100 by 150 sprite is 1 by 1.5 units, and the 0.8 by 1.2 collider sits inside it.
        go.AddComponent<SpriteRenderer>().sprite = Filler.Sprite(name, 100, 150);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
        T placeable = go.AddComponent<T>();
        Filler.Fill(placeable);
        return Engine.MakePrefab(placeable);
    }

    private static void DigSite()
    {
        var go = new GameObject("World_DigSite");
        World_DigSite world = go.AddComponent<World_DigSite>();
        // Isometric blocks 3.52 by 1.76: the stack spacing (2 - 0.04) projects to a top face that
        // is 3.52 wide, so neighbouring top faces meet.
        world.tilePrefab = Engine.MakePrefab(Tile<Tile_DigSite>("tilePrefab", 1.76f, 0.86f, 0.5f));
        // Replaces the sprite Tile made with a 352 by 176 block.
        world.tilePrefab.GetComponent<SpriteRenderer>().sprite = Filler.Sprite("block", 352, 176);
        Tile_Stack_DigSite stack = Filler.Prefab<Tile_Stack_DigSite>("tileStackPrefab");
        // These arrays are set on the prefab after Filler.Prefab has already filled it.
        Filler.Set(stack, "_grassSprites", Enumerable.Range(0, 3).Select(i => Filler.Sprite("grass_" + i)).ToArray());
        Filler.Set(stack, "_foliageSprites", Enumerable.Range(0, 3).Select(i => Filler.Sprite("foliage_" + i)).ToArray());
        Filler.Set(stack, "_flagSprites", Enumerable.Range(0, 3).Select(i => Filler.Sprite("flag_" + i)).ToArray());
        world.tileStackPrefab = stack;
        var artifact = new GameObject("artifactPrefab") { layer = Interactable };
        artifact.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
        // The component is stored before MakePrefab, which is called here on the GameObject rather
        // than on a component.
        world.artifactPrefab = artifact.AddComponent<Placeable_Specimen>();
        Filler.Fill(world.artifactPrefab);
        Engine.MakePrefab(artifact);
        world.digParticleSystemPrefab = Filler.Prefab<ParticleSystem>("digParticles");
        Filler.Set(world, "_pebbleBlocks", Enumerable.Range(0, 3).Select(i => Filler.Sprite("pebble_" + i, 352, 176)).ToArray());
        // Only the floor layer: 1 << 8 = 256.
        Filler.Set(world, "_layerMask", (LayerMask)(1 << FloorTile));
        // Run last, so the prefabs set above are kept.
        Filler.Fill(world);
    }

    #endregion
}
