// Stand-in for the Unity engine: Sprite and Texture2D (blank art), written from the game's calls.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private readonly Texture2D spriteTexture;
        private readonly Rect spriteRect;

        // Blank art (Placeholder.Create): a sprite covering a single transparent pixel.
        private Sprite()
        {
            spriteTexture = new Texture2D(1, 1);
            spriteRect = new Rect(0f, 0f, 1f, 1f);
        }

        public Rect rect
        {
            get { return spriteRect; }
        }

        public Texture2D texture
        {
            get { return spriteTexture; }
        }
    }

    /// <summary>Pixels kept in memory, row by row from the bottom left; nothing is uploaded or drawn.</summary>
    public class Texture2D : Object
    {
        private readonly int width;
        private readonly int height;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture size must be positive: " + width + "x" + height);
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > width || y + blockHeight > height)
                throw new ArgumentException("The block " + x + "," + y + " " + blockWidth + "x" + blockHeight + " is outside the " + width + "x" + height + " texture.");
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
                Array.Copy(pixels, (y + row) * width + x, block, row * blockWidth, blockWidth);
            return block;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("SetPixels needs " + pixels.Length + " colors for a " + width + "x" + height + " texture.");
            pixels = (Color[])colors.Clone();
        }

        /// <summary>Uploads the pixels to the graphics card: nothing to do here.</summary>
        public void Apply()
        {
        }
    }
}
