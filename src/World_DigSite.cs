using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World_DigSite
///
/// Manages all the tiles and tile stacks in the DigSites, as well as distribuiting specimens, checking edge cases, and finding paths
/// </summary>
public class World_DigSite : AbstractWorld
{
    /// <summary>
    /// Gives the prefab for a column position and height, or null for no tile; InitMap never calls
    /// it for height zero.
    /// </summary>
    public delegate Tile_DigSite MapPosToPrefab(int x, int y, int z);
    public Tile_DigSite tilePrefab;
    public Tile_Stack_DigSite tileStackPrefab;
    public Placeable_Specimen artifactPrefab;
    public ParticleSystem digParticleSystemPrefab;

    private ParticleSystem[] _digParticleSystems;
    private Tile_DigSite[,,] _tileArray;
    private Tile_Stack_DigSite[,] _tileStacks;
    private List<Placeable_Specimen> _specimensInScene = new List<Placeable_Specimen>();
    private DigSite _location;

    /// <summary>
    /// These three are static, so every World_DigSite shares them, and FindPath clears them at the
    /// start of each call. One path search has to finish before another begins.
    /// </summary>
    private static Queue<Tile_Stack_DigSite> queue = new Queue<Tile_Stack_DigSite>();
    private static List<Tile> closed = new List<Tile>();
    private static Dictionary<Tile, Tile> source = new Dictionary<Tile, Tile>();

    /// <summary>
    /// The site's artifact frequency is scaled by this and added to the completion requirement, so
    /// a frequency of 0.5 adds 50 to the amount each specimen type must reach.
    /// </summary>
    private const float COMPLETIONREQBASE = 100f;
    /// <summary>
    /// Grass noise uses its own scale and a seed shifted by GRASSOFFSET, so the grass pattern does
    /// not follow the terrain heights.
    /// </summary>
    private const float GRASSVALUE = 6.5f;
    private const int GRASSOFFSET = 20;

    public DigSite location
    {
        get { return _location; }
      
    }

    //GameManager's artifact information, includes specimens that are used for tile artifact and specimen data, and also used for match 3s
    //when the player works on specimens

    private Vector3 _mapSize;
    private int _seed;
    private float _ruffness;
    private float _amplitude;
    [SerializeField]
    private LayerMask _layerMask;


    [SerializeField]
    private Sprite _faunaBlock;
    [SerializeField]
    private Sprite _floraBlock;
    [SerializeField]
    private Sprite _mineralBlock;
    [SerializeField]
    private Sprite[] _pebbleBlocks;

    //Spacing offset between tiles, used for visual flare
    private float _spacingOffset = -0.04f;
    private float _blockHeight = 1f;


    [SerializeField]
    private SpriteRenderer _background;


    public Sprite faunaBlock
    {
        get
        {
            return _faunaBlock;
        }
    }
    public Sprite floraBlock
    {
        get
        {
            return _floraBlock;
        }
    }
    public Sprite mineralBlock
    {
        get
        {
            return _mineralBlock;
        }
    }
    public Sprite[] pebbleBlocks
    {
        get
        {
            return _pebbleBlocks;
        }
    }

    private List<Specimen> _availableArtifacts;


    public List<Specimen> availableArtifacts
    {
        get
        {
            return _availableArtifacts;
        }
    }

    public List<Specimen> availableArtifactsOfType(Specimen.Types type)
    {
        return _availableArtifacts.FindAll(x => type == x.type);
    }

    public List<Placeable_Specimen> specimensInScene
    {
        get
        {
            return _specimensInScene;
        }
    }

    /// <summary>
    /// The fields are assigned before InitMap runs because mapToTile and the Perlin helpers read
    /// _mapSize, _ruffness, _amplitude and _seed.
    /// </summary>
    public void SetDigSite(DigSite location)
    {
        _mapSize = location.mapSize;
        _ruffness = location.ruffness;
        _amplitude = location.amplitude;
        _seed = location.seed;
        _location = location;
        //Reset particles
        _digParticleSystems = new ParticleSystem[10];
        for(int i = 0; i < _digParticleSystems.Length; i++)
        {
            _digParticleSystems[i] = Instantiate(digParticleSystemPrefab);
        }

        // Only specimens within this site's period can be placed here.
        _availableArtifacts = GameManager.instance.specimens.FindAll(x => x.withinPeriod(location.period));
        InitMap(_mapSize, mapToTile);

        CameraManager.instance.SetBackground(_background);
    }

  

    //Initialize map will layout the tile stacks and support objects as well as load in the specimens we want into the scene
    void InitMap(Vector3 mapSize, MapPosToPrefab function)
    {
        int mapSizeX = (int)mapSize.x;
        int mapSizeY = (int)mapSize.y;

        float smallestX = 0, greatestX = 0, smallestY = 0, greatestY = 0;

        tilePrefab.InitTile(0, 0, null);
        var tileSize = tilePrefab.sprite.bounds.size;
        // X and y spacing is the sprite's width-to-height ratio plus the spacing offset, and each
        // height level adds one unit of z. A sprite 2 wide and 1 high gives 2 - 0.04 = 1.96.
        Vector3 stackMultipliers = new Vector3((tileSize.x / tileSize.y) + _spacingOffset, (tileSize.x / tileSize.y) + _spacingOffset, _blockHeight);

        _tileArray = new Tile_DigSite[mapSizeX, mapSizeY, (int)mapSize.z];
        _tileStacks = new Tile_Stack_DigSite[mapSizeX, mapSizeY];

        for (int xPos = 0; xPos < mapSizeX; xPos++)
        {
            for (int yPos = 0; yPos < mapSizeY; yPos++)
            {
                Tile_Stack_DigSite newTileStack = Instantiate(tileStackPrefab);
                newTileStack.tPos = new Vector2(xPos, yPos);
                newTileStack.position = Vector3.Scale(new Vector3(xPos, yPos, 0), stackMultipliers);
                List<Tile_DigSite> stackTiles = new List<Tile_DigSite>();
                //z will be the "height" of our used iso grid MAX = 10
                for (int zPos = 0; zPos < (int)mapSize.z; zPos++)
                {
                    Tile_DigSite tilePrefab = null;
                    // Height 0 always gets the base prefab, so every stack holds at least one
                    // tile.
                    if (zPos == 0)
                    {
                        tilePrefab = this.tilePrefab;
                    }
                    else
                    {
                        // mapToTile ignores z, so once one height gets no tile every higher one
                        // gets none either, and stacks have no gaps.
                        tilePrefab = function(xPos, yPos, zPos);
                    }
                    if (tilePrefab != null)
                    {
                        Tile_DigSite newTile = Instantiate(tilePrefab, Vector3.zero, Quaternion.identity, newTileStack.transform);
                        //Init tile after instantiation so that the tile's objects host an initial height, position, and number, in this case z needs to be one (before calling ConnectTile) so that they can be linked properly

                        newTile.InitTile(zPos, PerlinHeight(xPos, yPos, zPos), newTileStack);
                        newTile.name = "Tile " + zPos;
                        newTile.position = Vector3.Scale(new Vector3(xPos, yPos, zPos), stackMultipliers);
                        newTile.transform.parent = newTileStack.transform;
                        // The bounds start at 0, so the drag area always includes the world
                        // origin.
                        if (newTile.transform.position.x < smallestX)
                        {
                            smallestX = newTile.transform.position.x;
                        }
                        if (newTile.transform.position.x > greatestX)
                        {
                            greatestX = newTile.transform.position.x;
                        }
                        if (newTile.transform.position.y < smallestY)
                        {
                            smallestY = newTile.transform.position.y;
                        }
                        if (newTile.transform.position.y > greatestY)
                        {
                            greatestY = newTile.transform.position.y;
                        }
                        _tileArray[xPos, yPos, zPos] = newTile; //Add newTile to list of tiles so that it can be saved
                        stackTiles.Add(newTile);
                    }
                }
                newTileStack.InitStack(new Vector2(xPos, yPos), PerlinGrass(xPos, yPos), stackTiles);
                newTileStack.transform.parent = transform;
                _tileStacks[xPos, yPos] = newTileStack;
            }

        }

        tilePrefab.DestroyPooled();
        

        // Stacks are linked before the display and specimen steps run, because CanHaveSpecimen
        // reads each stack's south and west neighbours.
        SetAndConnectTiles();

        SetDigSiteDisplay();

        ReverseTiles();

        AddSpecimens();

        CameraManager.instance.SetDragConstraints(smallestX, greatestX, smallestY, greatestY);


    }
    void SetAndConnectTiles()
    {
        for (int x = 0; x < _tileStacks.GetLength(0); x++)
        {
            for (int y = 0; y < _tileStacks.GetLength(1); y++)
            {
                Tile_Stack_DigSite upStack = null, downStack = null, leftStack = null, rightStack = null;

                //Check to make sure we arn't referencing a null object
                if (GetTileStackAt(x, y + 1) != null)
                {
                    upStack = GetTileStackAt(x, y + 1);
                }
                if (GetTileStackAt(x, y - 1) != null)
                {
                    downStack = GetTileStackAt(x, y - 1);
                }
                if (GetTileStackAt(x + 1, y) != null)
                {
                    rightStack = GetTileStackAt(x + 1, y);
                }
                if (GetTileStackAt(x - 1, y) != null)
                {
                    leftStack = GetTileStackAt(x - 1, y);
                }

                // Neighbours are passed in up, down, left, right order, where y + 1 is up and x +
                // 1 is right. A side outside the map is passed as null.
                _tileStacks[x, y].SetStack(upStack, downStack, leftStack, rightStack);

            }
        }
    }



    /// <summary>
    /// Adds the objects we want to find on the digsite, location.artifactType composition will dictate which specimen types we add to the isosphere
    /// </summary>
    void AddSpecimens()
    {
        List<Tile_Stack_DigSite> usableStacks = new List<Tile_Stack_DigSite>();
        for (int x = 0; x < _tileStacks.GetLength(0); x++)
        {
            for (int y = 0; y < _tileStacks.GetLength(1); y++)
            {
                Tile_Stack_DigSite stack = _tileStacks[x, y];
                if (CanHaveSpecimen(stack))
                {
                    usableStacks.Add(stack);
                }
            }
        }

        // Animals are placed first, then plants, then rocks, so earlier types get first pick of
        // the free stacks.
        _specimensInScene.AddRange(AddSpecimensOfType(usableStacks, Specimen.Types.Animal));
        _specimensInScene.AddRange(AddSpecimensOfType(usableStacks, Specimen.Types.Plant));
        _specimensInScene.AddRange(AddSpecimensOfType(usableStacks, Specimen.Types.Rock));


    }

    /// <summary>
    /// Method used to add the artifact as a list of stacks that either do or do not have an artifact on them.
    /// Taking the stack because we want to check edge cases on the top of the stacks only to make it cleaner when working with the player
    /// visually, as well as requiring stacks to be a one height transition from one another.
    /// </summary>
    bool CanHaveSpecimen(Tile_Stack_DigSite stack)
    {
        // A stack qualifies only if it has south and west neighbours, at least one of them exactly
        // one level lower. It must also sit off the outer rows and columns and show no visual
        // overlap. For example, a stack at height 3 needs a south or west neighbour at height 2.
        if (stack != null && stack.southStack != null && stack.westStack != null)
        {
            if (stack.southStack.height == stack.height - 1 || stack.westStack.height == stack.height - 1)
            {
                if (stack.location.x != 0 && stack.location.x != _location.mapSize.x - 1 && stack.location.y != 0 && stack.location.y != _location.mapSize.y - 1 )
                { 
                    //Tests for if we are overlapping the visual space of an artifact on a stack or the stack east of ourselves
                    if (!CheckForVisualOverlap(stack))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }



    //Used to check if a stack belongs to a stack close to it and is a height above it. it poses a problem when visually the specimen would
    //be obsured by the lower stack.
    bool CheckForVisualOverlap(Tile_Stack_DigSite stack)
    {

        // Overlap means the diagonal stack to the south-west is at the same height. When a south
        // neighbour exists only the route through it is checked; the west branch runs only when
        // there is none.
        if (stack.southStack != null)
        {
            if (stack.southStack.westStack != null)
            {
                if (stack.southStack.westStack.height == stack.height)
                {
                    return true;
                }
                else
                {
                    return false;
                }
               
            }

            else
            {
                return false;
            }
        }



        if (stack.westStack != null)
        {
            if (stack.westStack.southStack != null)
            {
                if (stack.westStack.southStack.height == stack.height)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }

            else
            {
                return false;
            }
        }

        return false;
     
    }



    /// <summary>
    /// Used to eliminate code duplication for the method above, will iterate through till there are enough specimens as requred by the location to reach
    /// a complete artifact scale. Will add one of each specimen type into the scene
    /// </summary>
    List<Placeable_Specimen> AddSpecimensOfType(List<Tile_Stack_DigSite> stacks, Specimen.Types type)
    {
        List<Placeable_Specimen> specimenList = new List<Placeable_Specimen>();
        int containedArtifactAmount = 0;
        //We look through the list of available stacks to try and find one to place something on, if we can't we destroy the specimen, try again with another
        //we go through until we have reached a certain percentage of what we need to reach, then we halt.
        while (containedArtifactAmount < GameManager.instance.completionRequirement(type) + _location.artifactFrequency * COMPLETIONREQBASE
            && availableArtifactsOfType(type).Count > 0 && stacks.Exists(x => x.isUsable && !x.hasSpecimen))
        {
            // The loop also stops once no specimen of this type or no free usable stack is left,
            // so a site with too few of either gets fewer finds.
            Tile_Stack_DigSite chosenStack = stacks[Random.Range(0, stacks.Count)];
            // A stack holds at most one specimen. Taken stacks stay in the list, so picking one
            // again just skips it.
            if (!chosenStack.hasSpecimen)
            {
                var newSpecimen = chosenStack.CheckAddSpecimen(chosenStack.topTile, type);
                if (newSpecimen != null)
                {
                    specimenList.Add(newSpecimen);
                    containedArtifactAmount += newSpecimen.amount;
                }
            }
        }
        return specimenList;
    }

    void SetDigSiteDisplay()
    {
        for (int x = 0; x < _tileStacks.GetLength(0); x++)
        {
            for (int y = 0; y < _tileStacks.GetLength(1); y++)
            {
                _tileStacks[x, y].SetStackDisplay();
            }
        }
    }

    void ReverseTiles()
    {
        for (int x = 0; x < _tileStacks.GetLength(0); x++)
        {
            for (int y = 0; y < _tileStacks.GetLength(1); y++)
            {
                _tileStacks[x, y].ReverseTiles();
            }
        }
    }

    Tile_DigSite mapToTile(int x, int y, int z)
    {
        // The noise sample depends only on x and y, scaled by ruffness and shifted by the seed. X
        // is divided by the map's y size and y by its x size.
        Vector2 offsetPosition = new Vector2(x, y) * _ruffness + new Vector2(_seed, _seed);
        float noise = Mathf.PerlinNoise(offsetPosition.x / _mapSize.y, offsetPosition.y / _mapSize.x);
        // A tile exists where z <= noise * amplitude. Noise 0.45 with amplitude 8 gives 3.6, so
        // heights 0 to 3 get tiles.
        if (z <= noise * _amplitude)
        {
            return tilePrefab;
        }
        else
        {
            return null;
        }
    }

    float PerlinHeight(int x, int y, int z)
    {
        // This takes the same sample as mapToTile, so each tile receives the noise value that
        // decided its column's height.
        Vector2 offsetPosition = new Vector2(x, y) * _ruffness + new Vector2(_seed, _seed);
        return Mathf.PerlinNoise(offsetPosition.x / _mapSize.y, offsetPosition.y / _mapSize.x);

    }

    float PerlinGrass(int x, int y)
    {
        Vector2 offsetPosition = new Vector2(x, y) * GRASSVALUE + new Vector2(_seed + GRASSOFFSET, _seed + GRASSOFFSET);
        return Mathf.PerlinNoise(offsetPosition.x / _mapSize.y, offsetPosition.y / _mapSize.x);

    }

    public override Tile GetTileAt(Vector2 pos)
    {
        int xMax = _tileStacks.GetLength(0) - 1;
        int yMax = _tileStacks.GetLength(1) - 1;

        // The bounds are checked on the float values before truncation. A coordinate past the last
        // index returns null even when it is fractional, and one inside is truncated toward zero.
        if (pos.x <= xMax && pos.x >= 0)
        {
            if (pos.y <= yMax && pos.y >= 0)
            {
                return _tileStacks[(int)pos.x, (int)pos.y];
            }
            else
            {
                return null;
            }
            
        }
        else
        {
            return null;
        }
    }

    Tile_Stack_DigSite GetTileStackAt(int x, int y)
    {
        int xMax = _tileStacks.GetLength(0) - 1;
        int yMax = _tileStacks.GetLength(1) - 1;

        if (x <= xMax && x >= 0)
        {
            if (y <= yMax && y >= 0)
            {
                return _tileStacks[x, y];
            }
            else
            {
                return null;
            }

        }
        else
        {
            return null;
        }
    }

    public Tile_Stack_DigSite[] GetTileStackRange(Tile_Stack_DigSite centerStack, int range)
    {
        
        List<Tile_Stack_DigSite> stacks = new List<Tile_Stack_DigSite>();


        // The upper bounds are exclusive, so the square runs from centre - range to centre + range
        // - 1. Range 5 covers ten by ten stacks with the centre off the middle, and stacks outside
        // the map are left out.
        for (int x = (int)centerStack.tPos.x - range; x < (int)centerStack.tPos.x + range; x++)
        {

            for (int y = (int)centerStack.tPos.y - range; y < (int)centerStack.tPos.y + range; y++)
            {
                Tile_Stack_DigSite newStack = GetTileStackAt(x, y); ;
                if (newStack != null)
                {
                    stacks.Add(newStack);
                }
            }
        }
        return stacks.ToArray();
    }


    public Tile_Stack_DigSite[] GetTileStackRange(Tile_Stack_DigSite startStack, Tile_Stack_DigSite endStack, bool sameHeightOnly)
    {
        List<Tile_Stack_DigSite> stacks = new List<Tile_Stack_DigSite>();

        int startX, endX, startY, endY;

        Vector2 startLocation = startStack.location;
        Vector2 endLocation = endStack.location;

        // The rectangle between both stacks is inclusive on both ends.
        if (startLocation.x < endLocation.x)
        {
            startX = (int)startLocation.x;
            endX = ((int)endLocation.x) + 1;

        }
        else
        {
            startX = (int)endLocation.x;
            endX = ((int)startLocation.x) + 1;

        }
        if (startLocation.y < endLocation.y)
        {
            startY = (int)startLocation.y;
            endY = ((int)endLocation.y) + 1;

        }
        else
        {
            startY = (int)endLocation.y;
            endY = ((int)startLocation.y) + 1;
           
        }

        // When the same stack is given twice it is returned alone, without the height or usability
        // filters.
        if(startLocation.y == endLocation.y && startLocation.x == endLocation.x)
        {
            stacks.Add(startStack);
            return stacks.ToArray();
        }






        for (int x = startX; x < endX; x++)
        {

            for (int y = startY; y < endY; y++)
            {
                Tile_Stack_DigSite stack = GetTileStackAt(x, y);


                if (sameHeightOnly)
                {
                    if (stack.height == startStack.height && stack.isUsable)
                    {
                        stacks.Add(stack);
                    }
                }
                else if (stack.isUsable)
                {
                    stacks.Add(stack);
                }


            }
        }
        return stacks.ToArray();
    }

    public Tile_Stack_DigSite[] FindTilesOfTypeInArea(Tile_Stack_DigSite[] stacks, Specimen.Types type)
    {
        List<Tile_Stack_DigSite> artifactStacks = new List<Tile_Stack_DigSite>();

        for (int i = 0; i < stacks.Length; i++)
        {
            // Only the top tile of each stack is checked.
            if (stacks[i].topTile.specimenObj != null && stacks[i].topTile.specimenObj.specimen.type == type)
            {
                artifactStacks.Add(stacks[i]);
            } 
        }

        return artifactStacks.ToArray();
    }


    public void DisplayArtifacts(Specimen.Types type, Tile_Stack_DigSite currentStack)
    {

        Tile_Stack_DigSite[] range;

        //Reset all tiles to have their artifacts visually hidden
        for (int x = 0; x < _tileStacks.GetLength(0); x++)
        {
            for (int y = 0; y < _tileStacks.GetLength(1); y++)
            {
                if(_tileStacks[x,y].topTile.specimenObj != null)
                {
                    _tileStacks[x, y].topTile.ResetSprite();
                }
            }
        }

        //find the range that we necessitate for finding the artifacts we want to highlight
        range = GetTileStackRange(currentStack, 5);

        for (int i = 0; i < range.Length; i++)
        {
            if (range[i].topTile.specimenObj != null && range[i].topTile.specimenObj.specimen.type == type)
            {
                range[i].topTile.DisplaySpecimenSprite();
                
            }
        }

    }




    /// <summary>
    /// Method used exclusively by the player to get the current stack that they are pointed at. RaycastHit2D is the only fucntion that works with our custom
    /// matrix manipulated iso grid so we use it exclusively for raycastining purposes.
    /// </summary>
    public Tile_Stack_DigSite GetDigPoint(Vector3 pos, bool isEdge)
    {

        // A zero direction makes this a hit test at pos itself. Hits while the pointer is over the
        // UI give null.
        RaycastHit2D raycast = Physics2D.Raycast(pos, Vector2.zero, Mathf.Infinity, _layerMask);
        if (raycast.collider != null && !UICamera.isOverUI)
        {
            if (raycast.transform.gameObject.layer == LayerMask.NameToLayer("FloorTile"))
            {
                
                Tile_DigSite tile = raycast.transform.GetComponent<Tile_DigSite>();
                //Finding the edge is based on finding connections, if we only have 1 or 2 connections then we are a corner or an edge
                if (isEdge)
                {
                    // A top tile with fewer than four connections counts as an edge, so three
                    // connections also qualify.
                    if(tile == tile.stack.topTile && tile.connections.Count < 4)
                    {
                        return tile.stack;
                    }
                    else
                    {
                        return null;
                    }
                }
                return tile.stack;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }


    //BFS pathfinding
    public override List<Tile> FindPath(Tile start, Tile end, System.Predicate<Tile> isWalkable)
    {
        // end must be a child of a stack, and its walkability is judged on that stack's top tile.
        Tile_Stack_DigSite tileStack = end.transform.parent.GetComponent<Tile_Stack_DigSite>();
        

        if (!isWalkable((tileStack.topTile)))
        {
        
            return null;
        }


        closed.Clear();
        source.Clear();
        queue.Clear();

        // The search runs over stacks, so start is swapped for its parent stack. The goal test
        // compares top tiles, so end is found only if it is a top tile.
        start = start.transform.parent.GetComponent<Tile_Stack_DigSite>();


        List<Tile> finalList = new List<Tile>();
        //Add Start tile to unique collection
        closed.Add(start);
        //There is no tile before it on the path
        source.Add(start, null);
        queue.Enqueue((Tile_Stack_DigSite)start);

        //process the queue
        while (queue.Count > 0)
        {
            Tile_Stack_DigSite tileStackD = queue.Dequeue();

            //found the goal
            if (tileStackD.topTile == end)
            {
                finalList.Clear();
                while (tileStackD != null)
                {
                    finalList.Add(tileStackD.topTile);
                    // The start maps to null, which ends the walk back.
                    tileStackD = (Tile_Stack_DigSite)source[tileStackD];
                }

                // The returned path runs from the start stack's top tile to end, both included.
                finalList.Reverse();
                return finalList;
            }

            //Process the open tiles i.e the ones connected to the item tile and add them to open to it
            foreach (Tile_Stack_DigSite tileN in tileStackD.connections)
            {
                // Stacks whose top tiles differ by two or more in depth can't be stepped between.
                int height = Mathf.Abs(tileStackD.topTile.depth - tileN.topTile.depth);
                //if this tile was not allready visited and is walkable add it to open list
                if (!closed.Contains(tileN) && isWalkable(tileN) && height < 2 )
                {
                    closed.Add(tileN);
                    source.Add(tileN, tileStackD);
                    queue.Enqueue(tileN);
                }
            }
        }
        //Reject path
        return null;
    }


    #region Particle

    public ParticleSystem GetInactiveParticleSystem()
    {
        for(int i = 0; i < _digParticleSystems.Length; i++)
        {
            // The first system that is not playing is handed out.
            if (!_digParticleSystems[i].isPlaying)
            {
                return _digParticleSystems[i];
            }
        }
        //Returns null if all particles are in use
        return null;
    }
    #endregion
}
