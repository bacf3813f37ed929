using System.Collections.Generic;
using UnityEngine;

public class Tile : AbstractTile
{

    /// <summary>
    /// The static constructor builds this as screen x = (x - y)·cos 26°, screen y = (x + y)·sin 26°
    /// + z and depth = 0.1·(x + y - z). At 26° the point (1, 0, 0) maps to about (0.90, 0.44, 0.1).
    /// </summary>
    public static readonly Matrix4x4 projectionMatrix;
    /// <summary>
    /// The matrix is built once, so changing angle or depthScaling later leaves the projection as
    /// it was.
    /// </summary>
    public static float angle = 26f;
    public static float depthScaling = 0.1f;

    

  

    public override SpriteRenderer sprite
    {
        get
        {
            return null; 
        }
    }

    public override Collider2D col
    {
        get
        {
            return null;
        }
    }

    public override bool isUsable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Every direction is open unless a subclass overrides this.
    /// </summary>
    public virtual bool isAccessibleByDirection(Directions direction)
    {
        return true;
    }

    public override void Enable()
    {

    }

    public override void Disable()
    {

    }


    //Connection list so that the tiles can be connected unqiue to the physical grid and our visual interpretation of iso (for things like pathfinding).

    protected List<Tile> _connections = new List<Tile>();

    public List<Tile> connections
    {
        get
        {
            return _connections;
        }
    }

    #region IsoVariables


    static Tile()
    {
        projectionMatrix = Matrix4x4.identity;

        float angleRad = Mathf.Deg2Rad * angle;
        projectionMatrix.m00 = Mathf.Cos(angleRad);
        projectionMatrix.m01 = -Mathf.Cos(angleRad);
        projectionMatrix.m02 = 0;
        projectionMatrix.m10 = Mathf.Sin(angleRad);
        projectionMatrix.m11 = Mathf.Sin(angleRad);
        projectionMatrix.m12 = 1;
        projectionMatrix.m20 = depthScaling;
        projectionMatrix.m21 = depthScaling;
        projectionMatrix.m22 = -depthScaling;
    }


    //Override for virutal position property (we no longer just need cartestion space, we need the virtuals space to be in 3d)
    public override Vector3 position
    {
        get
        {
            // The inverse projection turns the world position back into grid space.
            return projectionMatrix.inverse.MultiplyPoint(transform.position);
        }
        set
        {
            Vector3 projectedPosition = projectionMatrix.MultiplyPoint(value);
            // Only the projected x and y are kept, and the transform's z is set to 0.
            transform.position = new Vector3(projectedPosition.x, projectedPosition.y, 0);
        }
    }
    #endregion
}
