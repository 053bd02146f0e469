// Stand-in for XNA Framework 3.1: sound effects that are loaded (the WAV file is checked and its
// duration read) and keep their play state, but never make a sound.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>Playback state of a sound.</summary>
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    /// <summary>A loaded sound; playing it is silent.</summary>
    public sealed class SoundEffect
    {
        private SoundEffect(TimeSpan duration)
        {
            Duration = duration;
        }

        internal TimeSpan Duration { get; private set; }

        internal static SoundEffect FromFile(string path)
        {
            using (BinaryReader r = new BinaryReader(File.OpenRead(path)))
            {
                return new SoundEffect(ReadDuration(r));
            }
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }

        public bool Play()
        {
            return true;
        }

        // Duration from a RIFF/WAVE header (byte rate of "fmt ", size of "data"); zero if not readable.
        private static TimeSpan ReadDuration(BinaryReader r)
        {
            try
            {
                if (new string(r.ReadChars(4)) != "RIFF")
                {
                    return TimeSpan.Zero;
                }
                r.ReadInt32();
                if (new string(r.ReadChars(4)) != "WAVE")
                {
                    return TimeSpan.Zero;
                }
                int byteRate = 0;
                while (r.BaseStream.Position + 8 <= r.BaseStream.Length)
                {
                    string id = new string(r.ReadChars(4));
                    int size = r.ReadInt32();
                    long next = r.BaseStream.Position + size + (size & 1);
                    if (id == "fmt " && size >= 12)
                    {
                        r.ReadInt32();
                        byteRate = r.ReadInt32();
                    }
                    else if (id == "data")
                    {
                        return byteRate > 0 ? TimeSpan.FromSeconds((double)size / byteRate) : TimeSpan.Zero;
                    }
                    r.BaseStream.Position = next;
                }
            }
            catch (EndOfStreamException)
            {
            }
            return TimeSpan.Zero;
        }
    }

    /// <summary>One playing copy of a sound effect; keeps its state, makes no sound.</summary>
    public sealed class SoundEffectInstance
    {
        internal SoundEffectInstance()
        {
            State = SoundState.Stopped;
        }

        public bool IsLooped { get; set; }
        public SoundState State { get; private set; }

        public void Play()
        {
            State = SoundState.Playing;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }
    }
}
