// Stand-in for Unity's Texture2D (not its code): keeps its pixels; PackTextures does a plain shelf packing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        Color[] pixels; // made on first use, blank (clear)

        /// <summary>A blank 64x64 placeholder (what Resources.Load gives for missing art).</summary>
        public Texture2D() { }

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public override int width
        {
            get { return m_Width; }
            set { m_Width = value; pixels = null; }
        }

        public override int height
        {
            get { return m_Height; }
            set { m_Height = value; pixels = null; }
        }

        /// <summary>Times Apply was called (nothing is uploaded).</summary>
        public int applyCount;

        Color[] Pixels
        {
            get
            {
                if (pixels == null || pixels.Length != m_Width * m_Height) pixels = new Color[m_Width * m_Height];
                return pixels;
            }
        }

        public Color[] GetPixels(int miplevel) { return (Color[])Pixels.Clone(); }

        Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, m_Width - 1);
            y = Math.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }

        /// <summary>Copies a block of colours (rows bottom to top) in; the parts outside the texture are dropped.</summary>
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            if (colors.Length < blockWidth * blockHeight)
                throw new ArgumentException("Array size must be at least width*height");
            Color[] p = Pixels;
            for (int row = 0; row < blockHeight; row++)
            {
                int ty = y + row;
                if (ty < 0 || ty >= m_Height) continue;
                for (int col = 0; col < blockWidth; col++)
                {
                    int tx = x + col;
                    if (tx < 0 || tx >= m_Width) continue;
                    p[ty * m_Width + tx] = colors[row * blockWidth + col];
                }
            }
        }

        public void Apply(bool updateMipmaps) { applyCount++; }

        bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            pixels = null;
            return true;
        }

        /// <summary>
        /// Packs the textures into this one (rows of textures, tallest first), sized to the smallest powers of
        /// two that hold them, halving them all while they do not fit in maximumAtlasSize. Returns each
        /// texture's rect in uv units (0..1) of the atlas, in the order given; a null texture gets an empty rect.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            int n = textures.Length;
            int[] w = new int[n], h = new int[n];
            for (int scale = 1; ; scale *= 2)
            {
                for (int i = 0; i < n; i++)
                {
                    w[i] = textures[i] == null ? 0 : Math.Max(1, textures[i].width / scale);
                    h[i] = textures[i] == null ? 0 : Math.Max(1, textures[i].height / scale);
                }
                int[] px = new int[n], py = new int[n];
                int size = Math.Max(1, maximumAtlasSize);
                for (int atlasW = 1; atlasW <= size; atlasW *= 2)
                {
                    int usedH = Shelf(w, h, padding, atlasW, px, py);
                    if (usedH < 0) continue;
                    int atlasH = 1;
                    while (atlasH < usedH) atlasH *= 2;
                    if (atlasH > size) continue;
                    if (atlasH > atlasW * 2) continue; // keep it roughly square: try a wider one
                    return Fill(textures, w, h, px, py, atlasW, atlasH);
                }
                bool allOne = true;
                for (int i = 0; i < n; i++) if (w[i] > 1 || h[i] > 1) allOne = false;
                if (allOne)
                {
                    // cannot get smaller: give everything the whole atlas
                    Resize(size, size);
                    Rect[] all = new Rect[n];
                    for (int i = 0; i < n; i++) all[i] = new Rect(0f, 0f, 1f, 1f);
                    return all;
                }
            }
        }

        // Rows, tallest textures first; returns the height used, or -1 if a texture is wider than the atlas.
        static int Shelf(int[] w, int[] h, int padding, int atlasW, int[] px, int[] py)
        {
            int n = w.Length;
            var order = new List<int>();
            for (int i = 0; i < n; i++) order.Add(i);
            order.Sort((a, b) => h[b] != h[a] ? h[b].CompareTo(h[a]) : a.CompareTo(b));
            int x = 0, y = 0, rowH = 0;
            foreach (int i in order)
            {
                if (w[i] == 0) { px[i] = 0; py[i] = 0; continue; }
                if (w[i] > atlasW) return -1;
                if (x > 0 && x + w[i] > atlasW)
                {
                    y += rowH + padding;
                    x = 0;
                    rowH = 0;
                }
                px[i] = x;
                py[i] = y;
                x += w[i] + padding;
                rowH = Math.Max(rowH, h[i]);
            }
            return y + rowH;
        }

        Rect[] Fill(Texture2D[] textures, int[] w, int[] h, int[] px, int[] py, int atlasW, int atlasH)
        {
            Resize(atlasW, atlasH);
            Rect[] rects = new Rect[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                rects[i] = new Rect((float)px[i] / atlasW, (float)py[i] / atlasH, (float)w[i] / atlasW, (float)h[i] / atlasH);
                Texture2D t = textures[i];
                if (t == null || t.pixels == null) continue; // blank source: leave the atlas blank there
                Color[] block = new Color[w[i] * h[i]];
                for (int y = 0; y < h[i]; y++)
                    for (int x = 0; x < w[i]; x++)
                        block[y * w[i] + x] = t.GetPixel(x * t.width / w[i], y * t.height / h[i]);
                SetPixels(px[i], py[i], w[i], h[i], block, 0);
            }
            return rects;
        }
    }
}
