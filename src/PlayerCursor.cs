/*
 * Holds the on-screen pointer as static state shared by every input source: position, visibility,
 * alpha, size and which of three textures to show. LoadPointer loads the textures from Resources,
 * DestroyPointer unloads them, and Render, called from an input's OnGUI, draws the chosen texture
 * while the pointer is active.
 */
using UnityEngine;

public class PlayerCursor
{
    public static bool active;
    public static bool cursorDown;
    public static bool dotted;
    public static Vector2 position;
    public static float alpha;
    /// <summary>
    /// Pointer width and height as a fraction of screen height.
    /// </summary>
    public static float size = 0.05f;

    private static Texture pointerNormal;
    private static Texture pointerDotted;
    private static Texture pointerClick;

    private static Texture2D hwPointerNormal;
    private static Texture2D hwPointerHover;
    private static Texture2D hwPointerClick;

    /// <summary>
    /// Each texture is loaded only if it isn't already held, so repeated calls don't reload it.
    /// </summary>
    public static void LoadPointer()
    {
        if (pointerNormal == null)
            pointerNormal = Resources.Load<Texture>("AppleTV/Pointer");
        if (pointerDotted == null)
            pointerDotted = Resources.Load<Texture>("AppleTV/Pointer Dotted");
        if (pointerClick == null)
            pointerClick = Resources.Load<Texture>("AppleTV/PointerClick");
    }
    public static void LoadCursor()
    {
    }
    /// <summary>
    /// Unloads whichever textures are loaded and clears the references, so a later LoadPointer
    /// loads them again.
    /// </summary>
    public static void DestroyPointer()
    {
        if (pointerNormal != null)
            Resources.UnloadAsset(pointerNormal);
        if (pointerDotted != null)
            Resources.UnloadAsset(pointerDotted);
        if (pointerClick != null)
            Resources.UnloadAsset(pointerClick);
        pointerClick = null;
        pointerDotted = null;
        pointerNormal = null;
    }
    public static void DestroyCursor()
    {
    }
    public static void ShowHWNormal()
    {
    }
    public static void ShowHWHover()
    {
    }
    public static void ShowHWClick()
    {
    }
    /// <summary>
    /// Draws nothing unless active. Example: at 1080 px high with size 0.05 the pointer is 54 px
    /// square, and position (500, 300) gives a rect at x 473, y 1080 − (300 + 27) = 753, because
    /// position uses upward screen y while GUI uses downward y.
    /// </summary>
    public static void Render()
    {
        Vector2 finalSize = new Vector2(Screen.height * size, Screen.height * size);
        if (active)
        {
            // Click takes precedence over dotted, and dotted over normal.
            Texture texture = pointerNormal;
            if (cursorDown)
            {
                texture = pointerClick;
            }
            else if (dotted)
            {
                texture = pointerDotted;
            }

            // The previous GUI tint is restored afterwards, so later GUI drawing isn't affected by
            // this alpha.
            Color color = GUI.color;
            GUI.color = new Color(1, 1, 1, alpha);
            GUI.DrawTexture(new Rect(
                position.x - finalSize.x * 0.5f,
                Screen.height - (position.y + finalSize.y * 0.5f),
                finalSize.x,
                finalSize.y),
            texture);
            GUI.color = color;

        }
    }
}
