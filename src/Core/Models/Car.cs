using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Collision;
using AlienRacer1.Collision.Quadtree;

namespace AlienRacer1.Core.Models
{
    /// <summary>
    /// A player's car: drives along its heading on the terrain, carries its chase camera and its collision volumes,
    /// and spins in a bubble when an opponent's bubble item holds it.
    /// </summary>
    public class Car : SceneModel
    {
        #region Fields
        /// <summary>
        /// How long a bubble holds a car, in seconds.
        /// </summary>
        private const float bubbleSeconds = 3;

        private string modelName;
        private string textureName;
        private int playerNr;
        private Camera[] cameras;
        private Terrain terrain;
        /// <summary>
        /// The car's body and its bubble, drawn with the scene shader.
        /// </summary>
        private Decoration body;
        private Decoration bubble;

        private Vector3 position;
        private Vector3 normal = Vector3.Up;
        /// <summary>
        /// The heading in radians, growing with right turns. A new car is 5 radians short of facing -Z, the way
        /// the start grid faces the start line: Player turns every new car by 5 radians.
        /// </summary>
        private float heading = MathHelper.Pi - 5;
        private Matrix turnCarMatrix = Matrix.Identity;
        private Matrix placement;
        private Vector3 collisionMove;
        private bool motionBlur;
        private QuadtreeNode quadNode;
        private bool inBubble;
        private float bubbleTime;
        private float bubbleSpin;

        public float highspeed;
        /// <summary>
        /// Set when a bubble lets the car go; Player clears it.
        /// </summary>
        public bool bubbleEnd;
        /// <summary>
        /// Set when a bubble catches the car; the next RotateInBubble starts the count.
        /// </summary>
        public bool firstFrameInBubble;
        #endregion

        #region Properties
        public Vector3 Position
        {
            get { return position; }
        }

        public bool MotionBlur
        {
            get { return motionBlur; }
            set { motionBlur = value; }
        }

        /// <summary>
        /// The visual lean of the car; it does not change where the car drives.
        /// </summary>
        public Matrix TurnCarMatrix
        {
            get { return turnCarMatrix; }
            set { turnCarMatrix = value; }
        }

        public int PlayerNr
        {
            get { return playerNr; }
        }

        /// <summary>
        /// The position of the player's chase camera.
        /// </summary>
        public Vector3 CamPos
        {
            get { return cameras[playerNr].Position; }
        }

        /// <summary>
        /// Pushes the car once by this vector, at its next update.
        /// </summary>
        public Vector3 CollisionMove
        {
            set { collisionMove = value; }
        }

        public QuadtreeNode QuadNode
        {
            get { return quadNode; }
            set { quadNode = value; }
        }
        #endregion

        #region Constructor
        public Car(Game game, string modelName, string textureName, Matrix world, float highspeed, int playerNr)
            : base(game)
        {
            this.modelName = modelName;
            this.textureName = textureName;
            this.position = world.Translation;
            this.highspeed = highspeed;
            this.playerNr = playerNr;
            collisionEnabled = true;
        }
        #endregion

        #region Initialize
        public override void Initialize()
        {
            cameras = Game.Services.GetService(typeof(Camera[])) as Camera[];
            terrain = Game.Services.GetService(typeof(Terrain)) as Terrain;
            base.Initialize();
            keepOnTerrain();
            place();
        }

        protected override void LoadContent()
        {
            body = new Decoration(Game, modelName, textureName);
            body.AlphaBlend = false;
            body.Initialize();
            bubble = new Decoration(Game, "Models\\bubble", "Texture\\bubble");
            bubble.isBubble = true;
            bubble.Initialize();
            boundingVolume = new CarBoundingVolume(Game.Content.Load<Model>(modelName));
            base.LoadContent();
        }
        #endregion

        #region Driving
        /// <summary>
        /// Turns the heading about Y; positive turns right.
        /// </summary>
        public void Turn(float radians)
        {
            heading += radians;
            place();
        }

        /// <summary>
        /// Drives the distance along the heading and keeps the car on the terrain.
        /// </summary>
        public void Move(float distance)
        {
            position += direction() * distance;
            keepOnTerrain();
            place();
        }

        /// <summary>
        /// Puts the car at the matrix's place on the terrain, facing along the start straight like a new car.
        /// </summary>
        public void setOnCheckpoint(Matrix checkpoint)
        {
            position = checkpoint.Translation;
            heading = MathHelper.Pi;
            turnCarMatrix = Matrix.Identity;
            keepOnTerrain();
            place();
        }

        /// <summary>
        /// Spins the held car; after bubbleSeconds the bubble lets it go and bubbleEnd is set.
        /// </summary>
        public void RotateInBubble(float seconds)
        {
            if (firstFrameInBubble)
            {
                firstFrameInBubble = false;
                inBubble = true;
                bubbleTime = 0;
            }
            bubbleTime += seconds;
            bubbleSpin += seconds * MathHelper.TwoPi;
            if (bubbleTime >= bubbleSeconds)
            {
                inBubble = false;
                bubbleSpin = 0;
                bubbleEnd = true;
            }
        }

        /// <summary>
        /// The unit vector the car drives along; the model faces +Z.
        /// </summary>
        private Vector3 direction()
        {
            return Vector3.Transform(Vector3.Backward, Matrix.CreateRotationY(-heading));
        }

        /// <summary>
        /// Takes the terrain's height and normal under the car. Off the terrain's grid there is neither, and the
        /// car keeps its height, upright.
        /// </summary>
        private void keepOnTerrain()
        {
            float height;
            Vector3 terrainNormal;
            terrain.getTerrainHeight(position, out height, out terrainNormal);
            if (height != -999999)
            {
                position.Y = height;
                normal = terrainNormal;
            }
            else
            {
                normal = Vector3.Up;
            }
        }

        /// <summary>
        /// Places the car on the ground's slope along its heading, and its volumes and chase camera with it.
        /// </summary>
        private void place()
        {
            Vector3 along = direction();
            along = Vector3.Normalize(along - normal * Vector3.Dot(along, normal));
            placement = Matrix.CreateWorld(position, -along, normal);
            if (boundingVolume != null)
            {
                boundingVolume.transform(placement);
            }
            cameras[playerNr].targetPosition = position;
            cameras[playerNr].rotation = Matrix.CreateRotationY(-heading);
        }
        #endregion

        #region Update&Draw
        public override void Update(GameTime gameTime)
        {
            if (collisionMove != Vector3.Zero)
            {
                position += collisionMove;
                collisionMove = Vector3.Zero;
                keepOnTerrain();
                place();
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            body.CurrentPlayer = player;
            body.worldMatrix = turnCarMatrix * Matrix.CreateRotationY(bubbleSpin) * placement;
            body.Draw(gameTime);
            if (inBubble)
            {
                bubble.CurrentPlayer = player;
                bubble.worldMatrix = placement;
                bubble.Draw(gameTime);
            }
            if (drawBoundingVolume)
            {
                boundingVolume.DrawBoundingVolume(GraphicsDevice, cameras[player], new Color(0f, 0f, 1f));
            }
            base.Draw(gameTime);
        }
        #endregion
    }
}
