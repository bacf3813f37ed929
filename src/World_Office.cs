/*
 * Builds the 5 by 5 office. SetOffice measures a throwaway tile for spacing, then InitMap creates
 * a tile per cell, closes sides from a layout table, places furniture and links open neighbours.
 * FindPath runs a breadth-first search over those links, using static collections shared by all
 * instances and cleared on each call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class World_Office : AbstractWorld
{
    private Vector2 officeSize = new Vector2(5, 5);
    //X = null (empty), P = pegboard, D = desk, C = cabinet, T = table, B = bookshelf, R = coatrack, S = chair, Z = don't render any tile!
    private string[,] placeableStartingValues = new string[,] {{"X", "X", "R", "P", "X"},
                                                                {"B", "T", "Z", "X", "X"},
                                                                {"X", "X", "X", "X", "X"},
                                                                {"C", "X", "D", "X", "X"},
                                                                {"X", "S", "Z", "X", "X"}};

    [SerializeField] private Tile_Office tilePrefab;

    [SerializeField] private Placeable_Pegboard pegboardPrefab;
    [SerializeField] private Placeable_Bookshelf bookshelfPrefab;
    [SerializeField] private Placeable_Cabinet cabinetPrefab;
    [SerializeField] private Placeable_Desk deskPrefab;
    [SerializeField] private Placeable_Table tablePrefab;
    [SerializeField] private Placeable_Decoration coatRackPrefab;
    [SerializeField] private Placeable_Decoration chairPrefab;

    private float _tileWidth;
    private float _tileHeight;

    public Color color1;
    public Color color2;
    public Color color3;

    /// <summary>
    /// Indexed [x, y] in grid coordinates; filled by InitMap and read by GetTileAt.
    /// </summary>
    private Tile_Office[,] tileObjArray;

    /// <summary>
    /// FindPath's working state: the search frontier, the visited tiles, and each visited tile's
    /// predecessor.
    /// </summary>
    private static Queue<Tile> queue = new Queue<Tile>();
    private static List<Tile> closed = new List<Tile>();
    private static Dictionary<Tile, Tile> source = new Dictionary<Tile, Tile>();

    public void SetOffice () {
        //Create a temp tile to get the width and height of our Tile prefabs.
		//We will need these values to properly assign each tile their position.
		Tile_Office tempTile = Instantiate ( tilePrefab );
		tempTile.InitTile ( new Vector2 ( 0, 0 ), false, false, false, false);
        // Both spacings come from the collider's horizontal half-width plus 0.28, so rows and
        // columns use the same step.
        _tileWidth = tempTile.col.bounds.extents.x + 0.28f;
		_tileHeight = tempTile.col.bounds.extents.x + 0.28f;

		InitMap( new Vector3( officeSize.x, officeSize.y, 1), new Vector3 (_tileWidth, _tileHeight, 0.29f));

		//Once we are done, we no longer need the tempTile, so destroy it.
		Destroy ( tempTile.gameObject );
    }

    public void InitMap( Vector3 mapSize, Vector3 tileSize ) {

		//Create a new 2D array, sizes defined by our mapSize.
        tileObjArray = new Tile_Office[(int)mapSize.x, (int)mapSize.y];
        
        //Start the reverse iteration of x to match the starting position tiles in the editor
        int xReversed = ((int)mapSize.x - 1);

        //Iterate over our map, naming each element of the Tile array, copying the tile prefab object and assigning its position
		for (int x = 0; x < (int)mapSize.x; x++ ) {
            // With both indices reversed, tile (x, y) reads entry [4 - x, 4 - y]: tile (0, 0)
            // reads the last entry of the last row, and tile (1, 2) reads row 3, column 2, the
            // desk.
            int yReversed = ((int)mapSize.y - 1);
			for ( int y = 0; y < (int)mapSize.y; y++ ) {
				for ( int z = 0; z < (int)mapSize.z; z++ ) {
                    
                    // Every cell gets a tile, Z cells included, so GetTileAt returns a tile for
                    // any position inside the grid.
                    Tile_Office groundTile = Instantiate ( tilePrefab, Vector3.zero, Quaternion.identity );
                    tileObjArray[x , y] = groundTile;

                    bool groundTileExists = true; 

                    bool groundTileNorthAccessible = true;
                    bool groundTileSouthAccessible = true;
                    bool groundTileEastAccessible = true;
                    bool groundTileWestAccessible = true;

                    AbstractPlaceable placeable = null;

                    //Assign a placeable if available. Placeable will snap itself to the tile.
                    switch ( placeableStartingValues[ xReversed, yReversed ] ) {
                        case "P":
                            placeable = Instantiate( pegboardPrefab );
                            break;
                        case "D":
                            // A desk keeps only its north side open, so it can link only with the
                            // tile to its north.
                            placeable = Instantiate( deskPrefab );
                            
                            //Lock units out of access to the desk
                            groundTileEastAccessible = false;
                            groundTileWestAccessible = false;
                            groundTileSouthAccessible = false;
                            break;
                        case "C":
                            placeable = Instantiate( cabinetPrefab );
                            break;
                        case "T":
                            placeable = Instantiate( tablePrefab );
                            break;
                        case "B":
                            placeable = Instantiate( bookshelfPrefab );
                            break;
                        case "R":
                            placeable = Instantiate( coatRackPrefab );
                            break;
                        case "S":
                            placeable = Instantiate( chairPrefab );

                            groundTileExists = true;
                            break;
                        // Z still gets a tile, but with every side closed it links to nothing and
                        // reports itself unusable.
                        case "Z":
                            groundTileExists = false;
                            break;
                    }

                    if ( !groundTileExists ) {
                        groundTile.InitTile ( new Vector2 ( x, y ), false, false, false, false );
                    } else {
                        groundTile.InitTile ( new Vector2 ( x, y ), groundTileNorthAccessible, groundTileSouthAccessible, groundTileEastAccessible, groundTileWestAccessible );
                    }

                    groundTile.position = Vector3.Scale( new Vector3 ( x, y, z ), tileSize );

                    groundTile.transform.parent = transform;

                    if ( placeable != null ) {
                        // The placeable is set only after the tile has its position and parent,
                        // because it snaps to the tile.
                        placeable.SetPlaceable( groundTile );
                    }
				}

                yReversed--;
			}
            xReversed--;
		}

        // Neighbours are linked only once every tile exists, since each tile looks at the four
        // around it.
        LoadTileNeighbors ();
	}

    public void LoadTileNeighbors () {
		for (int x = 0; x < tileObjArray.GetLength(0); x++) {
			for (int y = 0; y < tileObjArray.GetLength(1); y++) {

				Tile_Office north = null, south = null, east = null, west = null;

				// A link needs both sides open: here the neighbour must face this tile, and
				// SetConnections checks this tile's own side. Tile (2, 1) links to (2, 2) only if
				// (2, 2) opens south and (2, 1) opens north.
				Tile_Office neighbor = (Tile_Office)GetTileAt ( new Vector2 ( x, y + 1 ) );
				if ( neighbor != null && neighbor.isAccessibleByDirection ( Directions.South ) ) {
					north = neighbor;
				}

				neighbor = (Tile_Office)GetTileAt ( new Vector2 ( x, y - 1 ) );
				if ( neighbor != null && neighbor.isAccessibleByDirection ( Directions.North ) ) {
					south = neighbor;
				}

				neighbor = (Tile_Office)GetTileAt ( new Vector2 ( x + 1, y ) );
				if ( neighbor != null && neighbor.isAccessibleByDirection ( Directions.West ) ) {
					east =neighbor;
				}

				neighbor = (Tile_Office)GetTileAt ( new Vector2 ( x - 1, y ) );
				if ( neighbor != null && neighbor.isAccessibleByDirection ( Directions.East ) ) {
					west =neighbor;
				}

				//Every tile enumerates what tiles its connected to, useful for pathfinding.
				tileObjArray[x,y].SetConnections ( north, south, east, west );	
			}
        }
	}

    public override Tile GetTileAt(Vector2 pos) {
		// Positions outside 0..width-1 or 0..height-1 give null, for example (5, 0) or (-1, 2) on
		// the 5 by 5 grid.
		if ( pos.x <= tileObjArray.GetLength(0) - 1 && pos.x >= 0 && pos.y <= tileObjArray.GetLength(1) - 1 && pos.y >= 0) {
			return tileObjArray[(int)pos.x, (int)pos.y];
		}
		return null;
	}

    public override List<Tile> FindPath ( Tile start, Tile end, System.Predicate<Tile> isWalkable ) {
		
		if ( !isWalkable ( end ) ) {
			return null;
		}

		closed.Clear();
		source.Clear();
		queue.Clear();

        List<Tile> path = new List<Tile>();

        // Start is marked visited with no predecessor even when it is unwalkable; then the queue
        // stays empty and no path is found.
        closed.Add (start);
		source.Add ( start, null );

		if ( isWalkable ( start ) ) {
			queue.Enqueue ( start );
		}

        while (queue.Count > 0) {
			
            Tile current = queue.Dequeue();

			if ( current == end ) {
				
                path.Clear();
				
                // Follows predecessors back to start, whose entry is null, then reverses, so the
                // list runs from start to end inclusive; start equal to end gives a one-tile path.
                while ( current != null ) {
					path.Add( current );
					current = source[current];
				}

				path.Reverse();

				return path;
			}
		
			foreach (var item in current.connections) {
				// Tiles are marked when queued, so each is queued at most once and keeps its first
				// predecessor, which gives the first path found the fewest steps.
				if ( !closed.Contains ( item ) && isWalkable( item )) {
					closed.Add (item);
					source.Add( item, current );
					queue.Enqueue ( item );
				}
			}
        }
        Debug.Log( "no path" );
		// A failed search returns null, not an empty list.
		return null;
	} 
}
