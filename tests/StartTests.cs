/*
 * Checks how the game starts and stops. A GameRun for two players starts at level one with a 1280
 * by 720 back buffer and logs its aspect ratio. The built program, run as a separate dotnet
 * process, keeps drawing frames until a quit word arrives on its standard input, then exits with
 * code 0. A GameScene added with no input service throws on its first tick, and a missing settings
 * file fails to load.
 */
using System;
using System.Diagnostics;
using System.IO;
using AlienRacer1.Helper;
using Microsoft.Xna.Framework;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// The game starts from its settings, builds its scene and runs frames until Escape or a gamepad's Back.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void GameStartsAtLevelOneWithTheSettingsPlayersAndWindow()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                Assert.Equal(1, GameRun.Field<int>(run.Scene, "levelNum"));
                Assert.Equal(2, run.Players.Length);
                Assert.Equal(1280, run.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(720, run.Game.GraphicsDevice.PresentationParameters.BackBufferHeight);
                Assert.Contains("aspectRatio=1280 zu 720", run.Output);
            }
        }

        [Theory]
        [InlineData("Escape")]
        [InlineData("Two.Back")]
        public void ProgramRunsFramesUntilItIsToldToQuit(string quit)
        {
            // The dll path is quoted so that a path with spaces stays one argument.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AlienRacer1.dll") + "\"");
            start.WorkingDirectory = Path.GetTempPath();
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process game = Process.Start(start))
            {
                // Reading the first line waits until the game has started and printed its aspect
                // ratio; only then is the quit word sent (Escape, or Back on gamepad two).
                string firstLine = game.StandardOutput.ReadLine();
                game.StandardInput.WriteLine(quit);
                // ReadToEnd returns only once the process closes its output, so the rest holds
                // every line written before it quit.
                string rest = game.StandardOutput.ReadToEnd();
                // The game gets 60 seconds to exit, and a clean quit must leave exit code 0.
                Assert.True(game.WaitForExit(60000));
                Assert.Equal(0, game.ExitCode);
                Assert.StartsWith("aspectRatio=", firstLine);
                Assert.Contains("using Linear MipFilter", rest);
                Assert.Contains("] Lap 0/3", rest);
            }
        }

        [Fact]
        public void SceneNeedsTheInputService()
        {
            Game game = new Game();
            new GraphicsDeviceManager(game);
            // The settings come from the file next to the test assembly, but no InputReader
            // service is registered, so the scene's first tick throws with that message.
            GameProperties.Instance.gameSettings = SettingsReader.readGameSettings(
                Path.Combine(AppContext.BaseDirectory, ARacerGame.SettingsFile));
            game.Components.Add(new GameScene(game));
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => game.Tick());
            Assert.Equal("InputReader Service not found.", error.Message);
            // A settings path that does not exist throws FileNotFoundException instead of falling
            // back to defaults.
            Assert.Throws<FileNotFoundException>(() => SettingsReader.readGameSettings("missing.xml"));
        }
    }
}
