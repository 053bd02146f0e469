// Stand-in for XNA Framework 3.1: not an XNA type. Feeds the stand-in keyboard and game pads from
// lines of text (standard input, or Hold called directly by tests).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>The stand-in's own input source (not part of XNA): each line sets the keys and pad controls held.</summary>
    public static class StandardInput
    {
        private static readonly object sync = new object();
        private static Keys[] keys = new Keys[0];
        private static readonly int[] pads = new int[4];
        private static Thread reader;

        /// <summary>Replaces the held set with the words of the line: key names, or Pad.Control (e.g. One.A, Two.RightTrigger).</summary>
        public static void Hold(string line)
        {
            List<Keys> newKeys = new List<Keys>();
            int[] newPads = new int[4];
            foreach (string word in (line ?? "").Split(new[] { ' ', ',', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Keys key;
                string[] parts = word.Split('.');
                PlayerIndex pad;
                PadControl control;
                if (TryName(word, out key))
                {
                    if (key != Keys.None && !newKeys.Contains(key))
                    {
                        newKeys.Add(key);
                    }
                }
                else if (parts.Length == 2 && TryName(parts[0], out pad) && TryName(parts[1], out control))
                {
                    newPads[(int)pad] |= 1 << (int)control;
                }
                else
                {
                    Console.Error.WriteLine("unknown input: " + word);
                }
            }
            lock (sync)
            {
                keys = newKeys.ToArray();
                Array.Copy(newPads, pads, 4);
            }
        }

        /// <summary>Starts, once, a background thread that calls Hold for each line of standard input.</summary>
        public static void Start()
        {
            lock (sync)
            {
                if (reader != null)
                {
                    return;
                }
                reader = new Thread(() =>
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                    {
                        Hold(line);
                    }
                });
                reader.IsBackground = true;
                reader.Name = "StandardInput";
                reader.Start();
            }
        }

        internal static Keys[] HeldKeys()
        {
            lock (sync)
            {
                return keys;
            }
        }

        internal static int HeldPad(PlayerIndex index)
        {
            lock (sync)
            {
                return pads[(int)index];
            }
        }

        private static bool TryName<T>(string word, out T value) where T : struct, Enum
        {
            value = default(T);
            return word.Length > 0 && char.IsLetter(word[0]) && Enum.TryParse(word, true, out value) && Enum.IsDefined(value);
        }
    }
}
