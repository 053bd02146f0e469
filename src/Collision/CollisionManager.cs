/*
 * Works out what each player's car has touched in one pass: another car, an item box or a
 * checkpoint volume. checkCollision tests every scene item against each collision-enabled car and
 * passes hits, by type, to the private handlers, which change players and items in place. Car hits
 * are gathered per player and settled together, and the cars of that bump join a shared skip list.
 */
using AlienRacer1.Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using AlienRacer1.Core;
using AlienRacer1.Core.Models;
using Microsoft.Xna.Framework.Graphics;

namespace AlienRacer1.Collision
{
    public static class CollisionManager
    {

        public static bool checkCollision(Player[] player, Dictionary<string, SceneModel> sceneItems, GameTime gameTime)
        {
            List<string> itemColliding = new List<string>();

            for (int i = 0; i < player.Length; i++)
            {
                if (player[i].Car.CollisionEnabled)
                {
                    List<Player> carsCollided = new List<Player>();

                    foreach (var sceneItem in sceneItems)
                    {
                        // An item counts only if it is not the player's own car (keyed "car" plus
                        // PlayerNumber), not in a settled bump, enabled, visible, not culled at
                        // index i and overlapping the car. Culled[i] is the per-camera flag the
                        // quadtree writes, so an item culled for camera i cannot be hit by player
                        // i.
                        if (!sceneItem.Key.Equals("car" + player[i].PlayerNumber)
                            && !itemColliding.Contains(sceneItem.Key)
                            && sceneItem.Value.CollisionEnabled
                            && sceneItem.Value.Enabled
                            && sceneItem.Value.Visible
                            && !sceneItem.Value.Culled[i]
                            && player[i].Car.BoundingVolume.intersects(sceneItem.Value.BoundingVolume))
                        {

                            Car carScene = sceneItem.Value as Car;
                            if (carScene != null)
                            {
                                // The other car's PlayerNr indexes the player array directly.
                                carsCollided.Add(player[carScene.PlayerNr]);
                            }
                            else
                            {
                                Itembox itembox = sceneItem.Value as Itembox;
                                if (itembox != null)
                                {
                                    handleItemsCollision(player[i], itembox);
                                }
                                else
                                {
                                    // Any other item counts only when its bounding volume is a
                                    // CircuitCheckpoints, whose LastCollType lists the checkpoint
                                    // types hit.
                                    CircuitCheckpoints cp = sceneItem.Value.BoundingVolume as CircuitCheckpoints;
                                    if(cp != null)
                                    {
                                        handleCheckpointCollision(player[i], cp.LastCollType, gameTime);
                                    }
                                }

                            }
                        }
                    }
                    if (carsCollided.Count() != 0)
                    {
                        // The current player goes last, where handleCarCollision takes it as the
                        // first car of the first pair.
                        carsCollided.Add(player[i]);
                        handleCarCollision(carsCollided);
                        // The cars of this bump are not met again by the players after this one.
                        foreach (Player p in carsCollided)
                        {
                            itemColliding.Add("car" + p.PlayerNumber);
                        }
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// The calling player is last in the list, so pairs run as a ring: with [A, B, self] the
        /// pairs are self-A, A-B, then B-self. With [A, self] the one pair is self-A.
        /// </summary>
        private static void handleCarCollision(List<AlienRacer1.Logic.Player> players)
        {
            float COEFF_COLLISION = 0.8f;

            AlienRacer1.Logic.Player car1 = players.Last();
            foreach (AlienRacer1.Logic.Player car2 in players.Take(players.Count == 2 ? 1 : players.Count))
            {
                float v1_0 = car1.Speed;
                float m1 = car1.carPhysics.CarMass;
                float v2_0 = car2.Speed;
                float m2 = car2.carPhysics.CarMass;

                // One-dimensional impact on the speed values with restitution 0.8. With m1 = m2 =
                // 1, v1_0 = 10 and v2_0 = 0: v1 = 10 × 0.1 = 1 and v2 = 10 × 1.8 × 0.5 = 9, so the
                // total of 10 is kept and the speed gap shrinks to 0.8 × 10.
                float v1 = v1_0 * ((m1 - COEFF_COLLISION * m2) / (m1 + m2))
                    + v2_0 * (COEFF_COLLISION + 1) * (m2 / (m1 + m2));
                float v2 = v2_0 * ((m2 - COEFF_COLLISION * m1) / (m1 + m2))
                    + v1_0 * (COEFF_COLLISION + 1) * (m1 / (m1 + m2));

                car1.Speed = v1;
                car2.Speed = v2;


                // Vector3 is a struct, so zeroing Y below flattens only these copies for a
                // ground-plane distance test.
                Vector3 pos1 = car1.Car.Position;
                Vector3 pos2 = car2.Car.Position;
                Vector3 cPos1 = car1.Car.CamPos;
                Vector3 cPos2 = car2.Car.CamPos;

                pos1.Y = pos2.Y = cPos1.Y = cPos2.Y = 0;

                // One car per pair gets a push: the one whose position lies farther from the
                // other's camera position, moved along the line away from the other car.
                if (Vector3.Distance(pos1, cPos2) > Vector3.Distance(pos2, cPos1))
                {
                    car1.Car.CollisionMove = (pos1 - pos2);
                }
                else
                {
                    car2.Car.CollisionMove = (pos2 - pos1);
                }

                car1 = car2;
            }
        }

        private static void handleItemsCollision(AlienRacer1.Logic.Player player,
            Itembox item)
        {
            // Once hidden and disabled, the box fails the Enabled and Visible checks in
            // checkCollision, so no later player picks it up.
            item.Enabled = false;
            item.Visible = false;

            if (player.gainedItem == null)
            {
                player.GetRandomItem();
            }

            player.Item = item;
        }

        private static void handleStartFinishCollision(AlienRacer1.Logic.Player player,
            Decoration decoration)
        {
           
        }

        private static void handleCheckpointCollision(AlienRacer1.Logic.Player player,
            List<CheckpointType> collisionType, GameTime gameTime)
        {
            // Every listed type is stored in turn, so CheckPoints ends on the last one; each
            // start/finish entry calls updateLap.
            foreach(CheckpointType c in collisionType)
            {
                player.CheckPoints = c;
                switch (c)
                {
                    //lap update
                    case CheckpointType.Startfinish1:
                        player.updateLap(gameTime);
                        break;
                    case CheckpointType.Startfinish2:
                        player.updateLap(gameTime);
                        break;
                    case CheckpointType.Startfinish3:
                        player.updateLap(gameTime);
                        break;
                        
                }
            }
           
        }
    }
}
