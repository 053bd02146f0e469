/*
 * Drives the running game through a GameRun harness to check the HUD's output lines, the
 * function-key toggles, what each frame leaves in render state, and the looped music. Each test
 * builds its own GameRun inside a using block, so the game is disposed when the test ends. Input
 * comes through Ticks, which advances frames, and Hold, which keeps a key down for a given number
 * of frames. State is read through public members, or through GameRun.Field, which fetches a field
 * of the scene or a component by its name. Messages are checked as lines in run.Output, the text
 * the game has written so far.
 */
using System;
using System.IO;
using System.Linq;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;
using AlienRacer1.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// The HUD, the debug keys, rendering each frame and the music.
    /// </summary>
    public class ScreenTests
    {
        [Fact]
        public void HudShowsLapsTimesRankMessagesAndFrameRate()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Ticks(GameRun.Countdown);
                // Once the countdown is over, the output already holds a frame-rate line reading
                // 60; F2 then turns that display off and logs "framerate off", which is checked
                // below.
                Assert.Contains("] FPS 60", run.Output);
                run.Hold("F2", 1);
                Assert.False(run.Service<FpsCounter>().drawFps);
                // Racing the player to the end puts every lap line, the rank and the lap and total
                // times into the output.
                run.Race(player, 47);
                string output = run.Output;
                // Times are printed with two decimals, so a lap of 1.2 s appears as "1.20 s".
                foreach (string text in new[] { "Lap 0/3", "Lap 1/3", "Lap 2/3", "Lap 3/3", "framerate off", "Rank 1",
                    "Lap 1: " + player.hud.LapTime[0].ToString("0.00") + " s",
                    "Lap 3: " + player.hud.LapTime[2].ToString("0.00") + " s",
                    "Total: " + player.hud.TotalTime.ToString("0.00") + " s" })
                {
                    // Each message must be a whole line, with the "] " prefix in front and a line
                    // break after it.
                    Assert.Contains("] " + text + Environment.NewLine, output);
                }
                // The lap lines must appear in increasing order, not just somewhere in the output.
                Assert.True(output.IndexOf("] Lap 1/3") < output.IndexOf("] Lap 2/3"));
            }
        }

        [Fact]
        public void DebugKeysToggleOncePerPress()
        {
            using (GameRun run = new GameRun())
            {
                HUD hud = run.P1.hud;
                GraphicsDevice device = run.Game.GraphicsDevice;
                // The quadtree is held as a plain object and its CullingON property and
                // drawQuadtree field are read by reflection.
                object quadtree = GameRun.Field<object>(run.Scene, "quadtree");

                run.Hold("F1", 1);
                Assert.Equal("no help available", hud.infoString);
                // Held for five frames, F3 still toggles once.
                run.Hold("F3", 5);
                Assert.Equal("wireframe on", hud.infoString);
                Assert.Equal(FillMode.WireFrame, device.RenderState.FillMode);
                // An idle frame between the two presses lets the second F3 count as a new press;
                // the test name's once-per-press rule means a key still held does not toggle
                // again.
                run.Ticks(1);
                run.Hold("F3", 1);
                Assert.Equal(FillMode.Solid, device.RenderState.FillMode);
                run.Hold("F4", 1);
                // F4 turns texture filtering off; a second press, after an idle frame, restores
                // anisotropic filtering.
                Assert.Equal(TextureFilter.None, device.SamplerStates[0].MinFilter);
                run.Ticks(1);
                run.Hold("F4", 1);
                Assert.Equal(TextureFilter.Anisotropic, device.SamplerStates[0].MinFilter);
                run.Hold("F6", 1);
                Assert.False(GameRun.Field<bool>(run.Scene, "bloomActivated"));
                run.Hold("F8", 1);
                Assert.Equal("View Frustum Culling off", hud.infoString);
                Assert.False((bool)quadtree.GetType().GetProperty("CullingON").GetValue(quadtree));
                run.Hold("F9", 1);
                // F9 switches alpha blending off on both the item boxes and the start line.
                Assert.False(((Itembox)run.Items["itembox2"]).AlphaBlend || ((Decoration)run.Items["startline"]).AlphaBlend);
                run.Hold("F10", 1);
                Assert.True(run.Items["terrain"].DrawBoundingVolume && run.Items["itembox0"].DrawBoundingVolume
                    && run.Items["car0"].DrawBoundingVolume);
                // F10 draws bounding volumes for the terrain, item boxes and cars, but not for the
                // skydome.
                Assert.False(run.Items["skydome"].DrawBoundingVolume);
                run.Hold("F11", 1);
                Assert.True((bool)quadtree.GetType().GetField("drawQuadtree").GetValue(quadtree));

                // Deleting the file first proves that the file read below was written by this S
                // press; 0xFF 0xD8 is the JPEG start-of-image marker.
                File.Delete("shadowmap.jpg");
                run.Hold("S", 1);
                byte[] jpeg = File.ReadAllBytes("shadowmap.jpg");
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
                File.Delete("shadowmap.jpg");

                run.Hold("P", 1);
                // P prints the car's position, and a lone player's car stands on the grid at
                // (-600, 10, 20).
                Assert.Contains("X=-600    Y=10    Z=20", run.Output);
            }
        }

        [Fact]
        public void EachFrameRendersTheShadowMapEveryViewportMotionBlurAndBloom()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                run.Ticks(GameRun.Countdown);
                run.Players[0].gainedItem = "speedUp";
                // Calling ActivateItem directly with a speed-up turns on motion blur for the first
                // player only, so after two frames only that viewport has a saved previous screen.
                run.Players[0].ActivateItem();
                run.Ticks(2);

                Assert.Equal(1024, GameProperties.Instance.shadowMap.Width);
                // The shadow map is 1024 wide, and its render flag is off again once the frame is
                // done.
                Assert.False(GameProperties.Instance.render_shadowmap);
                // The skydome was drawn last in the second player's viewport, with that player's camera.
                BasicEffect sky = (BasicEffect)run.Game.Content.Load<Model>("Models\\skydome").Meshes[0].Effects[0];
                Assert.Equal(run.Cameras[1].View, sky.View);
                // The skydome follows the camera in X and Z but stays at height 0.
                Assert.Equal(new Vector3(run.Cameras[1].Position.X, 0, run.Cameras[1].Position.Z), sky.World.Translation);

                Assert.True(run.Players[0].Car.MotionBlur);
                Texture2D[] lastScreen = GameRun.Field<Texture2D[]>(run.Scene, "lastScreen");
                Assert.NotNull(lastScreen[0]);
                Assert.Null(lastScreen[1]);

                // Bloom's blur weights add up to 1 and it leaves the whole screen as the viewport.
                Effect blur = run.Game.Content.Load<Effect>("Effects\\bloomGaussianBlur");
                // All 15 blur weights are summed and must total 1 to four decimals.
                Assert.Equal(1, blur.Parameters["SampleWeights"].GetValueSingleArray(15).Sum(), 4);
                Assert.Equal(1280, run.Game.GraphicsDevice.Viewport.Width);
                Assert.Equal(720, run.Game.GraphicsDevice.Viewport.Height);

                // The skydome keeps one vertex declaration from frame to frame.
                GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero, TimeSpan.Zero);
                run.Items["skydome"].Draw(time);
                // The same declaration object after two draws shows that the skydome reuses one
                // declaration rather than making a new one each draw.
                VertexDeclaration declaration = run.Game.GraphicsDevice.VertexDeclaration;
                run.Items["skydome"].Draw(time);
                Assert.Same(declaration, run.Game.GraphicsDevice.VertexDeclaration);

                // In wireframe, with motion blur still on, the frame is drawn straight to the scene target and the
                // scene's depth buffer stays its own.
                run.Hold("F3", 2);
                Assert.True(run.Players[0].Car.MotionBlur);
                // After wireframe is held on for two frames, render target 0 is still the scene
                // target.
                Assert.Same(GameRun.Field<RenderTarget2D>(run.Scene, "sceneTarget"), run.Game.GraphicsDevice.GetRenderTarget(0));
                Assert.NotSame(GameRun.Field<DepthStencilBuffer>(run.Scene, "stencil_blur"),
                    GameRun.Field<DepthStencilBuffer>(run.Scene, "stencil_scene"));
            }
        }

        [Fact]
        public void MusicPlaysLooped()
        {
            using (GameRun run = new GameRun())
            {
                // Single also asserts that exactly one SoundPlayer component is registered.
                SoundPlayer player = run.Game.Components.OfType<SoundPlayer>().Single();
                SoundEffectInstance music = GameRun.Field<SoundEffectInstance>(player, "instance");
                Assert.True(music.IsLooped);
                Assert.Equal(SoundState.Playing, music.State);
            }
        }
    }
}
