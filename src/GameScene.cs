/*
 * Runs a split-screen racing game over a series of levels and keeps per-player results across
 * them. The constructor sizes the result tables from the game settings. Initialize registers
 * shared services and builds the first level, then LoadContent divides the screen into one
 * viewport per player and creates the render targets. Each Update moves the race through
 * countdown, lap finishing, ranking, a 30-second cutoff and a 5-second pause, then loads the next
 * level or totals points; while racing it also updates players, scene items, cameras, the quadtree
 * and collisions. Draw renders a shadow pass and then every viewport, adds motion blur and bloom,
 * and shows a results overlay after the last level.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AlienRacer1.Collision.Quadtree;
using AlienRacer1.Core;
using AlienRacer1.Core.Effects;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;
using AlienRacer1.Logic;
using AlienRacer1.Collision;
#endregion

namespace AlienRacer1
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class GameScene : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region Fields
        //variables
        GraphicsDevice device;
        InputReader input;
        KeyboardState currentKeyboardState;
        KeyboardState lastKeyboardState;
        /// <summary>
        /// Debug toggles flipped by F6, F3 and F4 in debug(). countDown stays true from a level
        /// reset until about 7 seconds have passed, and while it is true players are frozen.
        /// </summary>
        bool bloomActivated = true;
        bool wireFrame = false;
        bool textureFilter = true;
        bool countDown = true;
        int playerCount = 1;
        //FPSCounter
        FpsCounter fpsCounter;
        //Shader
        Shader effect_shader1;
        //RenderTarget
        RenderTarget2D sceneTarget;
        /// <summary>
        /// shadowMapTarget is drawn with stencil_shadow as its depth buffer. stencil_scene holds
        /// the device's own depth buffer, captured in RenderShadowMap so RenderScene can put it
        /// back. stencil_blur is paired with motionBlurTarget.
        /// </summary>
        RenderTarget2D shadowMapTarget;
        RenderTarget2D motionBlurTarget;
        DepthStencilBuffer stencil_shadow;
        DepthStencilBuffer stencil_scene;
        DepthStencilBuffer stencil_blur;
        int shadowMapWidth, shadowMapHeight;
        /// <summary>
        /// Previous composed frame for each player, used for that player's motion blur overlay. An
        /// entry is null when that player's car was not blurring, so the overlay is skipped.
        /// </summary>
        Texture2D[] lastScreen;
        Texture2D testTex;
        Texture2D motionBlurTex;

        SpriteBatch blurSprite;
        bool motionBlur;
        Bloom effect_bloom;

        //Quadtree
        Quadtree quadtree;

        /// <summary>
        /// levelEnd is set once every player has a rank, and from then on waitForLevel counts
        /// seconds toward the next level. gameOver freezes all race logic after the last level.
        /// </summary>
        Level level;
        int levelsTotal;
        int levelNum;
        bool levelEnd;
        float endCounter;
        float waitForLevel;
        bool gameOver;
        bool gameStarted;
        Player[] multiPlayer;
        Camera[] cameras;
        /// <summary>
        /// One viewport per player, built in LoadContent. defaultViewport is the full screen, used
        /// for bloom, the motion blur copy and the results overlay.
        /// </summary>
        Viewport[] viewports;
        Viewport defaultViewport;
        //Timer 
        float startCountDown = 0;
        int counter = 0;
        Vector3[] carPositions;
        /// <summary>
        /// Total game time of the last item box refresh; compared against total game time in
        /// Update.
        /// </summary>
        double itemsEnabledTime = 0;
        SoundPlayer sound;

        /// <summary>
        /// Every drawable of the current level, keyed "skydome", "terrain", "itembox{i}", "car{i}",
        /// "startline" and "hud{i}". This same instance is registered as a service and is cleared,
        /// not replaced, between levels.
        /// </summary>
        Dictionary<String, SceneModel> drawableSceneItems;
        //rank
        int rank = 0;
        float endIn30Seconds;
        int finishedPlayers = 0;
        int[] finalResults;
        float timeBeforeStart = 0;
        PlayerData[] playersData;
        /// <summary>
        /// Per-player history with one slot per level, at index levelNum - 1: laps completed, total
        /// time and rank in that level.
        /// </summary>
        struct PlayerData
        {
            public int[] level;
            public float[] totalTime;
            public int[] rank;
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Only the first level's shadow map size is read here. LoadContent builds the shadow
        /// target once from these values, so later levels reuse that size.
        /// </summary>
        public GameScene(Game game)
            : base(game)
        {
            wireFrame = false;
            levelsTotal = GameProperties.Instance.gameSettings.LevelSettings.Length;
            levelNum = 1;
            levelEnd = false;
            gameOver = false;
            shadowMapWidth = GameProperties.Instance.gameSettings.LevelSettings[levelNum - 1].ShadowMapWidth;
            shadowMapHeight = GameProperties.Instance.gameSettings.LevelSettings[levelNum - 1].ShadowMapHeight;

            playerCount = GameProperties.Instance.gameSettings.PlayerNumber;

            drawableSceneItems = new Dictionary<string, SceneModel>();
            carPositions = new Vector3[playerCount];


            // Each array gets levelsTotal slots. They are filled when a level ends and summed in
            // Update after the last level.
            playersData = new PlayerData[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                playersData[i].level = new int[levelsTotal];
                playersData[i].totalTime = new float[levelsTotal];
                playersData[i].rank = new int[levelsTotal];
            }
        }
        #endregion
        #region Initialize
        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            // The InputReader service must already be registered when this component initializes;
            // otherwise initialization stops with an exception.
            device = Game.GraphicsDevice;
            input = Game.Services.GetService(typeof(InputReader)) as InputReader;
            if (input == null)
            {
                throw new InvalidOperationException("InputReader Service not found.");
            }

            fpsCounter = new FpsCounter(Game);
            Game.Services.AddService(typeof(FpsCounter), fpsCounter);

            // The sound player is added as its own component, so the game updates it independently
            // of this scene.
            sound = new SoundPlayer(Game);
            Game.Components.Add(sound);

            ////Dummy Shader activation
            effect_shader1 = new Shader(Game, device, Game.Content.Load<Effect>("Effects\\shader1"));
            Game.Services.AddService(typeof(Shader), effect_shader1);



            //Init level
            //make shared collection accessible
            initializeLevel(levelNum);
            // initializeLevel runs before base.Initialize. DrawableGameComponent.Initialize calls
            // LoadContent, so the level, cameras and players exist before the viewports and render
            // targets are built.
            base.Initialize();
        }


        protected override void LoadContent()
        {


            // Each viewport starts as a copy of the full screen, and the switch below shrinks and
            // offsets the copies.
            defaultViewport = GraphicsDevice.Viewport;
            Viewport firstViewport = defaultViewport;
            Viewport secondViewport = defaultViewport;
            Viewport thirdViewport = defaultViewport;
            Viewport fourthViewport = defaultViewport;

            // Any player count other than 1 to 4 leaves viewports null.
            switch (playerCount)
            {
                case 1:
                    viewports = new Viewport[1];
                    viewports[0] = firstViewport;
                    break;

                // Top and bottom halves. On a 1280x720 screen the first viewport is 1280x360 at y
                // 0 and the second is 1280x360 at y 361.
                case 2:
                    firstViewport.Height = firstViewport.Height / 2;
                    secondViewport.Height = secondViewport.Height / 2;
                    secondViewport.Y = firstViewport.Height + 1;

                    viewports = new Viewport[2];
                    viewports[0] = firstViewport;
                    viewports[1] = secondViewport;
                    break;

                // Three quarters of the screen are used, and the bottom-right quarter is left
                // empty. On 1280x720: 640x360 at (0,0), at (641,0) and at (0,361).
                case 3:
                    firstViewport.Width = firstViewport.Width / 2;    
                    firstViewport.Height = firstViewport.Height / 2;
                    secondViewport.Width = secondViewport.Width / 2;                                                            
                    secondViewport.Height = secondViewport.Height / 2;
                    secondViewport.X = firstViewport.Width + 1;

                    thirdViewport.Height = thirdViewport.Height / 2;
                    thirdViewport.Width = thirdViewport.Width / 2;
                    thirdViewport.Y = firstViewport.Height + 1;

                    viewports = new Viewport[3];
                    viewports[0] = firstViewport;
                    viewports[1] = secondViewport;
                    viewports[2] = thirdViewport;
                    break;

                // Four quarters. On 1280x720 the fourth viewport is 640x360 at (641,361). Every
                // split keeps a one-pixel offset between neighbours.
                case 4:
                    firstViewport.Width = firstViewport.Width / 2;
                    firstViewport.Height = firstViewport.Height / 2;
                    secondViewport.Width = secondViewport.Width / 2;
                    secondViewport.Height = secondViewport.Height / 2;
                    secondViewport.X = firstViewport.Width + 1;

                    thirdViewport.Width = thirdViewport.Width / 2;
                    thirdViewport.Height = thirdViewport.Height / 2;
                    thirdViewport.Y = firstViewport.Height + 1;

                    fourthViewport.Width = fourthViewport.Width / 2;
                    fourthViewport.Height = fourthViewport.Height / 2;
                    fourthViewport.Y = secondViewport.Height + 1;
                    fourthViewport.X = thirdViewport.Width + 1;

                    viewports = new Viewport[4];
                    viewports[0] = firstViewport;
                    viewports[1] = secondViewport;
                    viewports[2] = thirdViewport;
                    viewports[3] = fourthViewport;
                    break;

            }


            //texture filter
            initializeTextureFilter();

            // Multisampling is matched to the current depth buffer so the targets created below
            // use one consistent setting.
            device.PresentationParameters.MultiSampleType = device.DepthStencilBuffer.MultiSampleType;

            //render target init
            sceneTarget = (RenderTarget2D)(device.GetRenderTarget(0));
            // The shadow map has its own size, so it needs its own depth buffer of the same size.
            // RenderShadowMap swaps that buffer in.
            shadowMapTarget = new RenderTarget2D(device, shadowMapWidth, shadowMapHeight, 1, device.PresentationParameters.BackBufferFormat,
                device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);
            stencil_shadow = new DepthStencilBuffer(device, shadowMapWidth, shadowMapHeight, device.DepthStencilBuffer.Format,
                device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);
            // Full back-buffer sized target and depth buffer. A frame is drawn here instead of to
            // sceneTarget whenever any car is blurring.
            motionBlurTarget = new RenderTarget2D(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight, 1,
                device.PresentationParameters.BackBufferFormat, device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);
            stencil_blur = new DepthStencilBuffer(device, device.PresentationParameters.BackBufferWidth, device.PresentationParameters.BackBufferHeight,
                device.DepthStencilBuffer.Format, device.DepthStencilBuffer.MultiSampleType, device.PresentationParameters.MultiSampleQuality);
            // All entries start null, so the first blurring frame only draws the current image.
            lastScreen = new Texture2D[playerCount];

            // The SpriteBatch is shared through the services, so it must be registered before
            // LoadContent runs.
            blurSprite = Game.Services.GetService(typeof(SpriteBatch)) as SpriteBatch;
            // The bloom post-process works on the full screen and on sceneTarget, not per
            // viewport.
            effect_bloom = new Bloom(this.Game, defaultViewport, sceneTarget);
            testTex = Game.Content.Load<Texture2D>("Texture/terrTex1");



            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload every content.
        /// </summary>
        protected override void UnloadContent()
        {

            base.UnloadContent();
        }
        #endregion
        #region Update&Draw
        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Two).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Three).Buttons.Back == ButtonState.Pressed
                || GamePad.GetState(PlayerIndex.Four).Buttons.Back == ButtonState.Pressed)
            {
                // Pressing Back on any of the four pads exits, even after the game is over.
                Game.Exit();
            }
            
            // After the last level only the exit check above and base.Update still run, which
            // leaves the results screen static.
            if (!gameOver)
            {
                for (int i = 0; i < playerCount; i++)
                {
                    // Ranks are handed out one at a time, so at most one player holds rank 1 and
                    // this adds the frame time once per frame after someone finishes first.
                    if (multiPlayer[i].hud.rank == 1)
                        endIn30Seconds = endIn30Seconds + (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Lap 4 means the race is complete, and rank 0 means not yet placed. Players
                    // finishing on the same frame are placed in index order.
                    if (multiPlayer[i].hud.Lap == 4 && multiPlayer[i].hud.rank == 0)
                    {
                        rank++;
                        multiPlayer[i].hud.rank = rank;
                        finishedPlayers++;
                        // Disqualified players get no number from rank, so this only fires when
                        // every player actually finished. The finishedPlayers check below covers
                        // the other case.
                        if (rank == playerCount)
                        {
                            levelEnd = true;
                        }
                    }
                    else if (endIn30Seconds > 30 && multiPlayer[i].hud.rank == 0)
                    { //disqualifying, because players dont end up in 30s after first players end
                        // Disqualified players always get rank 4, even with fewer than 4 players,
                        // which is worth 1 point in the final tally.
                        multiPlayer[i].hud.rank = 4;
                        finishedPlayers++;
                    }
                }
                // This 7-second timer and startCountDown run side by side. Whichever first clears
                // countDown sets every player's startTime, and the other then does nothing.
                timeBeforeStart = timeBeforeStart + (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (timeBeforeStart > 7 && countDown)
                {
                    countDown = false;
                    for (int i = 0; i < playerCount; i++)
                    {
                        multiPlayer[i].startTime = (float)gameTime.TotalGameTime.TotalSeconds;
                    }
                }

                if (finishedPlayers == playerCount)
                {
                    levelEnd = true;
                }
                if (levelEnd)
                {
                    waitForLevel = waitForLevel + (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                // Five seconds after the level ends, each player's laps, total time and rank are
                // stored in the slot for this level.
                if (levelEnd && waitForLevel > 5)
                {//new level will be loaded 
                    for (int j = 0; j < multiPlayer.Length; j++)
                    {
                        playersData[j].level[levelNum - 1] = multiPlayer[j].hud.Lap;
                        playersData[j].totalTime[levelNum - 1] = multiPlayer[j].hud.TotalTime;
                        playersData[j].rank[levelNum - 1] = multiPlayer[j].hud.rank;
                    }
                    levelNum++;
                    // levelNum has already been advanced, so passing levelsTotal means the level
                    // just stored was the last one.
                    if (levelNum > levelsTotal)
                    {
                        //all levels played end game, show players results
                        gameOver = true;
                        int[] overAllRank = new int[playerCount];
                        float[] overAllTime = new float[playerCount];
                        for (int p = 0; p < multiPlayer.Length; p++)
                        {
                            overAllRank[p] = 0;
                            overAllTime[p] = 0;
                            // Here levelNum - 1 equals levelsTotal, so every stored level is
                            // summed.
                            for (int k = 0; k < levelNum - 1; k++)
                            {
                                int points = 0;
                                // Points per level: 10, 6, 3 and 1 for ranks 1 to 4, and 0 for any
                                // other rank. For example, ranks 1 and 3 over two levels give 13
                                // points.
                                switch (playersData[p].rank[k])
                                {
                                    case 1:
                                        points = 10;
                                        break;
                                    case 2:
                                        points = 6;
                                        break;
                                    case 3:
                                        points = 3;
                                        break;
                                    case 4:
                                        points = 1;
                                        break;
                                }
                                overAllRank[p] += points;
                                overAllTime[p] += playersData[p].totalTime[k];
                            }
                            Console.WriteLine("overAllrank Player" + p + "=" + overAllRank[p]);
                        }
                        finalResults = new int[playerCount];
                        for (int l = 0; l < playerCount; l++)
                        {
                            finalResults[l] = -1;
                        }

                        //1st position highest points(smallest overalltime)--
                        for (int l = 0; l < playerCount; l++)
                        {
                            for (int k = 0; k < playerCount; k++)
                            {
                                if (finalResults[l] < 0)
                                {
                                    if (!finalResults.Contains(k))
                                        finalResults[l] = k;
                                }
                                else if (finalResults[l] != k && overAllRank[k] >= overAllRank[finalResults[l]])
                                {
                                    if (overAllRank[k] == overAllRank[finalResults[l]])
                                    {
                                        if (overAllTime[k] < overAllTime[finalResults[l]]
                                            && !finalResults.Contains(k))
                                        {
                                            finalResults[l] = k;
                                        }
                                    }
                                    else if (!finalResults.Contains(k))
                                    {
                                        finalResults[l] = k;
                                    }
                                }
                            }
                        }




                    }
                    else
                    {
                        // The reset must come before initializeLevel, because the reset removes
                        // the service types that initializeLevel registers again.
                        resetGameScene();
                        initializeLevel(levelNum);
                    }
                }

                currentKeyboardState = Keyboard.GetState();
                // Allows the game to exit
                if (currentKeyboardState.IsKeyDown(Keys.Escape))
                {
                    // Escape stops the music before exiting.
                    MediaPlayer.Stop();
                    Game.Exit();
                }



                  
                if (currentKeyboardState.IsKeyDown(Keys.S))
                {
                    // Holding S writes the current shadow map texture to a JPEG in the working
                    // directory on every frame it is held.
                    GameProperties.Instance.shadowMap.Save("shadowmap.jpg", ImageFileFormat.Jpg);
                }
                
                // debug() compares currentKeyboardState with the previous call, so it must run
                // after the read above and once per Update.
                debug();
                // The else branch also runs while levelEnd is true, so startCountDown keeps
                // growing after a level ends until resetGameScene zeroes it.
                if (!levelEnd && startCountDown > 7)
                {
                    if (countDown)
                    {//countdown finished Time starts to count for every player
                        countDown = false;
                        for (int i = 0; i < playerCount; i++)
                        {
                            multiPlayer[i].startTime = (float)gameTime.TotalGameTime.TotalSeconds;
                        }
                    }

                }
                else
                {
                    startCountDown += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

                // reenable item boxes
                if (!levelEnd)
                {
                    // Every item box is re-enabled 20 seconds after the last refresh. itemsEnabledTime
                    // is reset to 0 per level while total game time keeps running, so after a
                    // reset the first update of a new level already refreshes them once the game
                    // has run more than 20 seconds.
                    double time = gameTime.TotalGameTime.TotalSeconds - itemsEnabledTime;
                    if (time > 20)
                    {
                        for (int i = 0; i < level.ItemBox.Length; i++)
                        {
                            level.ItemBox[i].Enabled = true;
                            level.ItemBox[i].Visible = true;
                        }
                        itemsEnabledTime = gameTime.TotalGameTime.TotalSeconds;
                    }
                }




                // On the first Update after a reset, counter is 1, so players get one update even
                // during the countdown. After that they wait until countDown clears.
                counter++;
                if (!countDown || counter < 2)
                {
                    if (!levelEnd)
                    {
                        for (int i = 0; i < playerCount; i++)
                        {
                            multiPlayer[i].Update(gameTime);
                        }
                    }
                }
                // Scene items, cameras, the quadtree and collisions are frozen from level end
                // until the next level loads.
                if (!levelEnd)
                {
                    // update drawable scene items
                    foreach (KeyValuePair<String, SceneModel> model in drawableSceneItems)
                    {
                        if (model.Value.Enabled)
                        {
                            model.Value.Update(gameTime);
                        }
                    }
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        cameras[i].Update(gameTime);
                    }
                    // The quadtree tracks the item boxes, start line and cars handed to it in
                    // initializeLevel.
                    quadtree.Update(gameTime);

                    // check for collision(s)
                    CollisionManager.checkCollision(multiPlayer, drawableSceneItems, gameTime);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game component should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            //RenderState settings
            device.RenderState.DepthBufferEnable = true;
            // Culling is turned off, so back faces are drawn as well.
            device.RenderState.DepthBufferWriteEnable = true;
            device.RenderState.CullMode = CullMode.None;

            if (wireFrame)
            {
                device.RenderState.FillMode = FillMode.WireFrame;
            }
            else
            {
                device.RenderState.FillMode = FillMode.Solid;
            }

            // The shadow pass must come first, because RenderScene takes shadowMapTarget's texture
            // and restores the depth buffer that RenderShadowMap saved.
            RenderShadowMap(gameTime);

            RenderScene(gameTime);

            //calls draw for every gamecomponent
            base.Draw(gameTime);

            // Car positions are copied once per drawn frame.
            SaveCarPositions();
            // F11 turns on the quadtree outline, which is drawn from the first player's camera
            // only.
            if (quadtree.drawQuadtree)
                quadtree.DrawQuadtree(device, cameras[0], new Color(1.0f, 1.0f, 0.0f),1 , 3);

            if (gameOver)
            {
                // The results overlay covers the full screen with depth testing off, so it sits on
                // top of every viewport. On 1280x720 the panel is 720x500 at (280,100), and each
                // place line is 100 pixels below the one before.
                device.Viewport = defaultViewport;
                GraphicsDevice.RenderState.DepthBufferEnable = false;
                GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
                blurSprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);

                blurSprite.Draw(multiPlayer[0].hud.itemPreviewBox,
                    new Rectangle(defaultViewport.Width / 2 - 360,
                        defaultViewport.Height / 2 - 260, 720, 500), new Color(255, 255, 255, 200));

                // finalResults holds zero-based player indices, so one is added to show Player1 to
                // Player4.
                blurSprite.DrawString(multiPlayer[0].hud.bigFont, "1. ... Player" + (finalResults[0] + 1),
                    new Vector2(defaultViewport.Width / 2 - 350, defaultViewport.Height / 2 - 250), Color.White);

                if (playerCount > 1)
                {
                    blurSprite.DrawString(multiPlayer[0].hud.bigFont, "2. ... Player" + (finalResults[1] + 1),
                        new Vector2(defaultViewport.Width / 2 - 350, defaultViewport.Height / 2 - 150), Color.White);
                }
                if (playerCount > 2)
                {
                    blurSprite.DrawString(multiPlayer[0].hud.bigFont, "3. ... Player" + (finalResults[2] + 1),
                        new Vector2(defaultViewport.Width / 2 - 350, defaultViewport.Height / 2 - 50), Color.White);
                }
                if (playerCount > 3)
                {
                    blurSprite.DrawString(multiPlayer[0].hud.bigFont, "4. ... Player" + (finalResults[3] + 1),
                        new Vector2(defaultViewport.Width / 2 - 350, defaultViewport.Height / 2 + 50), Color.White);
                }
                blurSprite.End();
                GraphicsDevice.RenderState.DepthBufferEnable = true;
                GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

            }



            // The FPS counter is advanced from Draw, so it counts drawn frames.
            fpsCounter.Update(gameTime);
        }


        /// <summary>
        /// Create ShadowMap by rendering into the texture
        /// </summary>
        private void RenderShadowMap(GameTime gameTime)
        {
            // Set shadow_map texture as RenderTarget
            GameProperties.Instance.render_shadowmap = true;
            // The shared render_shadowmap flag stays set for this whole pass and is cleared at the
            // start of RenderScene.
            device.SetRenderTarget(0, shadowMapTarget);
            // The device's current depth buffer is saved before the swap, and RenderScene binds it
            // again. This runs every frame, so the two passes must stay in this order.
            stencil_scene = device.DepthStencilBuffer;
            device.DepthStencilBuffer = stencil_shadow;


            device.Clear(Color.Black);
            // The second clear resets depth to 1 along with the colour, so shadow depths from the
            // previous frame do not carry over.
            device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);


            for (int i = 0; i < playerCount; i++)
            {
                // HUDs are hidden for the shadow pass, and nothing in this file makes them visible
                // again. From then on they are drawn only by the explicit hud.Draw in RenderScene.
                drawableSceneItems["hud" + i].Visible = false;

            }

            foreach (KeyValuePair<string, SceneModel> model in drawableSceneItems)
            {
                // The skydome is left out of the shadow map. This pass ignores viewports and
                // per-player culling, so every other visible item is drawn once.
                if (model.Value.Visible && !model.Key.Equals("skydome"))
                {
                    model.Value.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Render Scene with ShadowMap
        /// </summary>
        private void RenderScene(GameTime gameTime)
        {

            GameProperties.Instance.render_shadowmap = false;
             // motionBlur becomes true if any car is blurring. The loop stops at the first one, so
             // a single blurring car sends the whole frame through motionBlurTarget.
             for (int i = 0; i < playerCount; i++)
             {
                 if (multiPlayer[i].Car.MotionBlur)
                 {
                     motionBlur = true;
                     break;
                 }
                 else
                 {
                     motionBlur = false;
                 }
             }

            // Wireframe mode turns off motion blur and also bloom further down.
            if (motionBlur && !wireFrame)
            {
                device.SetRenderTarget(0, motionBlurTarget);
                device.DepthStencilBuffer = stencil_blur;


                device.Clear(Color.Black);
                device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);
            }
            else
            {
                device.SetRenderTarget(0, sceneTarget);
                device.DepthStencilBuffer = stencil_scene;

                // If clearing the scene target throws, the exception is printed and drawing goes
                // on.
                try
                {
                    device.Clear(Color.Black);
                    device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }



            }
            // get texture from shadowMapTarget
            GameProperties.Instance.shadowMap = shadowMapTarget.GetTexture();
            // Each player's view is drawn into its own viewport of the same target, one after the
            // other.
            for (int i = 0; i < playerCount; i++)
            {
                
                device.Viewport = viewports[i];

                // update shadowing thing
                foreach (KeyValuePair<string, SceneModel> model in drawableSceneItems)
                {
                    // Before any drawing for player i, every visible model is told which player's
                    // viewport is being drawn.
                    if (model.Value.Visible)
                    {
                        model.Value.CurrentPlayer = i;
                    }
                }



                // When culling or LOD is on, the terrain is told not to use its default index
                // buffer for this viewport. It is switched back after the viewport, so the next
                // viewport starts from the default.
                if (quadtree.CullingON || quadtree.LODOn)
                {
                    //nur eine Indexbuffer setzen ...falls culling oder LOD aktiviert ist
                    level.Terrain.UseDefaultIndexBuffer = false;
                }
                foreach (KeyValuePair<string, SceneModel> model in drawableSceneItems)
                {
                    // Culled holds one flag per player, so a model hidden from one camera can
                    // still be drawn for another.
                    if ((model.Value.Enabled && model.Value.Visible) && !model.Value.Culled[i])
                    {
                        model.Value.Draw(gameTime);
                    }
                }

                level.Terrain.UseDefaultIndexBuffer = true;

                // The HUD is drawn after the scene so it appears on top of this viewport.
                multiPlayer[i].hud.Draw(gameTime);

            }

            if (motionBlur && !wireFrame)
            {
                // MotionBlur finishes with sceneTarget bound and the full-screen viewport set, so
                // bloom below works on the blended image.
                MotionBlur();
                
            }

            if (bloomActivated && !wireFrame)
            {
                device.Viewport = defaultViewport;
                // The Bloom object built in LoadContent, with its render targets, is applied to
                // sceneTarget over the full screen.
                effect_bloom.ApplyEffect();
            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// Returns the race to its starting state. It also removes every service type that
        /// initializeLevel adds, so those types can be registered again for the next level.
        /// </summary>
        private void resetGameScene()
        {
            countDown = true;
            startCountDown = 0;
            counter = 0;
            levelEnd = false;
            rank = 0;
            endIn30Seconds = 0;
            finishedPlayers = 0;
            waitForLevel = 0;
            itemsEnabledTime = 0;
            timeBeforeStart = 0;
            Game.Services.RemoveService(typeof(Dictionary<String, SceneModel>));
            Game.Services.RemoveService(typeof(Camera[]));
            cameras = null;
            Game.Services.RemoveService(typeof(Terrain));
            level = null;
            Game.Services.RemoveService(typeof(HUD[]));
            Game.Services.RemoveService(typeof(Player[]));
            multiPlayer = null;
            quadtree = null;

            // The dictionary instance is kept and only emptied; initializeLevel registers this
            // same object again.
            drawableSceneItems.Clear();
            // Forces a collection so the old level's objects, now unreferenced here, are collected
            // before the next level is built.
            GC.Collect();
        }
        /// <summary>
        /// initializes the level with all gamecomponents
        /// </summary>
        /// <param name="levelNum"></param>
        private void initializeLevel(int levelNum)
        {
            // The shared dictionary is registered before the cameras, level and players are
            // created, although it stays empty until the end of this method.
            Game.Services.AddService(typeof(Dictionary<String, SceneModel>), drawableSceneItems);
            //camera
            cameras = new Camera[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                cameras[i] = new Camera(Game, i);
            }
            Game.Services.AddService(typeof(Camera[]), cameras);

            //--------------------------------------------
            level = LevelManager.initializeLevel(Game, levelNum);
            Game.Services.AddService(typeof(Terrain), level.Terrain);

            //score
            HUD[] hudS = new HUD[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                hudS[i] = new HUD(Game);
            }
            Game.Services.AddService(typeof(HUD[]), hudS);
            //set start pos for all characters (random)
            Vector3[] startPos = calculatePlayerStartPositions();

            //character
            multiPlayer = new Player[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                multiPlayer[i] = new Player(Game, i, startPos[i]);
            }
            Game.Services.AddService(typeof(Player[]), multiPlayer);

            // Load runs in a separate loop, so every Player is constructed and registered as a
            // service before any of them loads.
            for (int i = 0; i < playerCount; i++)
            {
                multiPlayer[i].Load();
            }
            
            
            
            // quadtree
            List<SceneModel> translationList = new List<SceneModel>();
            // The quadtree gets the item boxes, the start line and each car.
            for (int i = 0; i < level.ItemBox.Length; i++)
            {
                translationList.Add(level.ItemBox[i]);
            }
            translationList.Add(level.StartLine);
            for (int i = 0; i < multiPlayer.Length; i++)
            {
                translationList.Add(multiPlayer[i].Car);
            }
            quadtree = new Quadtree(Game, translationList);


            // add the items to the drawable list
            drawableSceneItems.Add("skydome", level.Skydome);
            drawableSceneItems.Add("terrain", level.Terrain);

            for (int i = 0; i < level.ItemBox.Length; i++)
            {
                drawableSceneItems.Add("itembox" + i, level.ItemBox[i]);
            }
            for (int i = 0; i < playerCount; i++)
            {
                drawableSceneItems.Add("car" + i, multiPlayer[i].Car);
            }
            drawableSceneItems.Add("startline", level.StartLine);
            for (int i = 0; i < playerCount; i++)
            {
                drawableSceneItems.Add("hud" + i, hudS[i]);

            }
            
            
        }
        /// <summary>
        /// Motion Blur
        /// </summary>
        void MotionBlur()
        {

            // Pass one draws onto motionBlurTarget, which already holds this frame. Each blurring
            // player gets last frame's image over their viewport at an alpha of 220 out of 255.
            for (int i = 0; i < playerCount; i++)
            {
                device.Viewport = viewports[i];
                if (multiPlayer[i].Car.MotionBlur && lastScreen[i] != null)
                {
                    blurSprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
                    // With the device viewport set to viewport i, sprite coordinates start at that
                    // viewport's corner. The destination, taken from viewport 0's rectangle at
                    // (0,0), therefore fills viewport i, and the source rectangle is viewport i's
                    // region of the previous full-screen texture. For example, the second of two
                    // players reads rows 361 onward.
                    blurSprite.Draw(lastScreen[i], new Rectangle(viewports[0].X, viewports[0].Y, viewports[0].Width, viewports[0].Height)
                        , new Rectangle(viewports[i].X, viewports[i].Y, viewports[i].Width, viewports[i].Height), new Color(255, 255, 255, 220));

                    blurSprite.End();
                }

            }
            // Pass two binds sceneTarget again with its own depth buffer and copies the blended
            // frame over it opaquely, since SpriteBlendMode.None ignores alpha.
            device.Viewport = defaultViewport;
            device.SetRenderTarget(0, sceneTarget);
            device.DepthStencilBuffer = stencil_scene;

            device.Clear(Color.Black);
            device.Clear(ClearOptions.DepthBuffer | ClearOptions.Target, Color.Black, 1.0f, 0);

            // The texture is taken after motionBlurTarget has been unbound, so it contains the
            // finished blended frame.
            motionBlurTex = motionBlurTarget.GetTexture();


            blurSprite.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            blurSprite.Draw(motionBlurTex, new Vector2(0, 0), Color.White);

            blurSprite.End();

            // The current frame is kept as next frame's overlay only for cars that are still
            // blurring; the others are set to null.
            for (int i = 0; i < playerCount; i++)
            {
                if (multiPlayer[i].Car.MotionBlur)
                {
                    lastScreen[i] = motionBlurTex;
                }
                else
                {
                    lastScreen[i] = null;
                }
            }
            

        }
        /// <summary>
        /// texture filtering
        /// </summary>
        void initializeTextureFilter()
        {
            // Only sampler 0 is changed. Mip filtering becomes linear when supported. Minify and
            // magnify each prefer anisotropic, then linear, and are left unchanged when neither is
            // supported.
            GraphicsDeviceCapabilities.FilterCaps textureFilterCaps = device.GraphicsDeviceCapabilities.TextureFilterCapabilities;
            if (textureFilterCaps.SupportsMipMapLinear)
            {
                device.SamplerStates[0].MipFilter = TextureFilter.Linear;
                Console.WriteLine("using Linear MipFilter");
            }

            if (device.GraphicsDeviceCapabilities.TextureFilterCapabilities.SupportsMinifyAnisotropic)
            {
                device.SamplerStates[0].MinFilter = TextureFilter.Anisotropic;
                Console.WriteLine("using Anisotropic MinFilter");
            }
            else if (device.GraphicsDeviceCapabilities.TextureFilterCapabilities.SupportsMinifyLinear)
            {
                device.SamplerStates[0].MinFilter = TextureFilter.Linear;
                Console.WriteLine("using Linear MinFilter");
            }

            if (device.GraphicsDeviceCapabilities.TextureFilterCapabilities.SupportsMagnifyAnisotropic)
            {
                device.SamplerStates[0].MagFilter = TextureFilter.Anisotropic;
                Console.WriteLine("using Anisotropic MagFilter");
            }
            else if (device.GraphicsDeviceCapabilities.TextureFilterCapabilities.SupportsMagnifyLinear)
            {
                device.SamplerStates[0].MagFilter = TextureFilter.Linear;
                Console.WriteLine("using Linear MagFilter");
            }
        }

        /// <summary>
        /// method to activate alpha blending
        /// </summary>
        void ActivateAlphaBlending()
        {
            // Standard alpha blending: the result is source times its alpha plus destination times
            // one minus that alpha.
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.SourceBlend = Blend.SourceAlpha;
            device.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
        }

        /// <summary>
        /// method to deactivate alpha blending
        /// </summary>
        void DeactivateAlphaBlending()
        {
            // Source One and destination Zero replace the destination with the incoming colour.
            device.RenderState.AlphaBlendEnable = false;
            device.RenderState.SourceBlend = Blend.One;
            device.RenderState.DestinationBlend = Blend.Zero;
        }
        //calculatePlayerStartPositions
        Vector3[] calculatePlayerStartPositions()
        {
            // The start window is 120 units wide and centred on StartFinishPositionX, so stop
            // minus start is always 120. The Y component of each position stays 0.
            Vector3[] startPos = new Vector3[playerCount];
            float start = GameProperties.Instance.gameSettings.LevelSettings[levelNum - 1].StartFinishPositionX - 60;
            float stop = start + 120;
            float line = GameProperties.Instance.gameSettings.LevelSettings[levelNum - 1].StartFinishPositionY;

            // One player starts at the centre X, 20 units past the line in Z. Two players start at
            // 0.3 and 0.7 of the width, which is 24 units either side of the centre.
            if (playerCount == 1)
            {
                startPos[0].Z = line + 20;
                startPos[0].X = start + (Math.Abs(stop - start)) * 0.5f;
            }
            else if (playerCount == 2)
            {
                startPos[0].Z = line + 20;
                startPos[0].X = start + (Math.Abs(stop - start)) * 0.3f;
                startPos[1].Z = line + 20;
                startPos[1].X = start + (Math.Abs(stop - start)) * 0.7f;
            }
            else if (playerCount == 3)
            {
                line += 20;
                float interval = 0.75f;
                for (int i = 0; i < playerCount; i++)
                {
                    startPos[i].Z = line + 20;
                    startPos[i].X = start + (Math.Abs(stop - start)) * interval;
                    line = startPos[i].Z;
                    interval -= 0.25f;
                }
            }
            else //4 players
            {
                line += 20;
                float interval = 1;
                for (int i = 0; i < playerCount; i++)
                {
                    startPos[i].Z = line + 20;
                    startPos[i].X = start + (Math.Abs(stop - start)) * interval;
                    line = startPos[i].Z;
                    interval -= 0.25f;
                }
            }

            // With one or two players the slots are returned in fixed player order and never
            // shuffled.
            if (playerCount == 1 || playerCount == 2)
                return startPos;
            Vector3[] playerOrderPositions = new Vector3[playerCount];
            // The generator is seeded from the clock ticks, so the order changes from run to run.
            Random random = new Random((int)DateTime.Now.Ticks);
            // For the first level, slots are a random permutation made by drawing again until an
            // unused index appears. Player i gets slot newOrder[i].
            if (levelNum == 1)
            {
                List<int> newOrder = new List<int>();
                newOrder.Add(random.Next(0, playerCount));
                for (int i = 1; i < playerCount; i++)
                {
                    int number = random.Next(0, playerCount);
                    while (newOrder.Contains(number))
                    {
                        number = random.Next(0, playerCount);
                    }
                    newOrder.Add(number);
                }

                for (int i = 0; i < newOrder.Count(); i++)
                {
                    playerOrderPositions[i] = startPos[newOrder[i]];
                }
            }
            else
            {
                // For later levels, each player whose last rank was not 4 gets slot rank - 1, so
                // the previous winner takes slot 0. A rank of 4 counts as unplaced, whether it
                // came from the 30-second cutoff or from finishing fourth.
                List<int> newOrder = new List<int>();
                // The player who takes each entry of newOrder: the finishers, then the others.
                List<int> slotPlayers = new List<int>();
                int toDraw = playerCount;
                for (int i = 0; i < playerCount; i++)
                {
                    if (playersData[i].rank[levelNum - 2] != 4)
                    {
                        newOrder.Add(playersData[i].rank[levelNum - 2] - 1);
                        slotPlayers.Add(i);
                        toDraw--;
                    }
                }
                // Unplaced players are appended after the placed ones, so slotPlayers[i] is the
                // player who receives newOrder[i].
                slotPlayers.AddRange(Enumerable.Range(0, playerCount).Except(slotPlayers));
                if (toDraw != 0)
                {
                    // A single unplaced player takes the last slot directly. Example with three
                    // players and previous ranks [2,4,1]: player 0 gets slot 1, player 2 gets slot
                    // 0 and player 1 gets slot 2.
                    if (toDraw == 1)
                        playerOrderPositions[slotPlayers[playerCount - 1]] = startPos[playerCount - 1];
                    else
                    {
                        // With several unplaced players, each gets a random slot not yet taken,
                        // drawn again until one is free.
                        for (int i = 0; i < toDraw; i++)
                        {
                            int number = random.Next(0, playerCount);
                            while (newOrder.Contains(number))
                            {
                                number = random.Next(0, playerCount);
                            }
                            newOrder.Add(number);
                        }
                    }
                }
                for (int i = 0; i < newOrder.Count(); i++)
                {
                    playerOrderPositions[slotPlayers[i]] = startPos[newOrder[i]];
                }
            }
            return playerOrderPositions;
        }
        void SaveCarPositions()
        {
            // Called once per Draw, so carPositions reflects the car positions of the last drawn
            // frame.
            for (int i = 0; i < playerCount; i++)
            {
                carPositions[i] = multiPlayer[i].Car.Position;
            }
        }
        private void debug()
        {
            // A key counts as newly pressed when it is down now and was not down at the previous
            // call. This makes the function keys fire once per press.
            Keys[] keys = currentKeyboardState.GetPressedKeys();
            Keys[] oldkeys = lastKeyboardState.GetPressedKeys();

            // The array is sized for every key that is down. Unused trailing entries keep the
            // default key value and fall through to the default case.
            Keys[] pressedDownKeys = new Keys[keys.Length];
            int newDownKeys = 0;

            // find the keys were pressed down
            for (int i = 0; i < keys.Length; i++)
            {
                bool foundOldKey = false;
                for (int j = 0; j < oldkeys.Length; j++)
                {
                    if (keys[i] == oldkeys[j])
                        foundOldKey = true;
                }
                if (!foundOldKey)
                {
                    pressedDownKeys[newDownKeys] = keys[i];
                    newDownKeys++;
                }
            }

            // parse the key down actions
            for (int i = 0; i < pressedDownKeys.Length; i++)
            {
                switch (pressedDownKeys[i])
                {
                    // Each toggle reports its new state through the first player's HUD infoString.
                    case Keys.F1:
                        multiPlayer[0].hud.infoString = "no help available";
                        break;
                    case Keys.F2:
                        if (fpsCounter.drawFps)
                        {
                            fpsCounter.drawFps = false;
                            multiPlayer[0].hud.infoString = "framerate off";
                        }
                        else
                        {
                            fpsCounter.drawFps = true;
                            multiPlayer[0].hud.infoString = "framerate on";
                        }
                        

                        break;

                    case Keys.F3:
                        if (wireFrame)
                        {
                            wireFrame = false;
                            multiPlayer[0].hud.infoString = "wireframe off";
                        }
                        else
                        {
                            wireFrame = true;
                            multiPlayer[0].hud.infoString = "wireframe on";
                        }
                      
                        break;

                    case Keys.F4:
                        if (textureFilter)
                        {
                            textureFilter = false;
                            // Turning the filter off sets sampler 0 to no filtering. Turning it on
                            // runs the capability-based setup again.
                            setNonTextureFilter();
                            multiPlayer[0].hud.infoString = "texture filter off";
                        }
                        else
                        {
                            textureFilter = true;
                            initializeTextureFilter();
                            multiPlayer[0].hud.infoString = "texture filter on";
                        }
                        break;

                    case Keys.F5:
                        if (multiPlayer[0].controlWithGamePad)
                        {
                            multiPlayer[0].controlWithGamePad = false;
                            multiPlayer[0].hud.infoString = "control with Gamepad off";
                        }
                        else
                        {
                            multiPlayer[0].controlWithGamePad = true;
                            multiPlayer[0].hud.infoString = "control with Gamepad on";
                        }
                        break;

                    case Keys.F6:
                        if (bloomActivated)
                        {
                            bloomActivated = false;
                            multiPlayer[0].hud.infoString = "bloom off";
                        }
                        else
                        {
                            bloomActivated = true;
                            multiPlayer[0].hud.infoString = "bloom on";
                        }
                         
                        break;

                    case Keys.F8:
                        if (quadtree.CullingON)
                        {
                            quadtree.CullingON = false;
                            multiPlayer[0].hud.infoString = "View Frustum Culling off";
                        }
                        else
                        {
                            quadtree.CullingON = true;
                            multiPlayer[0].hud.infoString = "View Frustum Culling on";
                        }

                        
                       
                        break;

                    case Keys.F9:
                        // Each item box's flag is flipped on its own, and so is the start line's.
                        // Objects that start out of step stay out of step, and the message shows
                        // the last box's new state.
                        for (int r = 0; r < level.ItemBox.Length; r++)
                        {
                            if (level.ItemBox[r].AlphaBlend)
                            {
                                level.ItemBox[r].AlphaBlend = false;
                                multiPlayer[0].hud.infoString = "AlphaBlend off";
                            }
                            else
                            {
                                level.ItemBox[r].AlphaBlend = true;
                                multiPlayer[0].hud.infoString = "AlphaBlend on";
                            }
                        }
                        if (level.StartLine.AlphaBlend)
                        {
                            level.StartLine.AlphaBlend = false;
                        }
                        else
                        {
                            level.StartLine.AlphaBlend = true;
                        }

                        break;

                    case Keys.F10:
                        // Only visible, collision-enabled models are toggled, each from its own
                        // current state. The message reflects the last model toggled.
                        foreach (KeyValuePair<string, SceneModel> model in drawableSceneItems)
                        {
                            if (model.Value.Visible && model.Value.CollisionEnabled)
                            {
                                if (model.Value.DrawBoundingVolume)
                                {
                                    model.Value.DrawBoundingVolume = false;
                                    multiPlayer[0].hud.infoString = "bounding volumes off";
                                }
                                else
                                {
                                    model.Value.DrawBoundingVolume = true;
                                    multiPlayer[0].hud.infoString = "bounding volumes on";
                                }
                            }
                        }
                        break;

                    case Keys.F11:
                        if (quadtree.drawQuadtree)
                        {
                            quadtree.drawQuadtree = false;
                            multiPlayer[0].hud.infoString = "drawing Quadtree off";
                        }
                        else
                        {
                            quadtree.drawQuadtree = true;
                            multiPlayer[0].hud.infoString = "drawing Quadtree level 1-3 on";
                        }
                        break;

                    default:
                        break;
                }
            }

            // This runs on every call, not only on a key press, so the quadtree updates only while
            // culling or LOD is on.
            if (!quadtree.CullingON && !quadtree.LODOn)
            {
                quadtree.Enabled = false;
            }
            else
            {
                quadtree.Enabled = true;
            }

            if (currentKeyboardState.IsKeyDown(Keys.S))
            {
                GameProperties.Instance.shadowMap.Save("shadowmap.jpg", ImageFileFormat.Jpg);
            }

            // K and L respond while the key is held rather than on a new press. They show or hide
            // the "coordsys" item.
            if (currentKeyboardState.IsKeyDown(Keys.K))
            {
                drawableSceneItems["coordsys"].Enabled = true;
                drawableSceneItems["coordsys"].Visible = true;
            }
            if (currentKeyboardState.IsKeyDown(Keys.L))
            {
                drawableSceneItems["coordsys"].Enabled = false;
                drawableSceneItems["coordsys"].Visible = false;
            }

            if (currentKeyboardState.IsKeyDown(Keys.P))
            {
                // Prints the first car's X and Z with the terrain height beneath it, rather than
                // the car's own Y.
                Console.WriteLine("X=" + multiPlayer[0].Car.Position.X + "    Y=" + level.Terrain.getTerrainHeight(multiPlayer[0].Car.Position) + "    Z=" + multiPlayer[0].Car.Position.Z);
            }

            // This is the only place the previous keyboard state is stored, so skipping debug()
            // for a frame would make held keys fire again.
            lastKeyboardState = currentKeyboardState;
        }

        void setNonTextureFilter()
        {
            // Sets mip, minify and magnify filtering on sampler 0 to None. F4 restores them
            // through initializeTextureFilter.
            device.SamplerStates[0].MipFilter = TextureFilter.None;
            device.SamplerStates[0].MinFilter = TextureFilter.None;
            device.SamplerStates[0].MagFilter = TextureFilter.None;
        }
        #endregion
    }
}
