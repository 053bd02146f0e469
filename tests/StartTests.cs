using System;
using System.Diagnostics;
using System.IO;
using AlienRacer1.Core.Models;
using Xunit;

namespace AlienRacer1.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsAtLevelOneWithTheSettingsPlayers()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                GameScene scene = null;
                foreach (object component in run.Game.Components)
                {
                    scene = scene ?? component as GameScene;
                }
                Assert.NotNull(scene);
                Assert.Equal(1, GameRun.Field<int>(scene, "levelNum"));
                Assert.Equal(2, run.Players.Length);
                Assert.Equal(1280, run.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, run.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Contains("aspectRatio=1280 zu 720", run.Output);
                Stopwatch watch = Stopwatch.StartNew();
                run.Ticks(600);
                Console.Error.WriteLine("600 ticks: " + watch.ElapsedMilliseconds + " ms");
            }
        }
    }
}
