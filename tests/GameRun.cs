using System;
using System.Collections.Generic;
using System.IO;
using AlienRacer1;
using AlienRacer1.Core;
using AlienRacer1.Core.Models;
using AlienRacer1.Logic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlienRacer1.Tests
{
    /// <summary>
    /// Starts ARacerGame as the program does, with the settings file's PlayerNumber set for the test, and drives its
    /// frames through the stand-in's Tick() and input entry. Standard output is captured while it runs.
    /// </summary>
    internal sealed class GameRun : IDisposable
    {
        /// <summary>The frames of the countdown before the players may drive: 7 s at 60 frames a second.</summary>
        public const int Countdown = 7 * 60 + 2;

        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public ARacerGame Game { get; private set; }

        public GameRun(int players = 1, string input = "")
        {
            string settings = Path.Combine(AppContext.BaseDirectory, ARacerGame.SettingsFile);
            string original = File.ReadAllText(settings);
            StandardInput.Hold(input);
            Console.SetOut(output);
            try
            {
                File.WriteAllText(settings, original.Replace("<PlayerNumber>1</PlayerNumber>",
                    "<PlayerNumber>" + players + "</PlayerNumber>"));
                Game = new ARacerGame();
            }
            finally
            {
                File.WriteAllText(settings, original);
            }
            Ticks(1);
        }

        public GameScene Scene
        {
            get
            {
                foreach (object component in Game.Components)
                {
                    if (component is GameScene)
                    {
                        return (GameScene)component;
                    }
                }
                return null;
            }
        }

        public Player[] Players { get { return Service<Player[]>(); } }
        public Player P1 { get { return Players[0]; } }
        public Terrain Terrain { get { return Service<Terrain>(); } }
        public Camera[] Cameras { get { return Service<Camera[]>(); } }
        public Dictionary<String, SceneModel> Items { get { return Service<Dictionary<String, SceneModel>>(); } }
        public string Output { get { return output.ToString(); } }

        /// <summary>The game time of the last frame.</summary>
        public TimeSpan GameTime { get; private set; }

        public T Service<T>() where T : class
        {
            return Game.Services.GetService(typeof(T)) as T;
        }

        /// <summary>Holds the keys and buttons for the frames given, then lets go of them.</summary>
        public void Hold(string input, int frames)
        {
            StandardInput.Hold(input);
            Ticks(frames);
            StandardInput.Hold("");
        }

        public void Ticks(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Game.Tick();
                GameTime += Game.TargetElapsedTime;
            }
        }

        /// <summary>Puts a car at x, z (on the terrain, facing along the start straight) and runs one frame.</summary>
        public void Place(Player player, float x, float z)
        {
            player.Car.setOnCheckpoint(Matrix.CreateTranslation(x, 0, z));
            Ticks(1);
        }

        /// <summary>
        /// Takes the car through one lap's checkpoints: the three start/finish boxes, Track1 and Track2, two frames
        /// each (a lap is counted on the first frame at Startfinish1, which starts the next lap's order afresh).
        /// </summary>
        public void Lap(Player player)
        {
            foreach (Vector2 checkpoint in new[] { new Vector2(-600, 0), new Vector2(-600, -10), new Vector2(-600, -20),
                new Vector2(600, 0), new Vector2(0, 600) })
            {
                Place(player, checkpoint.X, checkpoint.Y);
                Ticks(1);
            }
        }

        /// <summary>
        /// Three laps, with the frames given after each, then over the line: lap 4, the finish, which the scene ranks
        /// in the next frame.
        /// </summary>
        public void Race(Player player, int framesPerLap)
        {
            for (int lap = 0; lap < 3; lap++)
            {
                Lap(player);
                Ticks(framesPerLap);
            }
            Place(player, -600, 0);
            Ticks(1);
        }

        /// <summary>A private field of an object of the game, for state its own code keeps to itself.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic
                | System.Reflection.BindingFlags.Instance).GetValue(owner);
        }

        public void Dispose()
        {
            StandardInput.Hold("");
            Console.SetOut(console);
            Game.Dispose();
        }
    }
}
