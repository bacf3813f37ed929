using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One grid cell of the dig site, holding the vertical list of blocks and links to the four
/// neighbouring stacks.
/// </summary>
public class Tile_Stack_DigSite : Tile {

    private Tile_Stack_DigSite _northStack;
    private Tile_Stack_DigSite _southStack;
    private Tile_Stack_DigSite _westStack;
    private Tile_Stack_DigSite _eastStack;
    private List<Tile_DigSite> _tiles;
    private Vector2 _location;

    [SerializeField]
    private SpriteRenderer _grassSprite;
    [SerializeField]
    private SpriteRenderer _decorationSprite;
    [SerializeField]
    private SpriteRenderer _edgeLeft, _edgeRight;
    [SerializeField]
    private SpriteRenderer _tileHighlight;
    [SerializeField]
    private Sprite[] _grassSprites, _foliageSprites, _flagSprites;

    private bool _isUsable, _reversed;
    private float _grassVal;

    public Tile_Stack_DigSite northStack
    {
        get { return _northStack; }
    }
    public Tile_Stack_DigSite southStack
    {
        get { return _southStack; }
    }
    public Tile_Stack_DigSite westStack
    {
        get { return _westStack; }
    }
    public Tile_Stack_DigSite eastStack
    {
        get { return _eastStack; }
    }
    public Vector2 location
    {
        get { return _location; }
    }
    public SpriteRenderer grassSprite { get { return _grassSprite; } }

    public override SpriteRenderer sprite { get { return _tiles[0].sprite; } }
    public override Collider2D col { get { return _tiles[0].col; } }

    public override Vector3 position
    {
        get
        {
            return Tile.projectionMatrix.inverse.MultiplyPoint( transform.position );
        }
        set
        {
            transform.position = Tile.projectionMatrix.MultiplyPoint( value );
        }
    }

    public override bool isUsable { get { return _isUsable; } }

    /// <summary>
    /// These are inverted: Enable marks the stack unusable and Disable marks it usable.
    /// Tile_DigSite forwards to these, so both follow the same meaning.
    /// </summary>
    public override void Enable()
    {
        _isUsable = false;
    }

    public override void Disable()
    {
        _isUsable = true;
    }

    public int height
    {
        get { return _tiles.Count; }
    }

    public Tile_DigSite topTile
    {
        get
        {
            // After ReverseTiles the top block is at index 0. Otherwise it is the last one.
            return _reversed ? _tiles[0] : _tiles[_tiles.Count - 1];
        }
    }

    public Tile_DigSite GetTile( int i )
    {
        return i < _tiles.Count ? _tiles[i] : null;
    }

    /// <summary>
    /// Attempts to remove the top tile from the list (if possible). If the list has no more tiles to retrieve, it returns null.
    /// </summary>
    public Tile_DigSite RemoveTopTile()
    {
        // The last remaining block is never removed, so a stack always keeps at least one block.
        if ( _tiles.Count > 1 )
        {
            // Get tile and check it's connections
            Tile_DigSite tile = topTile;
            for ( int i = 0; i < tile.connections.Count; i++ )
            {
                // Show sprite and remove this tile from the tile's connections that was connected.
                // NOTE: This happens so that we don't reference it the next time we iterate through tiles
                // when checking for visibility (EG: [2][3][4] would be connected to [1][3][4]).
                tile.connections[ i ].sprite.enabled = true;
                // Removing the back-link stops neighbours from counting this block as a cover when
                // their visibility is checked again.
                tile.connections[ i ].connections.Remove( tile );
            }

            // Remove this specific tile from the tile list. Make sure the next tile is visible.
            _tiles.Remove( tile );
            // Index 0 is made visible whether or not the list was reversed. This is only the new
            // top when the stack is reversed.
            _tiles[ 0 ].sprite.enabled = true;

            // Trim the excess.
            _tiles.TrimExcess();

            // Return the tile.
            return tile;
        }
        return null;
    }

    public bool hasSpecimen
    {
        get
        {
            for ( int i = 0; i < _tiles.Count; i++ )
            {
                if ( _tiles[ i ].specimenObj != null ) { return true; }
            }
            return false;
        }
    }

    public void EnableTopTile()
    {
        // This is skipped for a single-block stack; the enabled collider is at index 0.
        if ( _tiles.Count > 1 )
        {
            _tiles[ 0 ].col.enabled = true;
        }
    }

    #region Init
    public void DisableDecorationSprites()
    {
        _grassSprite.gameObject.SetActive( false );
        _decorationSprite.gameObject.SetActive( false );
        _edgeLeft.gameObject.SetActive( false );
        _edgeRight.gameObject.SetActive( false );
    }
    public void InitStack( Vector2 _tPos, float grassVal, List<Tile_DigSite> tiles )
    {
        name = "TileStack [" + _tPos.x + ", " + _tPos.y + "]";
        tPos = _tPos;
        _grassVal = grassVal;
        _tiles = tiles;
        _location = tPos;
        _isUsable = true;
    }

    public void ReverseTiles()
    {
        _reversed = true;
        _tiles.Reverse();
    }

    /// <summary>
    /// Must run after InitStack on every stack, and after neighbouring stacks have their block
    /// lists set, because this reads their heights through GetTile. Null means the stack is on the
    /// map edge.
    /// </summary>
    public void SetStack( Tile_Stack_DigSite northStack, Tile_Stack_DigSite southStack, Tile_Stack_DigSite westStack, Tile_Stack_DigSite eastStack )
    {
        if ( northStack != null )
        {
            connections.Add( northStack );
            this._northStack = northStack;
        }
        if ( southStack != null )
        {
            connections.Add( southStack );
            this._southStack = southStack;
        }
        if ( westStack != null )
        {
            connections.Add( westStack );
            this._westStack = westStack;
        }
        if ( eastStack != null )
        {
            connections.Add( eastStack );
            this._eastStack = eastStack;
        }

        // Set each tile's tile position, and iterate through the connections to check for neighboring tiles.
        for ( int i = 0; i < _tiles.Count; i++ )
        {
            _tiles[ i ].tPos = tPos;
            // Blocks link only to a neighbour's block at the same index, so this relies on the
            // neighbours' lists being in the same order.
            for ( int j = 0; j < connections.Count; j++ )
            {
                // Get the stack directly neighboring this one.
                Tile_Stack_DigSite stack = (Tile_Stack_DigSite) connections[ j ];

                // If that stack has a tile at this height (EG: [2][3][4] and [1][2][3][4], there is a tile at height 2 for both) add it to the connections.
                if ( stack.GetTile( i ) != null )
                {
                    _tiles[ i ].connections.Add( stack.GetTile( i ) );
                }
            }
        }
    }

    public Placeable_Specimen CheckAddSpecimen( Tile_DigSite tile, Specimen.Types type )
    {
        // Stacks made unusable, for example by foliage, never get a find.
        if ( _isUsable == false ) { return null; }
        // If there are artifacts of this stack's type remaining to be filled, do the following:
        if ( WorldManager.instance.digSiteWorld.availableArtifactsOfType( type ).Count > 0 )
        {
            // Pick a random artifact off of the collection.
            Specimen specimen = WorldManager.instance.digSiteWorld.availableArtifactsOfType( type )[ UnityEngine.Random.Range( 0, WorldManager.instance.digSiteWorld.availableArtifactsOfType( type ).Count ) ];

            // Instantate the artifact prefab and initialize it properly.
            Placeable_Specimen specObj = Instantiate( WorldManager.instance.digSiteWorld.artifactPrefab );
            specObj.Init( specimen );
            // Placing the find against this stack means that its attachedTile later resolves to
            // whatever block is on top at that time.
            specObj.SetPlaceable( this );

            // Call a function to set this tile's overlay sprite (the artifact sprite to be revealed), and set the prefab in the tile.
            tile.SetSpecimenObj( specObj );
            // Decoration is picked again so that a flag marks the stack. Note that this reads the
            // top block, not necessarily the block passed in.
            SetDecoration();

            return specObj;
        }
        return null;
    }
    #endregion

    #region Stack Sprite Display
    /// <summary>
    /// Public call to set up the stack sprite
    /// </summary>
    public void SetStackDisplay()
    {
        if ( _tiles.Count > 0 )
        {
            // Functions to make associated tile's (one's below top most, and a connection with the same height) invisible.
            SetTopTile();
            SetTileHighlight();
            SetEdgeSprites();
            CheckGrassSprite();
            SetDecoration();
        }
    }

    /// <summary>
    /// Sets the top tile visible and enables it's collider while making all others not visible.
    /// </summary>
    private void SetTopTile()
    {
        for ( int i = 0; i < _tiles.Count - 1; i++ )
        {
            // A block is hidden only when it has all four neighbours at its own index and it is
            // not the last in the list.
            if ( _tiles[ i ].connections.Count >= 4 )
            {
                _tiles[ i ].sprite.enabled = false;
            }
        }
        topTile.col.enabled = true;
    }

    private void SetTileHighlight()
    {
        _tileHighlight.gameObject.SetActive( true );
        _tileHighlight.sortingOrder = topTile.sprite.sortingOrder + 1;
        _tileHighlight.transform.localPosition = topTile.transform.localPosition;
        _tileHighlight.transform.parent = topTile.transform;
        DisableMouseOverSelection();
    }

    /// <summary>
    /// Sets the visibility and sorting order of the edge sprites used to determine the shape of the stack.
    /// </summary>
    public void SetEdgeSprites()
    {
        // Set each visual to the stack's top tile position.
        _edgeLeft.transform.position = topTile.transform.position;
        _edgeRight.transform.position = topTile.transform.position;

        // Set each visual's sorting order to be above the tile sprite.
        _edgeLeft.sortingOrder = topTile.sprite.sortingOrder + 2;
        _edgeRight.sortingOrder = topTile.sprite.sortingOrder + 2;

        // Check each stack below this one for their heights. If it's null, or lower than this one's height, it shows the edge sprites.
        if ( _northStack == null )
        {
            _edgeLeft.enabled = true;
        }
        else
        {
            if ( _northStack.height < height )
            {
                _edgeLeft.enabled = true;
            }
        }
        if ( _eastStack == null )
        {
            _edgeRight.enabled = true;
        }
        else
        {
            if ( _eastStack.height < height )
            {
                _edgeRight.enabled = true;
            }
        }
    }

    private void CheckGrassSprite()
    {
        bool _isValid = true;
        List<SpriteRenderer> _currentGrassSprites = new List<SpriteRenderer>();
        for ( int i = 0; i < connections.Count; i++ )
        {
            Tile_Stack_DigSite stack = (Tile_Stack_DigSite) connections[ i ];
            // Grass needs every neighbour to have the same height. A neighbour that is higher or
            // lower blocks the grass.
            if ( stack.height != height )
            {
                _isValid = false;
            }
            else if ( stack.grassSprite.gameObject.activeSelf )
            {
                _currentGrassSprites.Add( stack.grassSprite );
            }
        }

        if ( _grassVal > .33f && _isValid )
        {
            _grassSprite.gameObject.SetActive( true );
            _grassSprite.transform.parent = topTile.transform;
            _grassSprite.sprite = _grassSprites[ UnityEngine.Random.Range( 0, _grassSprites.Length ) ];
            _grassSprite.transform.localPosition = new Vector3( topTile.transform.localPosition.x, 1f, topTile.transform.localPosition.z );
            // This sits above the tile (+1) and the edges (+2) and below the decoration (+4).
            _grassSprite.sortingOrder = topTile.sprite.sortingOrder + 3;

            if ( _currentGrassSprites.Count == 0 )
            {
                _grassSprite.color = Color.HSVToRGB( UnityEngine.Random.Range( .15f, .22f ), UnityEngine.Random.Range( .6f, .9f ), UnityEngine.Random.Range( .7f, .9f ) );
            }
            else
            {
                // Pick a neighboring grass sprite's color and use that as a reference to start a variation.
                float h = 0f, s = 0f, v = 0f;
                Color.RGBToHSV( _currentGrassSprites[ UnityEngine.Random.Range( 0, _currentGrassSprites.Count ) ].color, out h, out s, out v );
                // Each HSV channel moves by ±0.02, chosen at random, and is clamped back into the
                // fresh-grass range. For example, a hue of 0.21 becomes 0.19 or 0.22, since 0.23
                // is clamped to 0.22.
                _grassSprite.color = Color.HSVToRGB( Mathf.Clamp( h + .02f * ( UnityEngine.Random.Range( 0, 2 ) * 2 - 1 ), .15f, .22f ), Mathf.Clamp( s + .02f * ( UnityEngine.Random.Range( 0, 2 ) * 2 - 1 ), .6f, .9f ), Mathf.Clamp( v + .02f * ( UnityEngine.Random.Range( 0, 2 ) * 2 - 1 ), .7f, .9f ) );
            }
        }
    }

    private void SetDecoration()
    {
        // If the artifact object is not null, set a flag.
        Sprite decoration = null;
        if ( topTile.specimenObj != null )
        {
            decoration = _flagSprites[ Random.RandomRange( 0, _flagSprites.Length ) ];
        }
        else if ( UnityEngine.Random.Range( 0, 100 ) < 2f )
        {
            decoration = _foliageSprites[ UnityEngine.Random.Range( 0, _foliageSprites.Length ) ];
            _isUsable = false;
        }

        if ( decoration != null )
        {
            _decorationSprite.gameObject.SetActive( true );
            _decorationSprite.transform.parent = topTile.transform;
            _decorationSprite.transform.localPosition = new Vector3( topTile.transform.localPosition.x, 1.3f, topTile.transform.localPosition.z );
            _decorationSprite.sprite = decoration;
            _decorationSprite.sortingOrder = topTile.sprite.sortingOrder + 4;
            // A flag or a foliage sprite always replaces the grass.
            _grassSprite.gameObject.SetActive( false );
        }
        else
        {
            _decorationSprite.gameObject.SetActive( false );
        }
    }

    public void EnableHighlight()
    {
        _tileHighlight.transform.parent = transform;
        _tileHighlight.enabled = true;
        _tileHighlight.sortingOrder = _tiles[ 0 ].sprite.sortingOrder + 1;
        _tileHighlight.transform.localPosition = _tiles[ 0 ].transform.localPosition;
        _tileHighlight.transform.localScale = Vector3.one;
        _tileHighlight.transform.parent = _tiles[ 0 ].transform;
        DisableMouseOverSelection();
    }

    public void EnableDiggableSelection()
    {
        // This purple marks a diggable stack. The mouse-over methods leave it alone, and only
        // DisableDiggableSelection clears it.
        if ( _tileHighlight != null ) { _tileHighlight.color = new Color32( 154, 89, 158, 255 ); }
    }

    public void EnableMouseOverSelection()
    {
        if ( _tileHighlight != null && _tileHighlight.color != new Color32( 154, 89, 158, 255 ) ) { _tileHighlight.color = new Color32( 90, 140, 0, 255 ); }
    }

    public void DisableMouseOverSelection()
    {
        if ( _tileHighlight != null && _tileHighlight.color != new Color32( 154, 89, 158, 255 ) ) { _tileHighlight.color = new Color32( 200, 135, 99, 255 ); }
    }

    public void DisableDiggableSelection()
    {
        if ( _tileHighlight != null ) { _tileHighlight.color = new Color32( 200, 135, 99, 255 ); }
    }

    public void DisableHighlight()
    {
        _tileHighlight.enabled = false;
    }
    #endregion
}
