using UnityEngine;

/// <summary>
/// Abstract base class for all type of tiles in this game
/// </summary>
public abstract class AbstractTile : MonoBehaviour {
    #region Members

    /// <summary>
    /// Reference to the main sprite
    /// </summary>
    /// <value>The sprite.</value>
    public abstract SpriteRenderer sprite { get; }

    /// <summary>
    /// Reference to the separate collider compnenent
    /// </summary>
    /// <value>The col.</value>
    public abstract Collider2D col { get; }

    /// <summary>
    /// Position reference.
    /// </summary>
    /// <value>The position.</value>
    public abstract Vector3 position { get; set; }

    /// <summary>
    /// Tile coordinate position
    /// </summary>
    public Vector2 tPos;

    /// <summary>
    /// Reference to if the tile is usable
    /// </summary>
    /// <value><c>true</c> if is usable; otherwise, <c>false</c>.</value>
    public abstract bool isUsable { get; }
 
    #endregion

    #region Public Main Functions

    /// <summary>
    /// Brings the tile from a deactivated state to an activated state
    /// </summary>
    public abstract void Enable();

    /// <summary>
    /// Brings the tile from an activated state to a deactivated state
    /// </summary>
    public abstract void Disable();

    #endregion
}
