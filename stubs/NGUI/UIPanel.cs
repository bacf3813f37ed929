// Stand-in for NGUI's UIPanel: the container that draws its widgets. alpha fades everything under
// it; clipTexture and baseClipRegion (centre x, y, width, height in the panel's own units) shape
// the area it shows.
using UnityEngine;

public class UIPanel : UIRect
{
    [SerializeField] private float _alpha = 1f;

    public Texture2D clipTexture;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha
    {
        get { return _alpha; }
        set { _alpha = Mathf.Clamp01(value); }
    }

}
