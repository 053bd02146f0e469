// Stand-in for XNA Framework 3.1: key and button enums (names as in XNA; numeric values are the
// stand-in's own, except None = 0).
namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Keyboard keys.</summary>
    public enum Keys
    {
        None = 0,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        D0, D1, D2, D3, D4, D5, D6, D7, D8, D9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Up, Down, Left, Right, Space, Escape, Enter, Tab, Back,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
        Delete, Insert, Home, End, PageUp, PageDown
    }

    /// <summary>State of a game pad button.</summary>
    public enum ButtonState
    {
        Released,
        Pressed
    }
}
