using UnityEngine;


public class Placeable_Bookshelf : AbstractPlaceable
{
    private Tile _attachedTile;
    public override Tile attachedTile
    {
        get
        {
            return _attachedTile;
        }
    }

    private SpriteRenderer _sprite;
    private Transform _transform;

    public override SpriteRenderer sprite
    {
        get
        {
            return _sprite;
        }
    }
    //tells us how the tile faces, important for both replacement (walking), and interact, testing for points where walking is valid, and interaction is valid and same for desk
    public override IsoDirections faceDir { get { return IsoDirections.TopLeft; } }
    /// <summary>
    /// _sprite is set only here, so this must run before sprite is read. A tile at z 0.35 gives
    /// sorting order -35 + 1 = -34, so items on tiles with larger z sort lower.
    /// </summary>
    public override void SetPlaceable(Tile attachedTile)
    {
        _attachedTile = attachedTile;
        _sprite = GetComponent<SpriteRenderer>();
        _transform = GetComponent<Transform>();
        _transform.parent = attachedTile.transform;
        _transform.localPosition = new Vector3(tileLocalPosition.x, tileLocalPosition.y, -2);
        _sprite.sortingOrder = -Mathf.RoundToInt(attachedTile.transform.position.z * 100) + 1;

    }


    public override void Interact(Character character)
    {
        // This opens the fossil timeline through the current UI and enables the attached tile
        // before the base interaction.
        UIManager.instance.currentUI.EnablePanel(UI_Office.PanelStates.FossilTimeline);
        attachedTile.Enable();
      
        base.Interact(character);
    }
}
