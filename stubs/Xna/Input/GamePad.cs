// Stand-in for XNA Framework 3.1: game pads, whose held buttons, triggers and stick come from
// standard input (see StandardInput) instead of real devices. Every pad reads as connected.
namespace Microsoft.Xna.Framework.Input
{
    // The controls StandardInput can hold on a pad; each is one bit of a pad's mask.
    internal enum PadControl
    {
        A, B, X, Y, Back, Start, LeftShoulder, RightShoulder, LeftStick, RightStick,
        LeftTrigger, RightTrigger, Left, Right
    }

    /// <summary>States of the buttons of a game pad.</summary>
    public struct GamePadButtons
    {
        private readonly int mask;

        internal GamePadButtons(int mask)
        {
            this.mask = mask;
        }

        public ButtonState A { get { return Get(PadControl.A); } }
        public ButtonState B { get { return Get(PadControl.B); } }
        public ButtonState X { get { return Get(PadControl.X); } }
        public ButtonState Y { get { return Get(PadControl.Y); } }
        public ButtonState Back { get { return Get(PadControl.Back); } }
        public ButtonState Start { get { return Get(PadControl.Start); } }
        public ButtonState LeftShoulder { get { return Get(PadControl.LeftShoulder); } }
        public ButtonState RightShoulder { get { return Get(PadControl.RightShoulder); } }
        public ButtonState LeftStick { get { return Get(PadControl.LeftStick); } }
        public ButtonState RightStick { get { return Get(PadControl.RightStick); } }

        private ButtonState Get(PadControl control)
        {
            return (mask & (1 << (int)control)) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    /// <summary>Positions of the triggers of a game pad, 0 to 1.</summary>
    public struct GamePadTriggers
    {
        internal GamePadTriggers(float left, float right)
        {
            Left = left;
            Right = right;
        }

        public float Left { get; private set; }
        public float Right { get; private set; }
    }

    /// <summary>Positions of the thumb sticks of a game pad.</summary>
    public struct GamePadThumbSticks
    {
        internal GamePadThumbSticks(Vector2 left, Vector2 right)
        {
            Left = left;
            Right = right;
        }

        public Vector2 Left { get; private set; }
        public Vector2 Right { get; private set; }
    }

    /// <summary>Snapshot of a game pad at one moment.</summary>
    public struct GamePadState
    {
        internal GamePadState(int mask)
        {
            Buttons = new GamePadButtons(mask);
            Triggers = new GamePadTriggers(Held(mask, PadControl.LeftTrigger), Held(mask, PadControl.RightTrigger));
            float x = Held(mask, PadControl.Right) - Held(mask, PadControl.Left);
            ThumbSticks = new GamePadThumbSticks(new Vector2(x, 0f), new Vector2(0f, 0f));
            IsConnected = true;
        }

        public GamePadButtons Buttons { get; private set; }
        public GamePadTriggers Triggers { get; private set; }
        public GamePadThumbSticks ThumbSticks { get; private set; }
        public bool IsConnected { get; private set; }

        private static float Held(int mask, PadControl control)
        {
            return (mask & (1 << (int)control)) != 0 ? 1f : 0f;
        }
    }

    /// <summary>The game pads.</summary>
    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState(StandardInput.HeldPad(playerIndex));
        }
    }
}
