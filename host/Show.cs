// The `show` command: the screen as text, what a player sees of it. Scene and stage, the open
// panels, every visible label, the player-creation preview and colour swatches, the toggles that are
// on, the halves of a cracked rock, characters, placeables, the dig site's marked stacks and the camera.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each check in Screen and Office goes through Visible. A component counts as seen only when its
/// object is active in the hierarchy, the first UIRect on it or above it has a final alpha over
/// 0.01 (or there is no UIRect), and no scroll view above it clips it away. A null component gives
/// false.
/// </summary>
public static class Show
{
    private static bool Visible(Component c)
    {
        if (c == null || !c.gameObject.activeInHierarchy) return false;
        UIRect rect = c.GetComponent<UIRect>() ?? c.GetComponentInParent<UIRect>();
        return (rect == null || rect.finalAlpha > 0.01f) && !Clipped(c.transform);
    }

    /// <summary>A scroll view shows only what lies within its clip region.</summary>
    private static bool Clipped(Transform t)
    {
        // Only ancestors that carry both a UIPanel and a UIScrollView count. The component's world
        // position is brought into that ancestor's local space and tested against baseClipRegion,
        // whose x and y are the centre and z and w the full width and height. For example, region
        // (0, 0, 200, 100) and local point (120, 10) give |120| > 100, so the point is clipped.
        // Only the pivot position is tested, not the component's size.
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            UIPanel view = p.GetComponent<UIPanel>();
            if (view == null || p.GetComponent<UIScrollView>() == null) continue;
            Vector3 local = p.InverseTransformPoint(t.position);
            Vector4 r = view.baseClipRegion;
            if (Mathf.Abs(local.x - r.x) > r.z / 2 || Mathf.Abs(local.y - r.y) > r.w / 2) return true;
        }
        return false;
    }

    /// <summary>The office panels' pictures: map flags, timeline bars in their order, the lit period, landscape layers.</summary>
    private static void Office(StringBuilder s)
    {
        // A flag line ends in "selected" when its toggle is on.
        foreach (Panel_LocationSelect_Location_Option flag in Object.FindObjectsOfType<Panel_LocationSelect_Location_Option>().Where(Visible))
            s.AppendLine("flag: " + flag.name + (flag.uiToggle.value ? " selected" : ""));
        // Bars are sorted by ascending local x, so the lines run left to right along the timeline.
        foreach (Panel_FossilTimeline_Specimen bar in Object.FindObjectsOfType<Panel_FossilTimeline_Specimen>().Where(Visible).OrderBy(b => b.transform.localPosition.x))
            s.AppendLine("bar: " + ((UI2DSprite)Filler.Get(bar, "_bottomIcon")).sprite2D.name + " " + bar.specimen.startPeriod + " to " + bar.specimen.endPeriod);
        foreach (Panel_FossilRecord record in Object.FindObjectsOfType<Panel_FossilRecord>().Where(Visible))
        {
            // Highlights pair with record.periodAreas by index: highlight i, when visible, names
            // the period of area i.
            UI2DSprite[] lit = (UI2DSprite[])Filler.Get(record, "_fossilRecordHighlights");
            for (int i = 0; i < lit.Length; i++)
                if (Visible(lit[i])) s.AppendLine("highlight: " + record.periodAreas[i].period);
        }
        foreach (Panel_Landscapes_Landscape land in Object.FindObjectsOfType<Panel_Landscapes_Landscape>().Where(Visible))
        {
            UITexture[] layers = (UITexture[])Filler.Get(land, "_landscapeLayers");
            // Lists the indices of the visible layers. Layers 0 and 2 visible give "layers 0 2",
            // and no visible layer leaves "layers" with nothing after it.
            s.AppendLine("landscape " + Filler.Get(land, "_period") + ": layers" + string.Concat(Enumerable.Range(0, layers.Length).Where(i => Visible(layers[i])).Select(i => " " + i)));
        }
    }

    /// <summary>
    /// A null tile prints "-". Any other tile prints its tPos as "x,y".
    /// </summary>
    private static string Tile(Tile tile)
    {
        return tile == null ? "-" : tile.tPos.x + "," + tile.tPos.y;
    }

    /// <summary>
    /// Each channel runs from 0 to 1, is scaled to 255, rounded and written as two uppercase hex
    /// digits in RGBA order. For example, (1, 0.5, 0, 1) gives 255, 127.5 rounded to 128, 0 and
    /// 255, which prints "FF8000FF".
    /// </summary>
    private static string Hex(Color c)
    {
        return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)System.Math.Round(v * 255)).ToString("X2")));
    }

    /// <summary>
    /// Builds the report in a fixed order: scene, fade, panels and preview, labels, portrait, fill
    /// bars, rock halves, office pictures, colours and toggles, characters, placeables, stacks and
    /// camera. Each part looks the scene up again and adds its own lines.
    /// </summary>
    public static string Screen()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + SceneManager.GetActiveScene().name + "  stage: " + Welbevio.gameStage);
        // Without UIManager or its overallUI there is no fade to read. An overall panel alpha
        // above 0.5 reads as black.
        UIPanel fade = UIManager.instance != null && UIManager.instance.overallUI != null ? UIManager.instance.overallUI.panel : null;
        if (fade != null && fade.alpha > 0.5f) s.AppendLine("screen: faded to black");
        foreach (MonoBehaviour panel in Engine.objects.SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            string type = panel.GetType().Name;
            // "Panel_" and "Popup_" are both six characters long, so Substring(6) is the rest of
            // the name. A further underscore marks a sub-part such as
            // Panel_PlayerCreation_ColorButton, which is skipped; Panel_Tutorial_Select is the one
            // kept.
            if ((type.StartsWith("Panel_") || type.StartsWith("Popup_")) && (!type.Substring(6).Contains("_") || panel is Panel_Tutorial_Select) && Visible(panel))
                s.AppendLine("panel: " + type);
            // the player-creation preview: the body shown and its hair
            if (panel is Panel_PlayerCreation && Visible(panel))
                foreach (SpriteRenderer hair in new[] { "_hairBody1", "_hairBody2" }.Select(f => (SpriteRenderer)Filler.Get(panel, f)))
                    if (hair != null && hair.enabled && Visible(hair)) s.AppendLine("preview: " + hair.transform.parent.parent.name + " hair " + hair.sprite?.name + " " + Hex(hair.color));
        }
        foreach (UILabel label in Engine.objects.SelectMany(g => g.GetComponents<UILabel>()))
            if (!string.IsNullOrEmpty(label.text) && Visible(label)) s.AppendLine("label " + label.name + ": " + label.text.Replace("\n", " / "));
        UI_Dialogue dialogue = UIManager.instance != null && UIManager.instance.overallUI != null ? UIManager.instance.overallUI.dialoguePanel : null;
        // The dialogue counts as open only while its box has a positive x scale and its background
        // sprite is visible.
        if (dialogue != null && ((Transform)Filler.Get(dialogue, "_dialogueBox")).localScale.x > 0 && Visible((UI2DSprite)Filler.Get(dialogue, "_bgSprite")))
            s.AppendLine("portrait: " + ((UI2DSprite)Filler.Get(dialogue, "_faceSprite")).sprite2D.name + ", " + ((UI2DSprite)Filler.Get(dialogue, "_hairSprite")).sprite2D.name);
        foreach (UI2DSprite bar in Engine.objects.SelectMany(g => g.GetComponents<UI2DSprite>()))
            if (bar.fillAmount > 0 && bar.fillAmount < 1 && Visible(bar)) s.AppendLine("fill " + bar.transform.parent.name + "/" + bar.name + ": " + bar.fillAmount.ToString("0.00"));
        foreach (Panel_Recovery_Mineral rock in Object.FindObjectsOfType<Panel_Recovery_Mineral>().Where(Visible))
            foreach (UI2DSprite half in new[] { "_resultSprite", "_rightSprite" }.Select(f => (UI2DSprite)Filler.Get(rock, f)))
                if (half.enabled && Visible(half)) s.AppendLine("rock half: " + half.sprite2D?.name);
        Office(s);
        // A second pass keeps only visible components. Colour buttons and options print their
        // sprite colour, and any other toggle that is on prints "on".
        foreach (MonoBehaviour m in Engine.objects.SelectMany(g => g.GetComponents<MonoBehaviour>()).Where(Visible))
        {
            if (m is Panel_PlayerCreation_ColorButton || m is Panel_PlayerCreation_ColorPicker_ColorOption)
                s.AppendLine("colour " + m.name + ": " + Hex(((UI2DSprite)Filler.Get(m, "_sprite")).color));
            else if (m is UIToggle toggle && toggle.value) s.AppendLine("on: " + m.name);
        }
        GameManager gm = GameManager.instance;
        if (gm != null && gm.charactersInScene != null)
        {
            foreach (Character c in gm.charactersInScene.Where(c => c != null))
            {
                // A character standing on a dig-site tile is reported by that tile's stack, so its
                // coordinates match the stack lines below.
                s.AppendLine("character: " + c.info.fullName + " (" + c.info.occupation.name + ") tile " + Tile(c.currentTile is Tile_DigSite t ? t.stack : c.currentTile)
                    + " " + c.state + (c.isMoving ? " walking" : "") + (gm.activeCharacter == c ? " [active]" : ""));
            }
        }
        foreach (AbstractPlaceable p in Object.FindObjectsOfType<AbstractPlaceable>())
        {
            // Specimens are listed only once revealed, located by their stack. Other placeables
            // drop "(Clone)" from their instance names.
            if (p is Placeable_Specimen spec)
            {
                // A missing attached tile makes the stack null, which Tile prints as "-".
                if (spec.revealed) s.AppendLine("find: " + spec.specimen.name + " (" + spec.specimen.type + ") at " + Tile(((Tile_DigSite)spec.attachedTile)?.stack) + (spec.clicked ? " clicked" : ""));
            }
            else s.AppendLine("placeable: " + p.name.Replace("(Clone)", "") + " at " + Tile(p.attachedTile));
        }
        foreach (Tile_Stack_DigSite stack in Object.FindObjectsOfType<Tile_Stack_DigSite>())
        {
            SpriteRenderer deco = (SpriteRenderer)Filler.Get(stack, "_decorationSprite");
            // A stack is listed when its active decoration sprite's name starts with "flag", when
            // its top tile shows an artifact overlay, or both.
            bool flag = deco.gameObject.activeInHierarchy && deco.sprite != null && deco.sprite.name.StartsWith("flag");
            Tile_DigSite top = stack.topTile;
            bool overlay = top != null && top.artifactOverlay.enabled && top.artifactOverlay.gameObject.activeInHierarchy && top.artifactOverlay.sprite != null;
            if (flag || overlay) s.AppendLine("stack " + Tile(stack) + " height " + stack.height + (flag ? " flag" : "") + (overlay ? " overlay " + top.artifactOverlay.sprite.name : ""));
        }
        Camera cam = Camera.main;
        // The camera position prints as Vector3 formats itself, and the size prints with two
        // decimals.
        if (cam != null) s.AppendLine("camera: " + cam.transform.position + " size " + cam.orthographicSize.ToString("0.00"));
        return s.ToString();
    }
}
