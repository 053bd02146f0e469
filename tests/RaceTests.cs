using System;
using System.Linq;
using AlienRacer1.Core.Models;
using AlienRacer1.Logic;
using Microsoft.Xna.Framework;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// Laps and ranks, items and car-to-car bumps.
    /// </summary>
    public class RaceTests
    {
        [Fact]
        public void LapsAreCountedInCheckpointOrderAndRanksInFinishingOrder()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                Player first = run.Players[0], second = run.Players[1];
                run.Ticks(GameRun.Countdown);
                run.Lap(first);
                Assert.Equal(1, first.hud.Lap);
                run.Ticks(60);
                run.Lap(first);
                Assert.Equal(2, first.hud.Lap);
                Assert.InRange(first.hud.LapTime[0], 1.1f, 1.3f);

                run.Race(second, 30);
                Assert.Equal(4, second.hud.Lap);
                Assert.Equal(1, second.hud.rank);
                Assert.Equal(0, first.hud.rank);
                Assert.Equal(second.hud.LapTime.Sum(), second.hud.TotalTime, 3);

                run.Ticks(60);
                run.Lap(first);
                run.Place(first, -600, 0);
                run.Ticks(1);
                Assert.True(first.playerFinished);
                Assert.Equal(2, first.hud.rank);
                Assert.InRange(first.hud.LapTime[2], 0.1f, 0.3f);
            }
        }

        [Fact]
        public void CheckpointsOutOfOrderCountNoLap()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Ticks(GameRun.Countdown);
                // Backwards over the start/finish boxes: no first lap.
                foreach (float z in new[] { -20f, -10f, 0f })
                {
                    run.Place(player, -600, z);
                }
                Assert.Equal(0, player.hud.Lap);

            }
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                run.Ticks(GameRun.Countdown);
                run.Lap(player);
                // Over the line (lap 2), then round past Track1 but not Track2: no lap 3.
                foreach (float z in new[] { 0f, 0f, -10f, -20f })
                {
                    run.Place(player, -600, z);
                }
                Assert.Equal(2, player.hud.Lap);
                run.Place(player, 600, 0);
                run.Place(player, -600, 0);
                Assert.Equal(2, player.hud.Lap);
            }
        }

        [Fact]
        public void ItemBoxGivesAnItemThatSpaceUsesAndComesBackAfterTwentySeconds()
        {
            using (GameRun run = new GameRun())
            {
                Player player = run.P1;
                SceneModel box = run.Items["itembox0"];
                run.Hold("F5", 1);
                run.Ticks(GameRun.Countdown);
                for (int i = 0; i < 1000 && box.Visible; i++)
                {
                    run.Hold("Up", 1);
                }
                Assert.False(box.Visible || box.Enabled);
                // On the way the car was driven through the three start/finish boxes: lap 1.
                Assert.Equal(1, player.hud.Lap);
                Assert.Contains(player.gainedItem, new[] { "egg", "speedUp", "bubble" });
                Assert.NotNull(player.hud.gainedItemTex);

                // Holding an item, the player takes the next box but keeps the item.
                string held = player.gainedItem;
                run.Place(player, 300, -600);
                Assert.False(run.Items["itembox1"].Visible);
                Assert.Equal(held, player.gainedItem);

                player.gainedItem = "speedUp";
                run.Hold("Space", 1);
                // Twice the top speed, less this frame's coasting.
                Assert.Equal(2 * 100 - 0.8f, player.Speed, 3);
                Assert.Null(player.gainedItem);
                Assert.Null(player.hud.gainedItemTex);

                // All boxes come back 20 s into the game, and every 20 s after.
                while (run.GameTime + run.Game.TargetElapsedTime <= TimeSpan.FromSeconds(20))
                {
                    run.Ticks(1);
                    Assert.False(box.Visible);
                }
                run.Ticks(1);
                Assert.True(box.Visible && box.Enabled && run.Items["itembox1"].Visible);
            }
        }

        [Fact]
        public void EggCoversTheOpponentsAndBubbleHoldsTheNearestOpponentForAWhile()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                Player user = run.Players[0], opponent = run.Players[1];
                run.Hold("F5", 1);
                run.Ticks(GameRun.Countdown);

                user.gainedItem = "egg";
                run.Hold("Space", 1);
                Assert.True(opponent.hud.egg);
                Assert.False(user.hud.egg);
                run.Ticks(3 * 60 + 2);
                Assert.False(opponent.hud.egg);

                user.gainedItem = "bubble";
                run.Hold("Space", 1);
                Assert.True(opponent.inBubble && opponent.immobilized);
                Vector3 held = opponent.Car.Position;
                run.Hold("Two.RightTrigger", 120);
                Assert.Equal(held, opponent.Car.Position);

                // With the only opponent in a bubble already, the user's own bubble holds nobody.
                user.gainedItem = "bubble";
                run.Hold("Space", 1);
                Assert.False(user.inBubble || user.immobilized);

                run.Hold("Two.RightTrigger", 70);
                Assert.False(opponent.inBubble || opponent.immobilized);
                Assert.NotEqual(held, opponent.Car.Position);
            }
        }

        [Fact]
        public void CarsThatTouchTradeSpeedAndArePushedApart()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                Player back = run.Players[0], front = run.Players[1];
                run.Ticks(GameRun.Countdown);
                // Far up the start straight, away from where the cars were first placed in the quadtree.
                back.Car.setOnCheckpoint(Matrix.CreateTranslation(-600, 0, -400));
                front.Car.setOnCheckpoint(Matrix.CreateTranslation(-600, 0, -405));
                back.Speed = 10;
                front.Speed = 0;
                run.Ticks(1);
                // One bump for the pair, with restitution 0.8: the back car keeps a tenth of the 9.9 it had in this
                // frame and the front car takes the rest.
                Assert.Equal(0.99f, back.Speed, 3);
                Assert.Equal(8.91f, front.Speed, 3);
                float before = Vector3.Distance(back.Car.Position, front.Car.Position);
                run.Ticks(1);
                Assert.True(Vector3.Distance(back.Car.Position, front.Car.Position) > before + 3);
            }
        }
    }
}
