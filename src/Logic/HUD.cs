using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;

namespace AlienRacer1.Logic
{
    /// <summary>
    /// A player's heads-up display, drawn in that player's viewport: lap, lap times, total time, rank, messages,
    /// the held item, an opponent's egg and the frame rate.
    /// </summary>
    public class HUD : SceneModel
    {
        #region Fields
        /// <summary>
        /// How long an egg covers the view, in seconds.
        /// </summary>
        private const float eggSeconds = 3;

        private SpriteBatch sprite;
        private FpsCounter fpsCounter;
        private SpriteFont font;
        private Texture2D eggTex;
        private int lap;
        private float[] lapTime = new float[3];
        private float totalTime;
        private float eggTime;

        /// <summary>
        /// 0 while racing, then the finishing place, 1 to 4.
        /// </summary>
        public int rank;
        /// <summary>
        /// The last message of the debug keys.
        /// </summary>
        public string infoString = "";
        /// <summary>
        /// The icon of the held item, null when none is held.
        /// </summary>
        public Texture2D gainedItemTex;
        /// <summary>
        /// True while an opponent's egg covers this player's view.
        /// </summary>
        public bool egg;
        /// <summary>
        /// The frame the held item is shown in.
        /// </summary>
        public Texture2D itemPreviewBox;
        public SpriteFont bigFont;
        #endregion

        #region Properties
        public int Lap
        {
            get { return lap; }
            set { lap = value; }
        }

        /// <summary>
        /// The times of the three laps; a lap's entry counts once the lap is finished.
        /// </summary>
        public float[] LapTime
        {
            get { return lapTime; }
            set { lapTime = value; }
        }

        public float TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Loads the HUD's content at once: the scene never initialises the HUD.
        /// </summary>
        public HUD(Game game)
            : base(game)
        {
            sprite = game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
            fpsCounter = game.Services.GetService(typeof(FpsCounter)) as FpsCounter;
            font = game.Content.Load<SpriteFont>("Fonts\\hudFont");
            bigFont = game.Content.Load<SpriteFont>("Fonts\\bigFont");
            itemPreviewBox = game.Content.Load<Texture2D>("Texture\\itemPreviewBox");
            eggTex = game.Content.Load<Texture2D>("Texture\\egg");
        }
        #endregion

        /// <summary>
        /// Restarts the time an egg covers the view.
        /// </summary>
        public void ResetEgg()
        {
            eggTime = 0;
        }

        #region Update&Draw
        public override void Update(GameTime gameTime)
        {
            if (egg)
            {
                eggTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (eggTime > eggSeconds)
                {
                    egg = false;
                    eggTime = 0;
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws into the current viewport.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport view = GraphicsDevice.Viewport;
            Vector2 line = new Vector2(view.X + 20, view.Y + 20);
            Vector2 lineStep = new Vector2(0, font.LineSpacing);

            sprite.Begin(SpriteBlendMode.AlphaBlend);
            if (egg)
            {
                sprite.Draw(eggTex, new Rectangle(view.X, view.Y, view.Width, view.Height), Color.White);
            }
            sprite.DrawString(font, "Lap " + Math.Min(lap, 3) + "/3", line, Color.White);
            for (int i = 0; i < lapTime.Length && i < lap - 1; i++)
            {
                line += lineStep;
                sprite.DrawString(font, "Lap " + (i + 1) + ": " + lapTime[i].ToString("0.00") + " s", line, Color.White);
            }
            if (totalTime > 0)
            {
                line += lineStep;
                sprite.DrawString(font, "Total: " + totalTime.ToString("0.00") + " s", line, Color.White);
            }
            if (rank > 0)
            {
                sprite.DrawString(bigFont, "Rank " + rank,
                    new Vector2(view.X + view.Width / 2 - 60, view.Y + view.Height / 2 - 40), Color.Yellow);
            }
            sprite.DrawString(font, infoString, new Vector2(view.X + 20, view.Y + view.Height - 40), Color.White);

            Rectangle itemFrame = new Rectangle(view.X + view.Width - 100, view.Y + 20, 80, 80);
            sprite.Draw(itemPreviewBox, itemFrame, Color.White);
            if (gainedItemTex != null)
            {
                sprite.Draw(gainedItemTex, new Rectangle(itemFrame.X + 8, itemFrame.Y + 8, 64, 64), Color.White);
            }
            if (fpsCounter.drawFps)
            {
                sprite.DrawString(font, "FPS " + Math.Round(fpsCounter.FramesPerSecond),
                    new Vector2(itemFrame.X, itemFrame.Bottom + 10), Color.White);
            }
            sprite.End();
            base.Draw(gameTime);
        }
        #endregion
    }
}
