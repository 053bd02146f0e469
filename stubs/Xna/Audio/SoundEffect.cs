// Stand-in for XNA Framework 3.1: sound effects that are loaded (the content manager checks that the WAV file is
// there) and keep their play state, but never make a sound.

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
        internal SoundEffect()
        {
        }

        public SoundEffectInstance CreateInstance()
        {
            return new SoundEffectInstance();
        }

        public bool Play()
        {
            return true;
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
