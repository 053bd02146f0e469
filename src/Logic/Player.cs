using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;
using AlienRacer1.Collision;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlienRacer1.Logic
{
    public class Player : GameComponent
    {
        private enum CarState
        {
            Start = 0,
            Drive = 1,
            SpeedDown = 2,
            SpeedUp = 3
        }

        Game game;
        PlayerIndex playerIndex;
        KeyboardState currentKeyboardState;
        GamePadState currentGamePadState;

        string playerName;
        int playerNumber;
        float speed;     //current speed
        float backspeed; //speed when driving bachward
        float highspeed; //max speed
        float movement;
        float turn, turnRight, turnLeft;

        int place; //place in the ranking
        public int rounds; //rounds the player has driven

        public int passLine1, passLine2; //variables for checking if the player has run the laps correctly

        public float startTime, endTime, currentTime;
        public float[] roundTimes; //round times for each round

        public bool collision1, collision2; //boolean for collision

        Car car;

        Vector3 startPosition;

        Terrain terrain;
        public HUD hud;
        Itembox item;
        private string[] possibleItems = { "egg", "speedUp", "bubble" }; //Array containing the name of the available items
        private Random rand; //Random object for getting a random item from the item box
        public string gainedItem; //the item the player gained with his last item box collision

        private Player[] multiPlayer; //to access all players

        public CarPhysics carPhysics;
        public bool playerFinished;
        private float finishCount; //timer for ending the game loop after the player has finished the race

        public bool immobilized; //boolean indicating if the player is affected by bubble
        public bool inBubble;    //boolean indicating if the player is in a bubble

        //textures for the items (icons symbolizing the items)
        Texture2D eggTex;
        Texture2D speedUpTex;
        Texture2D bubbleTex;

        //for the gamepad
        public bool controlWithGamePad = true; //Player controls the car with the gamepad else with keyboard
        private bool validPos = true; //Boolean for reset position (reset position if not a valid)

        List<CheckpointType> checkpoints = new List<CheckpointType>(); //this list saves the checkpoints


        #region Properties
        /// <summary>
        /// Speed property to get and set the current speed of the car
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        /// <summary>
        /// Car property to get the car of the player 
        /// </summary>
        public Car Car
        {
            get { return car; }
            set { car = value; }
        }
        /// <summary>
        /// Get the number of the Player
        /// </summary>
        public int PlayerNumber
        {
            get { return playerNumber; }
        }
        /// <summary>
        /// Item property to handle collision with itembox
        /// </summary>
        public Itembox Item
        {
            get { return item; }
            set { item = value; }
        }
        /// <summary>
        /// checkpoints property to handle setting of checkpoints
        /// </summary>
        public CheckpointType CheckPoints
        {
            set
            {
                // Each checkpoint type is stored once, so the list holds the order in which the
                // types were first reached. updateLap relies on this order.
                if (!checkpoints.Contains(value))
                    checkpoints.Add(value);
            }
        }
#endregion

        /// <summary>
        /// Constructor for the player class
        /// </summary>
        /// <param name="_game">The reference to the main game</param>
        /// <param name="Nr">The player number (0-3)</param>
        /// <param name="startPosition">The start position of the player on the track as Vector3</param>
        public Player(Game _game, int Nr, Vector3 startPosition) : base(_game)
        {
            game = _game;
            playerNumber = Nr;
            playerName = GameProperties.Instance.gameSettings.PlayerSettings[Nr].PlayerName;
            speed = 0;
            backspeed = 0;
            highspeed = GameProperties.Instance.gameSettings.PlayerSettings[Nr].PlayerSpeed;
            this.startPosition = startPosition;
            car = new Car(game, "Models\\" + GameProperties.Instance.gameSettings.PlayerSettings[Nr].CarName,
                                "Texture\\" + GameProperties.Instance.gameSettings.PlayerSettings[Nr].CarTexture,
                                Matrix.CreateTranslation(this.startPosition),
                                highspeed, playerNumber);
            car.Initialize();
            // Initial yaw of the car so it faces along the track at the start.
            car.Turn(5);
            // The starting place value. Nothing shown here updates it.
            place = 3;
            HUD[] hudArray = game.Services.GetService(typeof(HUD[])) as HUD[];
            // Needs the HUD[] service to be registered before players are created, with one entry
            // per player number.
            hud = hudArray[playerNumber];
            terrain = game.Services.GetService(typeof(Terrain)) as Terrain;
            if (terrain == null)
            {
                throw new InvalidOperationException(
                    "Terrain Service not found.");
            }

            // Numbers outside 0 to 3 fall back to the first controller.
            playerIndex = PlayerIndex.One;
            switch (playerNumber)
            {
                case 0: playerIndex = PlayerIndex.One;
                    break;
                case 1: playerIndex = PlayerIndex.Two;
                    break;
                case 2: playerIndex = PlayerIndex.Three;
                    break;
                case 3: playerIndex = PlayerIndex.Four;
                    break;
                default: playerIndex = PlayerIndex.One;
                    break;
            }

            // One time per timed lap. There are three laps, and rounds counts up to 4.
            roundTimes = new float[3];
            // The player number is added so players created in the same tick still get different
            // random items.
            rand = new Random((int)DateTime.Now.Ticks + playerNumber);//Create Random object as control for reseeding
            carPhysics = new CarPhysics(1, 1, 1);
        }
        /// <summary>
        /// This methodes loads the textures for the items on the track
        /// </summary>
        public void Load()
        {
            // Done here rather than in the constructor, because the Player[] service only exists
            // once every player has been created. ActivateItem needs it.
            multiPlayer = game.Services.GetService(typeof(Player[])) as Player[];
            eggTex = game.Content.Load<Texture2D>("Texture\\egg");
            speedUpTex = game.Content.Load<Texture2D>("Texture\\speedUp");
            bubbleTex = game.Content.Load<Texture2D>("Texture\\bubble");
        }

        /// <summary>
        /// this method calls the update methods of the parts when the player has finished the game or the methods for giving controls to the active input device
        /// </summary>
        /// <param name="gameTime">Game time in order to keep things fluid whilst framerate varies</param>
        public override void Update(GameTime gameTime)
        {
            // Lap 4 is only reached after three completed laps, so this marks the end of the race.
            // finishCount keeps growing from here on and stops the input loop two seconds later.
            if (rounds == 4)//if the player has ended running all game rounds
            {
                playerFinished = true;
                finishCount += (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            // The player keeps driving for about two seconds after finishing, then both this
            // component and its car are disabled for good.
            if (finishCount < 2)
            {
                if (controlWithGamePad)
                {
                    GamePadControl(gameTime);
                }
                else if (!controlWithGamePad)
                {
                    KeyboardControl(gameTime);
                }

                //Update the state of the car and check if a personal necessary reset has to be done if player
                //is driving out of the terrain.
                updateCarState();

                //Car resetting
                if (!validPos)
                {
                    // With no checkpoint passed yet, the car is put back at the first start/finish
                    // checkpoint, otherwise at the last checkpoint it recorded.
                    Checkpoint checkpoint;
                    if (checkpoints.Count() != 0)
                        checkpoint = (terrain.BoundingVolume as CircuitCheckpoints).getLastCheckpoint(checkpoints.Last());
                    else
                        checkpoint = (terrain.BoundingVolume as CircuitCheckpoints).getLastCheckpoint(CheckpointType.Startfinish1);
                    // Centre of the checkpoint box on X. For example, Min.X = 100 and Max.X = 140
                    // gives 100 + 40 * 0.5 = 120.
                    float xstart = checkpoint.Dimension.AABB.Min.X + System.Math.Abs(checkpoint.Dimension.AABB.Max.X - checkpoint.Dimension.AABB.Min.X) * 0.5f;
                    // Centre on Z, shifted 20 units towards negative Z so the car is not placed
                    // right inside the checkpoint volume.
                    float zstart = checkpoint.Dimension.AABB.Min.Z + System.Math.Abs(checkpoint.Dimension.AABB.Max.Z - checkpoint.Dimension.AABB.Min.Z) * 0.5f - 20;
                    Vector3 position = new Vector3(xstart, 0, zstart);
                    // startPosition follows the last reset point, so later resets and checks use
                    // the new place.
                    startPosition = position;
                    car.setOnCheckpoint(Matrix.CreateTranslation(position));
                    // Cleared only here. updateCarState sets it to false but never back to true.
                    validPos = true;
                }
            }
            else
            {
                Enabled = false;
                Car.Enabled = false;
            }
            
        }
        
        /// <summary>
        /// Gamepad control. Give car control functions if user uses gamepad as input device.
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        public void GamePadControl(GameTime gameTime)
        {
            currentGamePadState = GamePad.GetState(playerIndex);

            // Motion blur only comes on above 1.5 times the configured top speed, which the
            // speedUp item makes possible.
            if (speed > highspeed + highspeed / 2)
            {
                car.MotionBlur = true;
            }
            else
            {
                car.MotionBlur = false;
            }

           

            if (currentGamePadState.Buttons.Back == ButtonState.Pressed)
            {
                game.Exit();
            }

            if (inBubble)
            {
                car.RotateInBubble((float)gameTime.ElapsedGameTime.TotalSeconds);
                if (car.bubbleEnd)
                {
                    inBubble = false;
                    immobilized = false;
                    car.bubbleEnd = false;
                }
            }

            if (!immobilized) //only let the player control the car if he is not immobile
            {
                if (currentGamePadState.Buttons.A == ButtonState.Pressed)
                {//if the player presses A on the gamepad, he activates the item he has
                    ActivateItem();
                }
                if (currentGamePadState.Triggers.Right > 0)
                {//if the player accelerates
                    // Acceleration stops at the car's top speed, but an item boost above it is not
                    // cut back. It only decays when the trigger is released.
                    if (speed < car.highspeed)
                    {
                        speed += 0.05f;
                    }
                    // Distance is scaled by trigger pressure and frame time, so it does not depend
                    // on the frame rate.
                    movement = (currentGamePadState.Triggers.Right) * (float)gameTime.ElapsedGameTime.TotalSeconds * speed;
                }

                if (speed != 0 || backspeed != 0)
                {//if the car is moving, the player can turn the car
                    if (currentGamePadState.ThumbSticks.Left.X != 0)
                    {
                        {
                            /* if the player leaned his head to the right, he can only lean his head further to the right 
                            * and the car is turning correctly. He can lean his head to the left then until turnRight is higher then 0.
                            * Then he can only lean his head more to the left. He leans to the left when the current input is lower then 0.*/
                            if (speed != 0)
                            {
                                // turnRight and turnLeft are limited to 1.2 and -1.2 in total. The
                                // first 0.3 turns at full rate, and past that only a tenth is
                                // applied to the visual lean matrix.
                                turn = currentGamePadState.ThumbSticks.Left.X * (float)gameTime.ElapsedGameTime.TotalSeconds;

                                if (turnRight < 1.2 && turn > 0)
                                {//if turnRight is not higher then 1.2, the thumbstick is leant to the right and the movement is right (positive)
                                    if (turnRight < 0.3 && turn > 0)
                                    {//if the thumbsticks is leant only a little bit, don't make a nodding movement with the car
                                        turnRight += turn;
                                        car.TurnCarMatrix = Matrix.CreateRotationY(-turn) * car.TurnCarMatrix;
                                    }
                                    else
                                    {//if the thumbsticks is leant a lot, make a nodding movement with the car
                                        turnRight += (turn / 10);
                                        car.TurnCarMatrix = Matrix.CreateRotationY(-turn / 10) * car.TurnCarMatrix;
                                    }
                                }
                                else if (turnLeft > -1.2 && turn < 0)
                                {//if turnLeft is not lower then -1.2, the thumbstick is leant to the left and the movement is left (negative)
                                    if (turnLeft > -0.3f && turn < 0)
                                    {//if the thumbsticks is leant only a little bit, don't make a nodding movement with the car
                                        turnLeft += turn;
                                        car.TurnCarMatrix = Matrix.CreateRotationY(-turn) * car.TurnCarMatrix;
                                    }
                                    else
                                    {//if the thumbsticks is leant a lot, make a nodding movement with the car
                                        turnLeft += turn / 10;
                                        car.TurnCarMatrix = Matrix.CreateRotationY(-turn / 10) * car.TurnCarMatrix;
                                    }
                                }
                            }
                            if (backspeed != 0)
                            {
                                // When reversing, the steering rate grows with reverse speed
                                // relative to top speed, up to about half at full reverse
                                // (backspeed reaches at most highspeed/4).
                                turn = currentGamePadState.ThumbSticks.Left.X
                                        * (float)gameTime.ElapsedGameTime.TotalSeconds
                                        * (backspeed / highspeed) * 2;
                            }
                            // The real heading change. TurnCarMatrix above only tilts the model
                            // for visual lean.
                            car.Turn(turn);
                        }
                    }                    
                }

                // With the stick centred, the lean is undone in steps of 0.1 rad per frame, and
                // right lean is handled before left.
                if (speed > 0) //if the player is not using the thumbstick, the car must return to the normal position
                {//while driving, the current turn is resetted to normal
                    if (currentGamePadState.ThumbSticks.Left.X == 0)
                    {//if the thumbsticks is not leant to right (positive) or left (negative)
                        if (turnRight > 0 || turnLeft < 0)
                        {
                            float tempTurn = 0.1f;

                            if (turnRight > 0)
                            {//if the thumbstick is not in a neutral position and the current turn must be reset towards 0 from 1.2 (max right)
                                //reset the turn towards 0 from 1.2 (max right), the turned direction is also inverted (negative)
                                turnRight -= 0.1f;
                                tempTurn = -1 * tempTurn;
                            }
                            else if (turnLeft < 0)
                            {//if the thumbstick is not in a neutral position and the current turn must be reset towards 0 from -1.2 (max left)
                                //reset the turn towards 0 from -1.2 (max left)
                                turnLeft += 0.1f;
                            }
                            car.TurnCarMatrix = Matrix.CreateRotationY(-tempTurn) * car.TurnCarMatrix;
                        }
                    }
                }

                if (speed != 0)
                {
                    // Speed drops by 0.1 per frame while coasting. Small negative values left by
                    // the braking step of 0.8 are set back to 0.
                    if (currentGamePadState.Triggers.Right <= 0)
                    {
                        if (speed < 0)
                        {
                            speed = 0;
                        }
                        if (speed > 0)
                        {
                            speed -= 0.1f;
                        }
                        movement = (float)gameTime.ElapsedGameTime.TotalSeconds * speed;
                    }
                }
                if (currentGamePadState.Triggers.Left > 0)
                {
                    if (speed > 0)
                    {
                        // Braking multiplies by the right trigger, so braking without throttle
                        // gives no movement this frame.
                        speed -= 0.8f;
                        movement = currentGamePadState.Triggers.Right *
                            (float)gameTime.ElapsedGameTime.TotalSeconds * speed;
                    }
                    else
                    {
                        // Reverse speed is limited to a quarter of the top speed.
                        if (backspeed < highspeed / 4)
                        {
                            backspeed += 0.3f;
                        }
                        movement = -1 * currentGamePadState.Triggers.Left * (float)gameTime.ElapsedGameTime.TotalSeconds * backspeed;
                    }
                }
                if (backspeed != 0)
                {
                    if (currentGamePadState.Triggers.Left <= 0)
                    {
                        if (backspeed < 0)
                        {
                            backspeed = 0;
                        }
                        if (backspeed > 0)
                        {
                            backspeed -= 0.1f;
                        }
                        // When reverse coasts, the forward speed is used, so the car stops moving
                        // backwards at once.
                        movement = (float)gameTime.ElapsedGameTime.TotalSeconds * speed;
                    }

                }
                car.Move(movement);
            }
        }

        /// <summary>
        /// Keyboard control. Give car control functions if user uses keyboard as input device.
        /// </summary>
        /// <param name="gameTime">Gametime</param>
        public void KeyboardControl(GameTime gameTime)
        {
            if (speed > highspeed * 1.5f)
            {
                car.MotionBlur = true;
            }
            else
            {
                car.MotionBlur = false;
            }

            currentKeyboardState = Keyboard.GetState();

            if (inBubble)
            {
                car.RotateInBubble((float)gameTime.ElapsedGameTime.TotalSeconds);
                if (car.bubbleEnd)
                {
                    inBubble = false;
                    immobilized = false;
                    car.bubbleEnd = false;
                }
            }


            if (!immobilized)
            {//if the player is not affected by an bubble
            
                if (currentKeyboardState.IsKeyDown(Keys.Space))
                {   //if the player presses space, gamepad button A is simulated for using items
                    ActivateItem();
                }
                // The arrow keys turn the car at a fixed rate of one radian per second, with no
                // lean effect.
                if (currentKeyboardState.IsKeyDown(Keys.Left))
                {//if the player presses left, the car turns left
                    car.Turn(-1 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                }
                if (currentKeyboardState.IsKeyDown(Keys.Right))
                {//if the player presses right, the car turns right
                    car.Turn(1 * (float)gameTime.ElapsedGameTime.TotalSeconds);
                }
                if (currentKeyboardState.IsKeyDown(Keys.Up))
                {//if the player presses up, the car gets faster
                    // Pressing Up switches this player to keyboard control from then on. Nothing
                    // shown here switches back to the gamepad.
                    controlWithGamePad = false;
                    if (speed < car.highspeed)
                    {
                        speed += 0.5f;
                    }
                    car.Move(1 * (float)gameTime.ElapsedGameTime.TotalSeconds * speed);
                }

                if (speed != 0 && currentKeyboardState.IsKeyUp(Keys.Up))
                {//if the player is not pressing up, the car slows down
                    if (speed < 0)
                    {
                        speed = 0;
                    }
                    if (speed > 0)
                    {
                        // With no Up key the car slows by 0.8 per frame, and an overshoot below
                        // zero is set back to 0 on the next frame.
                        speed -= 0.8f;
                    }
                    car.Move(1 * (float)gameTime.ElapsedGameTime.TotalSeconds * speed);
                }
            }
        }

        /// <summary>
        /// Get the area-type the car is driving on and calculate affect on the car.
        /// </summary>
        private void updateCarState()
        {
            Terrain.TerrainArea terrainArea = Terrain.TerrainArea.Inavlid;

            BoundingSphere[] wheelBV = (car.BoundingVolume as CarBoundingVolume).WheelsBV;

            //check first if all tyrepostions are inside the terrain corners. If not the car must be reseted.
            //the world should be 1100,1100
            Vector2 minCorner = new Vector2(-1100, -1100);
            Vector2 maxCorner = new Vector2(1100, 1100);
            // Any wheel on or beyond ±1100 on X or Z marks the car for a reset at the next Update.
            for (int i = 0; i < 4; i++)
            {
                if (wheelBV[i].Center.X <= minCorner.X || wheelBV[i].Center.X >= maxCorner.X || wheelBV[i].Center.Z <= minCorner.Y || wheelBV[i].Center.Z >= maxCorner.Y)
                {
                    validPos = false;
                }
            }
            

            //get the tyrepositions of the car
            Terrain.TerrainArea tirePos0 = terrain.checkTerrainArea(wheelBV[0].Center);
            Terrain.TerrainArea tirePos1 = terrain.checkTerrainArea(wheelBV[1].Center);
            Terrain.TerrainArea tirePos2 = terrain.checkTerrainArea(wheelBV[2].Center);
            Terrain.TerrainArea tirePos3 = terrain.checkTerrainArea(wheelBV[3].Center);

            //check if most of the tyres are in one area and calculate the car state with this result

            if (tirePos0 == Terrain.TerrainArea.SpeedUp && tirePos1 == Terrain.TerrainArea.SpeedUp)
            {
                terrainArea = Terrain.TerrainArea.SpeedUp;
            }
            else if (tirePos0 == Terrain.TerrainArea.Circuit && tirePos1 == Terrain.TerrainArea.Circuit ||
                tirePos0 == Terrain.TerrainArea.Circuit && tirePos2 == Terrain.TerrainArea.Circuit ||
                tirePos0 == Terrain.TerrainArea.Circuit && tirePos3 == Terrain.TerrainArea.Circuit ||
                tirePos1 == Terrain.TerrainArea.Circuit && tirePos2 == Terrain.TerrainArea.Circuit ||
                tirePos1 == Terrain.TerrainArea.Circuit && tirePos3 == Terrain.TerrainArea.Circuit ||
                tirePos2 == Terrain.TerrainArea.Circuit && tirePos3 == Terrain.TerrainArea.Circuit)
            {
                terrainArea = Terrain.TerrainArea.Circuit;
            }
            else if (tirePos0 == Terrain.TerrainArea.Restricted && tirePos1 == Terrain.TerrainArea.Restricted ||
                tirePos0 == Terrain.TerrainArea.Restricted && tirePos2 == Terrain.TerrainArea.Restricted ||
                tirePos0 == Terrain.TerrainArea.Restricted && tirePos3 == Terrain.TerrainArea.Restricted ||
                tirePos1 == Terrain.TerrainArea.Restricted && tirePos2 == Terrain.TerrainArea.Restricted ||
                tirePos1 == Terrain.TerrainArea.Restricted && tirePos3 == Terrain.TerrainArea.Restricted ||
                tirePos2 == Terrain.TerrainArea.Restricted && tirePos3 == Terrain.TerrainArea.Restricted)
            {
                terrainArea = Terrain.TerrainArea.Restricted;
            }
            else
            {
                terrainArea = Terrain.TerrainArea.Inavlid;
            }

            //react on differen state and affect car
            switch (terrainArea)
            {
                case Terrain.TerrainArea.Inavlid:
                    break;
                case Terrain.TerrainArea.SpeedUp:
                    break;
                case Terrain.TerrainArea.Circuit:
                    break;
                case Terrain.TerrainArea.Restricted:
                    // Off the track, speed loses 5% each frame. At 60 frames per second that is
                    // about 95% lost in one second.
                    speed = speed * 0.95f;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This handles the calculation of the round times for the GUI
        /// </summary>
        /// <param name="round">The current round the player is in</param>
        /// <param name="gameTime">Game time to calculate the time for each lap</param>
        public void CalculateRoundTime(int round, GameTime gameTime)
        {
            currentTime = (float)gameTime.TotalGameTime.TotalSeconds;
            //switch case for the current round
            //e.g. if he's in round two, it will calculate the time for the second lap and set round1time to roundTimes[0], if it's in the third round, it will set it to roundTimes[1] (because in the 1st round there is no time calculated anyways)
            switch (round)
            {
                case 1:
                    Console.WriteLine("start time=" + startTime);
                    hud.Lap = round;
                    break;
                case 2:
                    // Lap times are taken from total game time, so startTime must be set in the
                    // same time base when the race starts.
                    roundTimes[0] = currentTime - startTime; //calculates the current time (total playtime) and subtracts the times for the completed round and the start time
                    Console.WriteLine("round1 time=" + roundTimes[0]);
                    hud.Lap = round;
                    hud.LapTime = roundTimes;
                    break;
                case 3:
                    // Each later lap takes away startTime and all earlier laps, so an error in one
                    // lap carries into the next.
                    roundTimes[1] = currentTime - (roundTimes[0] + startTime); //calculates the current time (total playtime) and subtracts the times for the completed round and the start time
                    Console.WriteLine("round2 time=" + roundTimes[1]);
                    hud.Lap = round;
                    hud.LapTime = roundTimes;
                    break;
                case 4:
                    roundTimes[2] = currentTime - (roundTimes[0] + roundTimes[1] + startTime); //calculates the current time (total playtime) and subtracts the times for the completed round and the start time
                    Console.WriteLine("round3 time=" + roundTimes[2]);
                    endTime = currentTime - startTime; //calculates the complete play time (or total time)
                    Console.WriteLine("total time=" + endTime);
                    hud.Lap = round;
                    hud.LapTime = roundTimes;
                    hud.TotalTime = endTime;
                    break;
            }
        }

        /// <summary>
        /// This handles the lap checkpoint system, so the game knows when the player has run a lap
        /// </summary>
        /// <param name="gameTime">Game time to calculate the time for each lap</param>
        public void updateLap(GameTime gameTime)
        {
            if (checkpoints != null)
            {
                // Lap 1 counts once the three start/finish checkpoints come in a row. Later laps
                // also need Track1 and Track2 after them. The list is cleared only after a full
                // lap, so positions start again from zero.
                int pos = checkpoints.IndexOf(CheckpointType.Startfinish1);
                if (pos != -1)
                {
                    if (rounds == 0)
                    {
                        if (pos + 1 == checkpoints.IndexOf(CheckpointType.Startfinish2) && pos + 2 == checkpoints.IndexOf(CheckpointType.Startfinish3))
                        {
                            rounds = 1;
                            CalculateRoundTime(rounds, gameTime);
                        }
                    }
                    else if (pos + 1 == checkpoints.IndexOf(CheckpointType.Startfinish2) &&
                        pos + 2 == checkpoints.IndexOf(CheckpointType.Startfinish3) &&
                        pos + 3 == checkpoints.IndexOf(CheckpointType.Track1) &&
                        pos + 4 == checkpoints.IndexOf(CheckpointType.Track2))
                    {
                        rounds = rounds + 1;
                        CalculateRoundTime(rounds, gameTime);
                        // Clearing the list makes the next lap start with an empty order.
                        checkpoints.Clear();
                    }
                    if (rounds == 4)
                    {
                        playerFinished = true;
                    }
                }
            }
            
        }
        /// <summary>
        /// This method gets a random item from a player when he's gone through an item box
        /// </summary>
        public void GetRandomItem()
        {
            // Each of the three items has the same chance, because Next excludes the upper bound.
            int index = rand.Next(0, possibleItems.Length);//calculate a random index between 0 and the array size value
            gainedItem = possibleItems[index]; //set the gained item
            switch (gainedItem)
            {
                case "egg":
                    hud.gainedItemTex = eggTex; //equivalent for the icon in the HUD
                    break;
                case "speedUp":
                    hud.gainedItemTex = speedUpTex; //equivalent for the icon in the HUD
                    break;
                case "bubble":
                    hud.gainedItemTex = bubbleTex; //equivalent for the icon in the HUD
                    break;
            }
        }
        /// <summary>
        /// This methods handles the activation of a gained item
        /// </summary>
        public void ActivateItem()
        {
            if (gainedItem != null)
            {
                switch (gainedItem)
                {
                    case "egg": //Opponents are hit by an egg
                        for (int i = 0; i < multiPlayer.Length; i++) //accessing the other players to set the egg boolean
                        {
                            if (multiPlayer[i].playerNumber != playerNumber)
                            {
                                // Resetting first restarts the effect when an egg is already on
                                // the HUD.
                                multiPlayer[i].hud.ResetEgg(); //reset the egg before
                                multiPlayer[i].hud.egg = true;
                            }
                        }
                        break;
                    case "speedUp": //speedup activation
                        speed = car.highspeed * 2;
                        break;
                    case "bubble": //bubble activation
                        // If no other player can be picked, this returns the user's own index, and
                        // the bubble holds nobody.
                        int nearestPlayer = GetNearestPlayer(); //Finds the player to dispose in a bubble
                        if (nearestPlayer != playerNumber)
                        {
                            multiPlayer[nearestPlayer].immobilized = true;
                            multiPlayer[nearestPlayer].inBubble = true;
                            multiPlayer[nearestPlayer].Car.firstFrameInBubble = true;
                        }
                        break;
                }
                // An item can be used only once. Holding the button afterwards does nothing until
                // a new item is gained.
                gainedItem = null;
                hud.gainedItemTex = null;
            }
        }
        /// <summary>
        /// Gets the nearest player
        /// </summary>
        /// <returns>The index of the nearest player</returns>
        private int GetNearestPlayer()
        {
            // Opponents 100000 or more units away are never picked.
            float minDistance = 100000;
            float currentDistance = 0;
            int index = playerNumber;
            for (int i = 0; i < multiPlayer.Length; i++)
            {
                if (i != playerNumber)
                {
                    currentDistance = Vector3.Distance(car.Position, multiPlayer[i].Car.Position);
                    // Players who are already in a bubble or have finished cannot be picked.
                    if (currentDistance < minDistance && !multiPlayer[i].inBubble && !multiPlayer[i].playerFinished)
                    {
                        minDistance = currentDistance;
                        index = i;
                    }
                }
            }
            return index;
        }
    }
}
