using UnityEngine;

public class Placeable_Desk : AbstractPlaceable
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

    public override IsoDirections faceDir { get { return IsoDirections.BottomRight; } }

    //Whenever we place a new item in the scene or move one different tiles we set the new tile that we are on, and our position on that tile.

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
        // This goes through officeUI rather than currentUI, and the attached tile is not enabled.
        UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.Options);
        base.Interact(character);
    }
}
