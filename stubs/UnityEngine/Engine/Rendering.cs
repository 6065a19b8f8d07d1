// Stand-in for Unity's camera and rendering types. Nothing is drawn: Camera.Render clears its target
// to the background colour; Texture2D keeps real pixels and reads and writes real PNG files.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum CameraClearFlags { SolidColor = 2 }
    public enum TextureFormat { ARGB32 = 5, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0 }
    public enum RenderTextureReadWrite { Default = 0 }
    public enum RenderTextureMemoryless { None = 0 }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5;
        [SerializeField] private CameraClearFlags m_ClearFlags = CameraClearFlags.SolidColor;
        [SerializeField] private Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 1);
        [SerializeField] private RenderTexture m_TargetTexture;

        public static Camera main
        {
            get
            {
                // Unity returns the first enabled camera tagged MainCamera; this stub ignores tags
                // and returns the first enabled Camera on any active scene object.
                foreach (var go in Engine.GameObjects)
                {
                    if (go.m_IsAsset || !go.activeInHierarchy) continue;
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        public float aspect => m_TargetTexture != null
            ? (float)m_TargetTexture.width / m_TargetTexture.height
            : (float)Screen.width / Screen.height;

        float PixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        float PixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        /// <summary>
        /// Unity projects by the camera's rotation and projection, perspective included; this stub
        /// always maps as an unrotated orthographic camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float halfH = m_OrthographicSize, halfW = halfH * aspect;
            return new Vector3(c.x + (p.x / PixelWidth * 2 - 1) * halfW, c.y + (p.y / PixelHeight * 2 - 1) * halfH, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float halfH = m_OrthographicSize, halfW = halfH * aspect;
            return new Vector3(((p.x - c.x) / halfW + 1) / 2 * PixelWidth, ((p.y - c.y) / halfH + 1) / 2 * PixelHeight, p.z - c.z);
        }

        /// <summary>The renderer is not rebuilt: rendering clears the target to the background colour.</summary>
        public void Render()
        {
            if (m_TargetTexture != null && m_ClearFlags == CameraClearFlags.SolidColor) m_TargetTexture.Fill(m_BackgroundColor);
        }
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class RenderTexture : Texture
    {
        internal Color[] m_Pixels;

        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public static RenderTexture active { get; set; }

        /// <summary>
        /// Unity hands out pooled textures of the given format; this stub builds a new
        /// RenderTexture every call and ignores the format, read-write, anti-aliasing and
        /// memoryless arguments.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format,
            RenderTextureReadWrite readWrite, int antiAliasing, RenderTextureMemoryless memorylessMode) =>
            new RenderTexture(width, height, depthBuffer);

        /// <summary>
        /// Unity returns the texture to its pool; this stub does nothing.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp) { }

        internal void Fill(Color c)
        {
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = c;
        }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        /// <summary>
        /// The format and mipChain arguments are ignored here, unlike Unity.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here; this stub does nothing, since its pixels are
        /// kept only in memory.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies a block of the active RenderTexture into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var rt = RenderTexture.active;
            if (rt == null) return;
            for (int y = 0; y < (int)source.height; y++)
            for (int x = 0; x < (int)source.width; x++)
            {
                int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                if (sx < rt.width && sy < rt.height && dx < m_Width && dy < m_Height)
                    m_Pixels[dy * m_Width + dx] = rt.m_Pixels[sy * rt.width + sx];
            }
        }

        /// <summary>An 8-bit RGBA PNG of the pixels, top row first.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_Width; x++)
                {
                    var c = m_Pixels[y * m_Width + x];
                    raw.WriteByte(Color.Byte(c.r)); raw.WriteByte(Color.Byte(c.g)); raw.WriteByte(Color.Byte(c.b)); raw.WriteByte(Color.Byte(c.a));
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, m_Width);
            BigEndian(header, 4, m_Height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        /// <summary>Reads a PNG (8-bit greyscale, RGB, grey-alpha or RGBA, not interlaced) and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity also decodes JPG data; this stub accepts only PNG and returns false for
            // anything else.
            if (data == null || data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int pos = 8, w = 0, h = 0, type = 0;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (kind == "IHDR")
                {
                    w = (data[pos + 8] << 24) | (data[pos + 9] << 16) | (data[pos + 10] << 8) | data[pos + 11];
                    h = (data[pos + 12] << 24) | (data[pos + 13] << 16) | (data[pos + 14] << 8) | data[pos + 15];
                    if (data[pos + 16] != 8 || data[pos + 20] != 0) return false;
                    type = data[pos + 17];
                }
                else if (kind == "IDAT") idat.Write(data, pos + 8, len);
                pos += 12 + len;
            }
            int channels = type == 0 ? 1 : type == 2 ? 3 : type == 4 ? 2 : type == 6 ? 4 : 0;
            if (channels == 0 || w <= 0 || h <= 0) return false;
            idat.Position = 0;
            var raw = new MemoryStream();
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            var bytes = raw.ToArray();
            int stride = w * channels;
            var prev = new byte[stride];
            var line = new byte[stride];
            m_Width = w;
            m_Height = h;
            m_Pixels = new Color[w * h];
            for (int y = 0; y < h; y++)
            {
                int filter = bytes[y * (stride + 1)];
                Array.Copy(bytes, y * (stride + 1) + 1, line, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= channels ? line[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2
                        : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    line[i] = (byte)(line[i] + predictor);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    float r = line[o] / 255f, g = channels >= 3 ? line[o + 1] / 255f : r, bl = channels >= 3 ? line[o + 2] / 255f : r;
                    float al = channels == 4 ? line[o + 3] / 255f : channels == 2 ? line[o + 1] / 255f : 1;
                    m_Pixels[(h - 1 - y) * w + x] = new Color(r, g, bl, al);
                }
                (prev, line) = (line, prev);
            }
            return true;
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string kind, byte[] body)
        {
            var head = new byte[8];
            BigEndian(head, 0, body.Length);
            System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
            s.Write(head);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= i < 8 ? head[i] : body[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;

        public Texture2D texture => m_Texture;

        /// <summary>
        /// Unity keeps the rect and pivot on the sprite; this stub ignores both and stores only the
        /// texture and its name.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { m_Texture = texture, name = texture != null ? texture.name : "" };
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }

    /// <summary>Keeps the line's points and colours; nothing is drawn.</summary>
    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = new Vector3[0];
        [SerializeField] private Color m_StartColor = Color.white;
        [SerializeField] private Color m_EndColor = Color.white;

        public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class RuntimeAnimatorController : Object { }

    public class AnimatorOverrideController : RuntimeAnimatorController { }

    /// <summary>No animation plays: the controller is kept, triggers change nothing.</summary>
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object { }

    /// <summary>No sound plays; mute is kept.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private bool m_Mute;

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop() { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Unity draws in the Scene view; this stub does nothing.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
