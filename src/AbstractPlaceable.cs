using UnityEngine;

/// <summary>
/// Base abstract class for all placeable types.
/// </summary>
public abstract class AbstractPlaceable : MonoBehaviour {
    #region Members

    /// <summary>
    /// Read-only here; each subclass supplies the backing tile, and SetPlaceable is where the tile
    /// is passed in.
    /// </summary>
    public abstract Tile attachedTile { get; } //Reference to the placeable's currently attached tile

    /// <summary>
    /// Offset from the attached tile, used to position the placeable on it.
    /// </summary>
    public Vector2 tileLocalPosition; //Position that the placeable should be positioned based on the attached tile

    public abstract SpriteRenderer sprite { get; } //Reference to the main sprite

    /// <summary>
    /// Read-only here; subclasses decide how facing changes.
    /// </summary>
    public abstract IsoDirections faceDir { get; } //Current face dir direction

    #endregion

    #region Public Main Functions

    /// <summary>
    /// Entry point for initializing placeable
    /// </summary>
    /// <param name="attachedTile">Attached tile of placeable</param>
    public abstract void SetPlaceable(Tile attachedTile);

    /// <summary>
    /// What action the placeable does when an interacting character enters it
    /// </summary>
    /// <param name="character">Character interacting with placeable</param>
    public virtual void Interact(Character character) { }

    #endregion
}
