// The `show` command: the screen as text, what a player sees of it. Scene and stage, the open
// panels, every visible label, characters, placeables, the dig site's marked stacks and the camera.
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Show
{
    private static bool Visible(Component c)
    {
        if (c == null || !c.gameObject.activeInHierarchy) return false;
        UIRect rect = c.GetComponent<UIRect>() ?? c.GetComponentInParent<UIRect>();
        return rect == null || rect.finalAlpha > 0.01f;
    }

    private static string Tile(Tile tile)
    {
        return tile == null ? "-" : tile.tPos.x + "," + tile.tPos.y;
    }

    public static string Screen()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + SceneManager.GetActiveScene().name + "  stage: " + Welbevio.gameStage);
        UIPanel fade = UIManager.instance != null && UIManager.instance.overallUI != null ? UIManager.instance.overallUI.panel : null;
        if (fade != null && fade.alpha > 0.5f) s.AppendLine("screen: faded to black");
        foreach (MonoBehaviour panel in Engine.objects.SelectMany(g => g.GetComponents<MonoBehaviour>()))
        {
            string type = panel.GetType().Name;
            if ((type.StartsWith("Panel_") || type.StartsWith("Popup_")) && !type.Substring(6).Contains("_") && Visible(panel))
                s.AppendLine("panel: " + type);
        }
        foreach (UILabel label in Engine.objects.SelectMany(g => g.GetComponents<UILabel>()))
            if (!string.IsNullOrEmpty(label.text) && Visible(label)) s.AppendLine("label " + label.name + ": " + label.text.Replace("\n", " / "));
        foreach (UI2DSprite bar in Engine.objects.SelectMany(g => g.GetComponents<UI2DSprite>()))
            if (bar.fillAmount > 0 && bar.fillAmount < 1 && Visible(bar)) s.AppendLine("fill " + bar.transform.parent.name + "/" + bar.name + ": " + bar.fillAmount.ToString("0.00"));
        GameManager gm = GameManager.instance;
        if (gm != null && gm.charactersInScene != null)
        {
            foreach (Character c in gm.charactersInScene.Where(c => c != null))
            {
                s.AppendLine("character: " + c.info.fullName + " (" + c.info.occupation.name + ") tile " + Tile(c.currentTile is Tile_DigSite t ? t.stack : c.currentTile)
                    + " " + c.state + (c.isMoving ? " walking" : "") + (gm.activeCharacter == c ? " [active]" : ""));
            }
        }
        foreach (AbstractPlaceable p in Object.FindObjectsOfType<AbstractPlaceable>())
        {
            if (p is Placeable_Specimen spec)
            {
                if (spec.revealed) s.AppendLine("find: " + spec.specimen.name + " (" + spec.specimen.type + ") at " + Tile(((Tile_DigSite)spec.attachedTile)?.stack) + (spec.clicked ? " clicked" : ""));
            }
            else s.AppendLine("placeable: " + p.name.Replace("(Clone)", "") + " at " + Tile(p.attachedTile));
        }
        foreach (Tile_Stack_DigSite stack in Object.FindObjectsOfType<Tile_Stack_DigSite>())
        {
            SpriteRenderer deco = (SpriteRenderer)Filler.Get(stack, "_decorationSprite");
            bool flag = deco.gameObject.activeInHierarchy && deco.sprite != null && deco.sprite.name.StartsWith("flag");
            Tile_DigSite top = stack.topTile;
            bool overlay = top != null && top.artifactOverlay.enabled && top.artifactOverlay.gameObject.activeInHierarchy && top.artifactOverlay.sprite != null;
            if (flag || overlay) s.AppendLine("stack " + Tile(stack) + " height " + stack.height + (flag ? " flag" : "") + (overlay ? " overlay " + top.artifactOverlay.sprite.name : ""));
        }
        Camera cam = Camera.main;
        if (cam != null) s.AppendLine("camera: " + cam.transform.position + " size " + cam.orthographicSize.ToString("0.00"));
        return s.ToString();
    }
}
