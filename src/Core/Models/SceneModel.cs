/*
 * Base for drawable scene objects. It holds the player index that subclasses use to pick that
 * player's camera, a collision switch, a bounding volume that subclasses assign, a flag to draw
 * that volume, and culled flags. The lifecycle overrides only forward to DrawableGameComponent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using AlienRacer1.Core.Models;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Core;

namespace AlienRacer1.Core.Models
{
    public class SceneModel : DrawableGameComponent
    {
        /// <summary>
        /// Terrain uses this value to index its camera array and its per-camera index arrays, so it
        /// must stay below the number of cameras.
        /// </summary>
        protected int player;
        protected bool collisionEnabled;
        protected IBoundingVolume boundingVolume;
        protected bool drawBoundingVolume;

        public int CurrentPlayer
        {
            get { return player; }
            set { player = value; }
        }

        public bool CollisionEnabled
        {
            get { return collisionEnabled; }
            set { collisionEnabled = value; }
        }

        public IBoundingVolume BoundingVolume
        {
            get { return boundingVolume; }
        }

        public bool DrawBoundingVolume
        {
            get { return drawBoundingVolume; }
            set { drawBoundingVolume = value; }
        }
        /// <summary>
        /// Starts with four entries; the setter can replace the array with one of any length.
        /// </summary>
        protected bool[] culled = new bool[4];
        public bool[] Culled
        {
            get { return culled; }
            set { culled = value; }
        }

        public SceneModel(Game game) : base(game)
        {
        }


        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
 	        base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
	        base.Draw(gameTime);
        }
    }
}
