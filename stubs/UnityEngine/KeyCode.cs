// Stand-in for the game engine: key codes (the keys the game reads).
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319
    }
}
