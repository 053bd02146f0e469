/*
 * Groups a fixed array of checkpoint boxes into one bounding volume, so a caller can test another
 * volume against the whole set and then ask which checkpoint types were hit. intersects tests
 * every box, refills a shared list with the distinct types touched, and returns true if any box
 * overlapped. LastCollType hands out that same list, so it reflects the most recent intersects
 * call. transform and DrawBoundingVolume forward to each box in turn.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Core;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Helper;

namespace AlienRacer1.Collision
{
    class CircuitCheckpoints : IBoundingVolume
    {
        private Checkpoint[] checkpoints;
        private List<CheckpointType> lastChPCollision;

        public Checkpoint[] Checkpoints
        {
            get { return checkpoints; }
        }

        public List<CheckpointType> LastCollType
        {
            get { return lastChPCollision; }
        }


        public CircuitCheckpoints(Checkpoint[] checkpoints)
        {
            this.checkpoints = checkpoints;
            lastChPCollision = new List<CheckpointType>();
        }

        public void transform(Matrix transformMatrix)
        {
            for (int i = 0; i < checkpoints.Length; i++)
            {
                checkpoints[i].Dimension.transform(transformMatrix);
            }
        }

        public bool intersects(IBoundingVolume otherBoundVolume)
        {
            bool intersects = false;
            // Cleared on every call, so types from an earlier test never linger, even when nothing
            // overlaps.
            lastChPCollision.Clear();
            for (int i = 0; i < checkpoints.Length; i++)
            {
                if (checkpoints[i].Dimension.intersects(otherBoundVolume))
                {
                    // Types are kept unique, so two overlapping boxes of one type yield one entry.
                    if (!lastChPCollision.Contains(checkpoints[i].Type))
                    {
                        lastChPCollision.Add(checkpoints[i].Type);
                    }

                    intersects = true;
                }
            }
            return intersects;
        }

        public Checkpoint getLastCheckpoint(CheckpointType chpType)
        {
            // Walks the whole array, so the last match in array order wins. With no match, the
            // default struct value is returned.
            Checkpoint chp = new Checkpoint();
            for (int i = 0; i < checkpoints.Length; i++)
            {
                if (checkpoints[i].Type.Equals(chpType))
                {
                    chp = checkpoints[i];
                }
            }
            return chp;
        }

        public void DrawBoundingVolume(GraphicsDevice device, Core.Camera camera, Color color)
        {
            for (int i = 0; i < checkpoints.Length; i++)
            {
                checkpoints[i].Dimension.DrawBoundingVolume(device, camera, color);
            }
        }

    }
}
