/*
 * Copies the pixels inside a sprite's rect out of its source texture into a new texture of exactly
 * that size.
 */
using UnityEngine;

namespace RenriLia.Miscellaneous
{

    public static class SpriteExtensions
    {
        public static Texture2D ToTexture(this Sprite sprite)
        {
            // Rect values are truncated to ints; e.g. a 32x32 sprite at (64, 128) in an atlas
            // yields a 32x32 texture of just that region. GetPixels needs a readable source
            // texture.
            var croppedTexture = new Texture2D((int)sprite.rect.width, (int)sprite.rect.height);
            var pixels = sprite.texture.GetPixels((int)sprite.rect.x,
                                                    (int)sprite.rect.y,
                                                    (int)sprite.rect.width,
                                                    (int)sprite.rect.height);
            croppedTexture.SetPixels(pixels);
            croppedTexture.Apply();
            return croppedTexture;
        }
    }

}
