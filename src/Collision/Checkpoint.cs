/*
 * A checkpoint is an axis-aligned box paired with a CheckpointType. The box is built once from two
 * corner points, and both values are read-only afterwards through the properties.
 */
using System;
using Microsoft.Xna.Framework;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Core;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Helper;
using AlienRacer1.Collision;

namespace AlienRacer1.Collision
{
       public struct Checkpoint
        {
            private AABoundingBox dimension;
            private CheckpointType type;
 
            public AABoundingBox Dimension
            {
                get { return dimension; }
            }

            public CheckpointType Type
            {
                get { return type; }
            }
 
            /// <summary>
            /// minPos and maxPos go straight to AABoundingBox as its two corners.
            /// </summary>
            public Checkpoint(Vector3 minPos, Vector3 maxPos, CheckpointType type)
            {
                dimension = new AABoundingBox(minPos, maxPos);
                this.type = type;
            }
        }
}
