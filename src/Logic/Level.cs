/*
 * Holds the pieces of one race level: terrain, sky dome, item boxes, start line and road, each
 * readable and replaceable through a property.
 */
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Core.Models;
namespace AlienRacer1.Logic
{
    /// <summary>
    /// A class that contains all the neccessary information from a particular level the player is racing on
    /// </summary>
    public class Level
    {
        #region Fields
        /// <summary>
        /// Set only by the five-argument constructor; no property exposes it.
        /// </summary>
        private string terrName;
        private Terrain terrain;
        private SkyDome skydome;
        private Itembox[] itembox;
        private Decoration startLine;
        private Decoration road;
        #endregion
        
        #region Properties
        public Terrain Terrain
        {
            get { return terrain; }
            set { terrain = value; }
        }
        /// <summary>
        /// Road is not a constructor parameter, so it stays null until assigned here.
        /// </summary>
        public Decoration Road
        {
            get { return road; }
            set { road = value; }
        }
        public SkyDome Skydome
        {
            get { return skydome; }
            set { skydome = value; }
        }
        /// <summary>
        /// The array is stored and returned by reference, so element changes are seen by every
        /// holder.
        /// </summary>
        public Itembox[] ItemBox
        {
            get { return itembox; }
            set { itembox = value; }
        }
        public Decoration StartLine
        {
            get { return startLine; }
            set { startLine = value; }
        }
        #endregion
        
        #region Constructor
        /// <summary>
        /// Leaves every field null for later filling through the properties.
        /// </summary>
        public Level() { }

        public Level(string terrName, Terrain terrain, SkyDome skydome, Itembox[] itembox, Decoration start)
        {
            this.terrName = terrName;
            this.terrain = terrain;
            this.skydome = skydome;
            this.itembox = itembox;
            this.startLine = start;
              
        }
        #endregion
    }
}
