// Stand-in for NGUI's UITexture: a widget showing a texture, tinted by its colour.
// MakePixelPerfect sizes it to the texture.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture2D mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture == null)
        {
            return;
        }
        base.MakePixelPerfect();
        SetContentSize(mainTexture.width, mainTexture.height);
    }
}
