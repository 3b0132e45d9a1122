/*
 * Resizes a texture by bilinear sampling into a new ARGB32 texture without mipmaps.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextureUtils : MonoBehaviour 
{
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) 
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.ARGB32, false);
        for (int i = 0; i < result.height; i++) 
        {
            for (int j = 0; j < result.width; j++) 
            {
                // Samples at u = j/width, so a target width of 4 reads u at 0, 0.25, 0.5 and 0.75.
                // The source texture must be readable.
                Color newColor = source.GetPixelBilinear((float)j / result.width, (float)i / result.height);
                result.SetPixel(j, i, newColor);
            }
        }
        result.Apply();
        return result;
    }
}
