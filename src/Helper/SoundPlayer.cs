/*
 * Loads one sound effect when the component is built, then starts it looping on the first Update.
 * After that, IsLooped stays true, so later updates never restart playback.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace AlienRacer1.Helper
{
    public class SoundPlayer : GameComponent
    {
        SoundEffect soundEffect;
        SoundEffectInstance instance;

        public SoundPlayer(Game game)
            : base(game)
        {
            String file = "Sounds\\sound1";

            // Loading happens in the constructor, so the game's content manager must be usable
            // when the component is created.
            soundEffect = base.Game.Content.Load<SoundEffect>(file);
            instance = soundEffect.CreateInstance();

        }

        public override void Initialize()
        {

            base.Initialize();

        }

        public override void Update(GameTime gameTime)
        {
            if (!instance.IsLooped)
            {
                instance.IsLooped = true;
                instance.Play();
            }

            base.Update(gameTime);
        }
    }
}
