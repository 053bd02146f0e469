// Stand-in for XNA Framework 3.1: the keyboard, whose held keys come from standard input
// (see StandardInput) instead of a real device.
using System;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Snapshot of the keys held at one moment.</summary>
    public struct KeyboardState
    {
        private readonly Keys[] held;

        internal KeyboardState(Keys[] held)
        {
            this.held = held;
        }

        public bool IsKeyDown(Keys key)
        {
            return held != null && Array.IndexOf(held, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return held == null ? new Keys[0] : (Keys[])held.Clone();
        }
    }

    /// <summary>The keyboard.</summary>
    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState(StandardInput.HeldKeys());
        }
    }
}
