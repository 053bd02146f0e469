using System;
using AlienRacer1.Core.Models;
using AlienRacer1.Logic;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// The race's end and the next level, and the final standings after the last level.
    /// </summary>
    public class LevelEndTests
    {
        [Fact]
        public void LateFinishersAreCutOffAndTheNextLevelsGridFollowsTheRanks()
        {
            using (GameRun run = new GameRun(players: 3))
            {
                Player[] players = run.Players;
                Terrain firstTerrain = run.Terrain;
                run.Ticks(GameRun.Countdown);
                run.Race(players[1], 10);
                TimeSpan firstFinish = run.GameTime;
                run.Race(players[2], 10);
                Assert.Equal(1, players[1].hud.rank);
                Assert.Equal(2, players[2].hud.rank);

                // 30 s after the first finish the first player is ranked 4: out of the race.
                while (run.GameTime < firstFinish + TimeSpan.FromSeconds(29.5))
                {
                    run.Ticks(1);
                }
                Assert.Equal(0, players[0].hud.rank);
                for (int i = 0; i < 60 && players[0].hud.rank == 0; i++)
                {
                    run.Ticks(1);
                }
                Assert.Equal(4, players[0].hud.rank);

                // 5 s later the next level starts: the winner on the first slot of the grid, the second on the
                // second, the player who was cut off on the last.
                run.Ticks(5 * 60 - 5);
                Assert.Same(firstTerrain, run.Terrain);
                run.Ticks(10);
                Assert.NotSame(firstTerrain, run.Terrain);
                Assert.Equal(2, GameRun.Field<int>(run.Scene, "levelNum"));
                players = run.Players;
                Assert.Equal("-630,80 -570,40 -600,60", string.Join(" ", Array.ConvertAll(players,
                    p => p.Car.Position.X + "," + p.Car.Position.Z)));
                Assert.Equal(0, players[0].hud.Lap);
            }
        }

        [Fact]
        public void StandingsAfterTheLastLevelCountTenSixThreeAndOnePoints()
        {
            using (GameRun run = new GameRun(players: 4))
            {
                // Level 1: players 1, 2, 3, 4 in that order; level 2: players 3, 2, 4, 1.
                foreach (int[] order in new[] { new[] { 0, 1, 2, 3 }, new[] { 2, 1, 3, 0 } })
                {
                    run.Ticks(GameRun.Countdown);
                    foreach (int player in order)
                    {
                        run.Race(run.Players[player], 5);
                    }
                    run.Ticks(5 * 60 + 2);
                }
                Assert.True(GameRun.Field<bool>(run.Scene, "gameOver"));
                // Points: player 1 10 + 1, player 2 6 + 6, player 3 3 + 10, player 4 1 + 3.
                Assert.Contains("overAllrank Player0=11", run.Output);
                Assert.Contains("overAllrank Player3=4", run.Output);
                int[] places = Array.ConvertAll(new[] { "1. ... Player3", "2. ... Player2", "3. ... Player1",
                    "4. ... Player4" }, line => run.Output.IndexOf("] " + line, StringComparison.Ordinal));
                Assert.DoesNotContain(-1, places);
            }
        }

        [Fact]
        public void EqualPointsAreBrokenByTheSmallerTotalTime()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                // Each wins one level: 16 points each. Player 2 is 10 frames behind in level 1, player 1 is 120
                // frames behind in level 2, so player 2 has the smaller total time.
                foreach (int[] order in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
                {
                    run.Ticks(GameRun.Countdown);
                    run.Race(run.Players[order[0]], 10);
                    run.Ticks(order[0] == 0 ? 10 : 120);
                    run.Race(run.Players[order[1]], 10);
                    run.Ticks(5 * 60 + 2);
                }
                Assert.Contains("] 1. ... Player2", run.Output);
                Assert.Contains("] 2. ... Player1", run.Output);
            }
        }
    }
}
