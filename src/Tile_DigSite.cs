/*
 * Drives one block inside a dig-site column and keeps its draw order and specimen overlay in step.
 * InitTile must run first: it caches the renderer and collider and may swap in a pebble sprite.
 * SetSpecimenObj parents a specimen to the block and loads a hidden overlay for its type.
 * DisplaySpecimenSprite and ResetSprite then fade that overlay in and out through one shared
 * tween. Usability and Enable/Disable are handed to the owning stack.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Tile_DigSite : Tile {
    
    #region Getters
    /// <summary>
    /// Fetched in InitTile rather than serialized, so sprite, col and the position setter need
    /// InitTile to have run.
    /// </summary>
    private SpriteRenderer _sprite;
    [SerializeField]
    private SpriteRenderer _artifactOverlay;
    private Collider2D _col;
    private int _depth;
    private Placeable_Specimen _artifactObj;
    private Tile_Stack_DigSite _stack;

    private Color _startColor;

    /// <summary>
    /// Holds the one live overlay fade; each new fade kills it first so two tweens never fight over
    /// the color.
    /// </summary>
    private Tweener _artifactTween;

    public override SpriteRenderer sprite { get { return _sprite; } }
    public SpriteRenderer artifactOverlay { get { return _artifactOverlay; } }
    public override Collider2D col { get { return _col; } }
    public int depth { get { return _depth; } }
    public Placeable_Specimen specimenObj { get { return _artifactObj; } }
    public override bool isAccessibleByDirection( Directions direction )
    {
        return true;
    }
    public override bool isUsable
    {
        get { return _stack.isUsable; }
    }
    public Tile_Stack_DigSite stack { get { return _stack; } }
    #endregion

    public void InitTile( int depth, float perlinHeight, Tile_Stack_DigSite stack )
    {
        this._stack = stack;
        _depth = depth;
        _sprite = GetComponent<SpriteRenderer>();
        // Noise values of .6 or more replace the prefab's sprite with a random pebble block; lower
        // values keep it.
        if ( perlinHeight >= .6f )
        {
            _sprite.sprite = WorldManager.instance.digSiteWorld.pebbleBlocks[UnityEngine.Random.Range( 0, WorldManager.instance.digSiteWorld.pebbleBlocks.Length )];
        }
        _col = GetComponent<Collider2D>();
        _startColor = _sprite.color;
    }

    public void SetSpecimenObj( Placeable_Specimen artifactObj )
    {
        // A null argument leaves any earlier specimen and overlay unchanged.
        if(artifactObj != null)
        {
            _artifactObj = artifactObj;
            _artifactObj.transform.parent = transform;
            // Parenting makes the specimen move with this block until RevealSpecimen detaches it.
            _artifactObj.transform.localPosition = new Vector3(0f, .49f, 0f);
            _artifactObj.sprite.sortingOrder = _sprite.sortingOrder;
            switch ( _artifactObj.specimen.type )
            {
                case Specimen.Types.Animal:
                    _artifactOverlay.sprite = WorldManager.instance.digSiteWorld.faunaBlock;
                    break;
                case Specimen.Types.Plant:
                    _artifactOverlay.sprite = WorldManager.instance.digSiteWorld.floraBlock;
                    break;
                case Specimen.Types.Rock:
                    _artifactOverlay.sprite = WorldManager.instance.digSiteWorld.mineralBlock;
                    break;
            }
            // The overlay starts fully transparent; DisplaySpecimenSprite fades it in.
            _artifactOverlay.color = new Color( 1f, 1f, 1f, 0f );
        }
    }

    public Tweener DisplaySpecimenSprite()
    {
        // Kill(false) stops the old fade at its current alpha instead of jumping to its end color,
        // so the new fade starts from there.
        if ( _artifactTween != null ) { _artifactTween.Kill( false ); }
        _artifactOverlay.gameObject.SetActive( true );
        _artifactTween = _artifactOverlay.DOColor( new Color( 1f, 1f, 1f, 1f ), .25f );
        _artifactTween.Play();
        return _artifactTween;
    }

    public Tweener ResetSprite()
    {
        // An inactive overlay is already hidden, so null is returned and callers must allow for
        // it.
        if ( _artifactOverlay.gameObject.activeSelf == true )
        {
            if ( _artifactTween != null ) { _artifactTween.Kill( false ); }
            _artifactTween = _artifactOverlay.DOColor( new Color( 1f, 1f, 1f, 0f ), .25f );
            _artifactTween.Play().OnComplete( () =>
            {
                _artifactOverlay.gameObject.SetActive( false );
            } );
            return _artifactTween;
        }
        return null;
    }

    /// <summary>
    /// Both go to the stack, whose flag is what isUsable reports for every block in it.
    /// </summary>
    public override void Enable()
    {
        stack.Enable();
    }

    public override void Disable()
    {
        stack.Disable();
    }

    public override Vector3 position
    {
        get
        {
            return Tile.projectionMatrix.inverse.MultiplyPoint( transform.position );
        }
        set
        {
            Vector3 v = Tile.projectionMatrix.MultiplyPoint( value );
            transform.position = v;
            // Nearer blocks draw on top: a projected z of 0.374 gives round(37.4) = 37, so order
            // -37, behind a block at z 0.2 (order -20). The overlay sits one step above so it
            // covers its block.
            _sprite.sortingOrder = -Mathf.RoundToInt( v.z * 100f );
            _artifactOverlay.sortingOrder = _sprite.sortingOrder + 1;
        }
    }
}
