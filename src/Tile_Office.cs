/*
 * An office floor tile that records which of its four sides can be entered, gives its position in
 * grid space by undoing the shared Tile projection, and links to open neighbours for pathfinding.
 * InitTile must run before SetConnections and before col or isUsable are read.
 */
using UnityEngine;

public class Tile_Office : Tile
{
    private Collider2D _col;
	private bool _northAccessible;
	private bool _southAccessible;
	private bool _eastAccessible;
	private bool _westAccessible;

	public override Collider2D col { get { return _col; } }

	/// <summary>
	/// A tile with all four sides closed is unusable; World_Office closes every side of cells it
	/// leaves unrendered.
	/// </summary>
	public override bool isUsable {
		get {
			if ( _northAccessible || _southAccessible || _eastAccessible || _westAccessible ) {
				return true;
			} else {
				return false;
			}
		}
	}

	public override bool isAccessibleByDirection ( Directions direction ) {
		switch ( direction ) {
			case Directions.North:
				return _northAccessible;
			case Directions.South:
				return _southAccessible;
			case Directions.East:
				return _eastAccessible;
			case Directions.West:
				return _westAccessible; 
			default:
				return false;
		}
	}

	public override Vector3 position {
		get {
			// Getter and setter invert each other: setting projects a grid position into world
			// space, reading maps the world position back.
			return Tile.projectionMatrix.inverse.MultiplyPoint( transform.position );
		}
		set {
			transform.position = Tile.projectionMatrix.MultiplyPoint( value );
		}
	}

	public void InitTile ( Vector2 _tPos, bool northAccessible, bool southAccessible, bool eastAccessible, bool westAccessible ) {
		
        tPos = _tPos;
		_northAccessible = northAccessible;
		_southAccessible = southAccessible;
		_eastAccessible = eastAccessible;
		_westAccessible = westAccessible;
        _col = GetComponent <Collider2D>();

		// The name puts y before x, so tile (1, 3) is named Tile [3, 1].
		this.name = "Tile [" + tPos.y + ", " + tPos.x + "]";
    }

    /// <summary>
    /// A neighbour is linked only if it is non-null and this tile is open on that side; the caller
    /// has already checked that the neighbour is open on the facing side.
    /// </summary>
    public void SetConnections ( Tile_Office northTile, Tile_Office southTile, Tile_Office eastTile, Tile_Office westTile ) {
		
		if ( northTile != null && isAccessibleByDirection ( Directions.North ) ) {
			_connections.Add ( northTile );
		}
		if ( southTile != null && isAccessibleByDirection ( Directions.South ) ) {
			_connections.Add ( southTile );
		}
		if ( westTile != null && isAccessibleByDirection ( Directions.West ) ) {
			_connections.Add ( westTile );
		}
		if ( eastTile != null && isAccessibleByDirection ( Directions.East ) ) {
			_connections.Add ( eastTile );
		}
	}
}
