/*
 * Represents a buried specimen on a dig-site tile stack and manages its reveal and pickup. Init
 * picks a random amount and a sprite for the specimen's type, and SetPlaceable binds the object to
 * its stack. RevealSpecimen detaches it from its tile and moves click input from the stack to the
 * specimen. Interact accepts only a character whose occupation recovers this type, then hands
 * click input back to the stack. It then starts a coroutine that may swap a fully complete
 * specimen for an incomplete one before starting the activity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Placeable_Specimen : AbstractPlaceable
{
    [SerializeField]
    private SpriteRenderer _sprite;
    [SerializeField]
    private Sprite _floraSprite;
    [SerializeField]
    private Sprite _faunaSprite;
    [SerializeField]
    private Sprite _mineralSprite;
    [SerializeField]
    private Collider2D _col;
    /// <summary>
    /// The coroutine may replace this with another entry of the same type, so read it after the
    /// activity starts, not only after Init.
    /// </summary>
    private Specimen _specimen;
    private bool _revealed;
    private bool _clicked;
    private int _amount;
    private Tile_Stack_DigSite _attachedTile;

    public override SpriteRenderer sprite { get { return _sprite; } }
    public Collider2D col { get { return _col; } }
    public Specimen specimen { get { return _specimen; } }
    public bool revealed { get { return _revealed; } }
    public bool clicked { get { return _clicked; } }
    public int amount { get { return _amount; } }
    /// <summary>
    /// Resolves through the stack, so it follows whichever tile is currently on top as tiles are
    /// removed.
    /// </summary>
    public override Tile attachedTile
    {
        get { return _attachedTile.topTile; }
    }
    public override IsoDirections faceDir
    {
        get { return IsoDirections.BottomRight; }
    }

    /// <summary>
    /// The argument must be a Tile_Stack_DigSite; the cast throws InvalidCastException for any
    /// other Tile.
    /// </summary>
    public override void SetPlaceable( Tile attachedTile )
    {
        this._attachedTile = (Tile_Stack_DigSite)attachedTile;
        tileLocalPosition = this._attachedTile.tPos;
    }

    public void Init( Specimen specimen )
    {
        _specimen = specimen;
        _revealed = false;
        _clicked = false;
        // The int overload excludes the maximum, so the amount falls in 20 to 69.
        _amount = UnityEngine.Random.Range( 20, 70 );

        // Types other than these three keep the sprite set on the prefab.
        switch ( specimen.type )
        {
            case Specimen.Types.Animal:
                _sprite.sprite = _faunaSprite;
                break;
            case Specimen.Types.Plant:
                _sprite.sprite = _floraSprite;
                break;
            case Specimen.Types.Rock:
                _sprite.sprite = _mineralSprite;
                break;
        }
    }

    public void RevealSpecimen()
    {
        _sprite.enabled = true;
        transform.parent = null;
        transform.localScale = Vector3.one;
        _revealed = true;
        // When attached, the specimen was given its tile's sorting order, so one step higher draws
        // it over that tile.
        _sprite.sortingOrder++;
        // Moves click input from the stack, whose collider is its first tile's, to the specimen;
        // Interact reverses this.
        _col.enabled = true;
        _attachedTile.col.enabled = false;
    }

    public override void Interact( Character character )
    {
        // Characters whose occupation recovers another type are ignored and the colliders stay as
        // they are.
        if ( character.info.occupation.recoverableType == _specimen.type )
        {
            _col.enabled = false;
            _attachedTile.col.enabled = true;

            StartCoroutine( CheckSpecimenAndBeginActivity( character ) );
        }
    }

    IEnumerator CheckSpecimenAndBeginActivity( Character character )
    {
        Specimen.Types specimenType = _specimen.type;

        // A complete specimen is swapped only if an incomplete one of the same type is still
        // available; if none is, it stays.
        if ( _specimen.completeness >= 100 )
        {
            bool tryChange = false;
            for ( int i = 0; i < WorldManager.instance.digSiteWorld.availableArtifactsOfType( specimenType ).Count; i++ )
            {
                if ( WorldManager.instance.digSiteWorld.availableArtifactsOfType( specimenType )[ i ].completeness < 100 )
                {
                    tryChange = true;
                    break;
                }
            }

            if ( tryChange )
            {
                // The scan above proved at least one incomplete entry exists, so this picks a
                // random entry once per frame until it lands on one.
                while ( _specimen.completeness >= 100 )
                {
                    _specimen = WorldManager.instance.digSiteWorld.availableArtifactsOfType( specimenType )[ Random.Range( 0, WorldManager.instance.digSiteWorld.availableArtifactsOfType( specimenType ).Count ) ];
                    yield return null;
                }
            }
        }

        // Runs after any swap, so the activity sees the final specimen through this object.
        GameManager.instance.PlayActivity( character, this );

        yield return null;
    }

    public void OnClick()
    {
        _clicked = true;
    }
}
