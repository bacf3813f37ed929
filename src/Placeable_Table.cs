/*
 * Bottom-right-facing table that, once SetPlaceable has parented it to a tile and set its draw
 * order, opens the landscapes panel through the office UI when a character interacts.
 */
using UnityEngine;


public class Placeable_Table : AbstractPlaceable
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
        // This goes through officeUI rather than currentUI and does not enable the attached tile
        // before the base interaction runs.
        UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.Landscapes);

        base.Interact(character);
    }
}
