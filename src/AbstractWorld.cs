using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a reference to the created level and holds functionality for separate actions that go on in the level
/// </summary>
public abstract class AbstractWorld : MonoBehaviour {
    #region Public Main Functions

    /// <summary>
    /// The caller supplies walkability, so each mover can apply its own rule.
    /// </summary>
    public abstract List<Tile> FindPath(Tile currentTile, Tile destTile, Predicate<Tile> isWalkable);

    public abstract Tile GetTileAt(Vector2 pos);

    #endregion
}
