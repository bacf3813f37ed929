/*
 * Top-left-facing cabinet: SetPlaceable parents it to a tile and sets its draw order, and Interact
 * then opens the fossil record panel on the current UI, enables that tile and runs the base
 * interaction.
 */
using UnityEngine;


public class Placeable_Cabinet : AbstractPlaceable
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

    public override IsoDirections faceDir { get { return IsoDirections.TopLeft; } }

    public override void SetPlaceable(Tile attachedTile)
    {
        _attachedTile = attachedTile;
        _sprite = GetComponent<SpriteRenderer>();
        _transform = GetComponent<Transform>();
        _transform.parent = attachedTile.transform;
        _transform.localPosition = new Vector3(tileLocalPosition.x, tileLocalPosition.y, -2);
        // Order is one more than minus the tile's z times 100, rounded; a tile at z 0.35 gives
        // -34.
        _sprite.sortingOrder = -Mathf.RoundToInt(attachedTile.transform.position.z * 100) + 1;
    }


    public override void Interact(Character character)
    {
        UIManager.instance.currentUI.EnablePanel(UI_Office.PanelStates.FossilRecord);
        attachedTile.Enable();

        base.Interact(character);
    }

}
