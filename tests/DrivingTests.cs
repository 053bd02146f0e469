using AlienRacer1.Logic;
using Microsoft.Xna.Framework;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// Driving with the keyboard and with a gamepad, the track's surface and the world's edge.
    /// </summary>
    public class DrivingTests
    {
        [Fact]
        public void KeyboardDrivesPlayerOneAfterF5()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Hold("F5", 1);
                Assert.False(player.controlWithGamePad);
                Assert.Equal("control with Gamepad off", player.hud.infoString);
                // During the countdown the players do not move.
                run.Hold("Up", 60);
                Assert.Equal(new Vector3(-600, 10, 20), player.Car.Position);

                run.Ticks(GameRun.Countdown);
                run.Hold("Up", 120);
                Vector3 ahead = player.Car.Position;
                Assert.Equal(-600, ahead.X, 2);
                Assert.True(ahead.Z < -20);
                Assert.Equal(run.Terrain.getTerrainHeight(ahead), ahead.Y);
                Assert.True(run.Cameras[0].Position.Z > ahead.Z + 20);

                run.Hold("Up Left", 30);
                Assert.True(player.Car.Position.X < -601);
                float leftX = player.Car.Position.X;
                run.Hold("Up Right", 60);
                Assert.True(player.Car.Position.X > leftX);
                // Let go: the car slows down to a stop.
                run.Ticks(200);
                Assert.Equal(0, player.Speed);
            }
        }

        [Fact]
        public void GamepadDrivesBrakesReversesAndSteers()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Ticks(GameRun.Countdown);
                run.Hold("One.RightTrigger", 120);
                Assert.True(player.controlWithGamePad);
                Assert.True(player.Car.Position.Z < 15);
                Assert.True(player.Speed > 5);

                run.Hold("One.RightTrigger One.Left", 60);
                Assert.True(player.Car.Position.X < -600.5f);
                float speed = player.Speed;
                run.Hold("One.LeftTrigger", 5);
                Assert.True(player.Speed < speed - 3);

                run.Hold("One.LeftTrigger", 120);
                float z = player.Car.Position.Z;
                run.Hold("One.LeftTrigger", 60);
                Assert.Equal(0, player.Speed);
                Assert.True(player.Car.Position.Z > z);
            }
        }

        [Fact]
        public void CarSlowsOffTheCircuitAndIsResetPastTheWorldsEdge()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Hold("F5", 1);
                run.Ticks(GameRun.Countdown);
                // On the black area next to the circuit the car crawls.
                run.Place(player, -760, 0);
                run.Hold("Up", 120);
                Assert.True(player.Speed < 10);

                // Driven west past the terrain's edge the car keeps its height, then is reset at the first
                // start/finish box when it passes -1100.
                run.Place(player, -1000, 0);
                run.Hold("Left", 94);
                float edgeHeight = float.NaN;
                for (int i = 0; i < 3000 && player.Car.Position.X < -999; i++)
                {
                    run.Hold("Up", 1);
                    if (player.Car.Position.X < -1025)
                    {
                        edgeHeight = float.IsNaN(edgeHeight) ? player.Car.Position.Y : edgeHeight;
                        Assert.Equal(edgeHeight, player.Car.Position.Y);
                    }
                }
                Assert.True(edgeHeight > 80);
                Assert.Equal(new Vector3(-600, 10, -20), player.Car.Position);

                // After a checkpoint the reset goes there: Track1 is at (600, 0).
                run.Place(player, 600, 0);
                run.Place(player, 1150, 0);
                Assert.Equal(new Vector3(600, 10, -20), player.Car.Position);
            }
        }
    }
}
