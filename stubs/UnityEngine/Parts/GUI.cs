// Stand-in for the game engine: immediate-mode GUI (nothing drawn; clicks reach the controls), styles and GUI elements.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft }

    [System.Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    [System.Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [System.Serializable]
    public class GUIStyle
    {
        public Font font;
        public TextAnchor alignment;
        public bool wordWrap;
        public float fixedWidth, fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset margin = new RectOffset();

        public static GUIStyle none => new GUIStyle();
    }

    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static int depth;

        enum Pass { Paint, Probe, Click }
        static Pass pass;
        static Vector2? click;
        static int controlIndex, chosen = -1, chosenDepth;
        static readonly Stack<(Vector2 offset, bool hit)> groups = new Stack<(Vector2, bool)>();

        internal static void Reset() { click = null; chosen = -1; Run(Pass.Paint, () => { }); }

        internal static void QueueClick(Vector2 guiPos) => click = guiPos;

        // A pending click runs a probe pass (find the hit control with the lowest depth, first on ties),
        // then an event pass in which that control reports the click; every frame ends with a paint pass.
        internal static void DoOnGUI(System.Action callAllOnGUI)
        {
            if (click.HasValue)
            {
                chosen = -1;
                Run(Pass.Probe, callAllOnGUI);
                if (chosen >= 0) Run(Pass.Click, callAllOnGUI);
                click = null;
            }
            Run(Pass.Paint, callAllOnGUI);
        }

        static void Run(Pass p, System.Action callAll)
        {
            pass = p; controlIndex = 0; groups.Clear();
            matrix = Matrix4x4.identity; color = Color.white; depth = 0;
            try { callAll(); } finally { pass = Pass.Paint; }
        }

        // The click in the coordinates of the current group.
        static Vector2 LocalClick()
        {
            Vector3 p = matrix.inverse.MultiplyPoint(new Vector3(click.Value.x, click.Value.y, 0f));
            Vector2 o = groups.Count > 0 ? groups.Peek().offset : Vector2.zero;
            return new Vector2(p.x - o.x, p.y - o.y);
        }

        static bool Clicked(Rect rect)
        {
            if (pass == Pass.Paint) return false;
            int index = controlIndex++;
            if (groups.Count > 0 && !groups.Peek().hit || !rect.Contains(LocalClick())) return false;
            if (pass == Pass.Click) return index == chosen;
            if (chosen < 0 || depth < chosenDepth) { chosen = index; chosenDepth = depth; }
            return false;
        }

        public static bool Button(Rect position, string text) => Clicked(position);
        public static bool Button(Rect position, string text, GUIStyle style) => Clicked(position);

        // A text field takes the click (typing is not simulated) and returns the text unchanged.
        public static string TextField(Rect position, string text, GUIStyle style) { Clicked(position); return text; }

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static void Box(Rect position, string text) { }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend = true) { }

        public static void BeginGroup(Rect position) => BeginGroup(position, "", GUIStyle.none);
        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            Vector2 parent = groups.Count > 0 ? groups.Peek().offset : Vector2.zero;
            bool hit = pass != Pass.Paint && (groups.Count == 0 || groups.Peek().hit) && position.Contains(LocalClick());
            groups.Push((parent + position.position, hit));
        }
        public static void EndGroup() { if (groups.Count > 0) groups.Pop(); }
    }

    public class GUIElement : Behaviour { }

    public class GUITexture : GUIElement
    {
        public Texture texture;
        public Rect pixelInset;
    }

    public class GUIText : GUIElement
    {
        public string text = "";
        public Font font;
        public Vector2 pixelOffset;
        Material mat;
        public Material material { get => mat ?? font?.material; set => mat = value; }

        // Screen rectangle (origin bottom left) of the text anchored at its upper left corner, with a fixed-width
        // metric: a glyph is half the font size wide, a line one font size high.
        public Rect GetScreenRect()
        {
            string[] lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
            float fontSize = font != null ? font.fontSize : 16f;
            Vector2 size = new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
            float x = transform.position.x * Screen.width + pixelOffset.x, top = transform.position.y * Screen.height + pixelOffset.y;
            return new Rect(x, top - size.y, size.x, size.y);
        }
    }
}
