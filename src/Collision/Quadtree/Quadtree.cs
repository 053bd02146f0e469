/*
 * Builds a fixed quadtree over the terrain's vertex grid and, on each Update, uses it to decide
 * per camera which terrain indices to draw and which scene objects count as culled. The
 * constructor splits the grid into four children per node down to maxNodeDepth, links same-depth
 * neighbours, and registers each scene object in every node that wholly contains it, keeping cars
 * for tracking. Update first re-places any car that has left its node, then for each camera resets
 * all nodes, marks hidden nodes against the frustum, optionally refines by distance, and copies
 * leaf indices into that camera's slot of the terrain's index arrays. Scene objects get their
 * per-camera Culled flag from the nodes that hold them.
 */
using System;
using System.Collections.Generic;
using AlienRacer1.Core;
using AlienRacer1.Core.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using AlienRacer1.Helper;
using AlienRacer1.Collision.Geometry;
using System.Linq;

namespace AlienRacer1.Collision.Quadtree
{
    class Quadtree : GameComponent
    {
        //variables

        QuadtreeNode rootNode;
        /// <summary>
        /// Every node in creation order: the root, then each node's four children added together
        /// before descending into them; the reset, neighbour search, stitching and debug drawing
        /// walk this flat list.
        /// </summary>
        List<QuadtreeNode> quadtreeNodes;
        Terrain terrain;
        /// <summary>
        /// Indexed by camera; the same index selects terrain.currCount, terrain.meshQuadIndices and
        /// each SceneModel.Culled slot.
        /// </summary>
        Camera[] camera;
        List<SceneModel> sceneObjects;
        /// <summary>
        /// Cars found while registering scene objects; only these are re-placed in the tree as they
        /// move.
        /// </summary>
        List<Car> dynamicObjects;

        /// <summary>
        /// When both this and lodOn are false, Update skips the per-camera pass, so index counts
        /// and culling flags keep their last values.
        /// </summary>
        private bool cullingOn = true;
        bool lodOn = false;
        public bool drawQuadtree = false;

        int squareNodeSize;
        /// <summary>
        /// Depth of the leaves; every recursive walk stops here because nodes at this depth have no
        /// children.
        /// </summary>
        int maxNodeDepth;
        float LODHeightImpact = 1.0f;

        //For Loading Vertices and Indices
        VertexBuffer vertexBuff;
        IndexBuffer indexBuff;
        /// <summary>
        /// The terrain's own arrays, handed to every node the constructor creates.
        /// </summary>
        VertexTerrain[] terrVertices;
        int[] terrIndices;
        /// <summary>
        /// Vertex counts along X and Z; only terrHeight feeds the depth estimate below.
        /// </summary>
        int terrWidth, terrHeight;
        /// <summary>
        /// World size of one grid cell; turns node positions and widths into world units in the LOD
        /// distance test.
        /// </summary>
        float scale;
        float heightScale;

        //For Level of Detail
        int nextIdxToRender;
        List<QuadtreeNode> quadtreeSorted;

        /// <summary>
        /// Read by Update on the next frame; toggling needs no rebuild of the tree.
        /// </summary>
        public bool CullingON
        {
            get { return cullingOn; }
            set { cullingOn = value; }
        }

        public bool LODOn
        {
            get { return lodOn; }
            set { lodOn = value; }
        }

        /// <summary>
        /// Needs the Terrain and Camera[] services registered with the game first; the terrain's
        /// grid sizes and mesh arrays are read once here.
        /// </summary>
        public Quadtree(Game game, List<SceneModel> sceneObjects) : base(game)
        {
            //Get the terrain service from game
            terrain = (Terrain)game.Services.GetService(typeof(Terrain));
            if (terrain == null)
                throw new InvalidOperationException("Terrain Service not found.");

            //Get the Camera service
            camera = (Camera[])game.Services.GetService(typeof(Camera[]));
            if (terrain == null)
                throw new InvalidOperationException("Camera Service not found.");

            terrWidth = terrain.XVertCount;
            terrHeight = terrain.ZVertCount;
            scale = terrain.TerrBlockSize;
            heightScale = terrain.TerrHeight;

            //Get Vertices and Indices from the terrain
            terrVertices = terrain.TerrMeshVertices;
            terrIndices = terrain.TerrMeshIndices;

            // With 9 vertices per side a least-detailed grid spans 8 cells, so gridAmount =
            // (terrHeight − 1) / 8 and maxNodeDepth is log2 of that, truncated: terrHeight 201
            // gives 200 / 8 = 25 grids, log2 25 ≈ 4.64, so depth 4.
            squareNodeSize = 9; //2^n + 1

            LODHeightImpact = 1.0f;

            //Number of Vertices in the least detailed Grid
            int vertexCount =  squareNodeSize - 1 + 1;
            //How many grids will be in one Row for the Least Detailed Grid
            int gridAmount = (terrHeight - 1) / (vertexCount - 1);
            //Analitically calculate the most details level of the Grid
            maxNodeDepth = (int)(Math.Log(gridAmount) / Math.Log(2));

            quadtreeSorted = new List<QuadtreeNode>();

            quadtreeNodes = new List<QuadtreeNode>();

            //Create Initial Root Node
            rootNode = new QuadtreeNode(terrHeight, terrWidth, squareNodeSize, scale, terrVertices, 0, 0, 0, null);

            //Save node in internal Quadtree list
            quadtreeNodes.Add(rootNode);

            // All nodes down to maxNodeDepth exist before any object is registered, because
            // registration descends through the child links.
            generateQuadtree(rootNode);

            // Objects wholly outside the root box are never registered, so no node culls or
            // uncovers them.
            this.sceneObjects = sceneObjects;
            dynamicObjects = new List<Car>();
            foreach (SceneModel sceneObject in sceneObjects)
            {
                addObjectsToQuadtree(rootNode, sceneObject);
            }

            //Find Left, Right, Bottom and Top Nodes for all created Nodes
            for (int i = 0; i < quadtreeNodes.Count; i++)
            {
                // Neighbours are found by brute force over all node pairs, skipping the root. A
                // same-depth node whose PosX is NodeScale − 1 higher becomes AdjNORTH, lower
                // becomes AdjSOUTH, and the same on PosY gives AdjEAST and AdjWEST; with NodeScale
                // 33 a node at PosX 0 finds its north neighbour at PosX 32. Sides with no such
                // node stay null.
                if (quadtreeNodes[i].NodeDepth > 0)
                {
                    foreach (QuadtreeNode node in quadtreeNodes)
                    {
                        if (node.PosX == quadtreeNodes[i].PosX + quadtreeNodes[i].NodeScale - 1
                            && node.NodeDepth == quadtreeNodes[i].NodeDepth
                            && node.PosY == quadtreeNodes[i].PosY)
                        {
                            quadtreeNodes[i].AdjNORTH = node;
                        }
                        if (node.PosY == quadtreeNodes[i].PosY + quadtreeNodes[i].NodeScale - 1
                           && node.NodeDepth == quadtreeNodes[i].NodeDepth
                           && node.PosX == quadtreeNodes[i].PosX)
                        {
                            quadtreeNodes[i].AdjEAST = node;
                        }
                        if (node.PosX == quadtreeNodes[i].PosX - quadtreeNodes[i].NodeScale + 1
                          && node.NodeDepth == quadtreeNodes[i].NodeDepth
                          && node.PosY == quadtreeNodes[i].PosY)
                        {
                            quadtreeNodes[i].AdjSOUTH = node;
                        }
                        if (node.PosY == quadtreeNodes[i].PosY - quadtreeNodes[i].NodeScale + 1
                            && node.NodeDepth == quadtreeNodes[i].NodeDepth
                            && node.PosX == quadtreeNodes[i].PosX)
                        {
                            quadtreeNodes[i].AdjWEST = node;
                        }
                    }
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            // Cars are re-placed first so the frustum pass below sees each car in its current
            // node.
            updateMovingObjects();
            //the quadtree will be updated only if either cullingOn or lodOn equal true
            if (cullingOn || lodOn)
            {
                for (int i = 0; i < camera.Length; i++)
                {
                    // 75 is the LOD distance factor passed to applyLODDistance. Cameras run one
                    // after another over the same nodes, so node flags left after this loop belong
                    // to the last camera.
                    updateQuadtree(i, camera[i].Position, camera[i].CameraFrustum, 75.0f);
                }
            }
        }

        /// <summary>
        /// Children sit at half-NodeScale offsets: LEFTUP at the parent's position, LEFTDOWN
        /// shifted on PosY, RIGHTUP on PosX, RIGHTDOWN on both.
        /// </summary>
        private void generateQuadtree(QuadtreeNode rootNode)
        {
            rootNode.LEFTUP = new QuadtreeNode(terrHeight, terrWidth, squareNodeSize, scale, terrVertices, rootNode.NodeDepth + 1,
                rootNode.PosX, rootNode.PosY, rootNode);
            rootNode.LEFTUP.PARENT = rootNode;

            quadtreeNodes.Add(rootNode.LEFTUP);

            rootNode.LEFTDOWN = new QuadtreeNode(terrHeight, terrWidth, squareNodeSize, scale, terrVertices, rootNode.NodeDepth + 1,
                rootNode.PosX, rootNode.PosY + rootNode.NodeScale / 2, rootNode);
            rootNode.LEFTDOWN.PARENT = rootNode;

            quadtreeNodes.Add(rootNode.LEFTDOWN);

            rootNode.RIGHTUP = new QuadtreeNode(terrHeight, terrWidth, squareNodeSize, scale, terrVertices, rootNode.NodeDepth + 1,
                rootNode.PosX + rootNode.NodeScale / 2, rootNode.PosY, rootNode);
            rootNode.RIGHTUP.PARENT = rootNode;

            quadtreeNodes.Add(rootNode.RIGHTUP);

            rootNode.RIGHTDOWN = new QuadtreeNode(terrHeight, terrWidth, squareNodeSize, scale, terrVertices, rootNode.NodeDepth + 1,
                rootNode.PosX + rootNode.NodeScale / 2, rootNode.PosY + rootNode.NodeScale / 2, rootNode);
            rootNode.RIGHTDOWN.PARENT = rootNode;

            quadtreeNodes.Add(rootNode.RIGHTDOWN);

            // The test is on the parent, so a node at maxNodeDepth − 1 still gets children that
            // are not split; leaves sit at maxNodeDepth, and depth 4 yields 1 + 4 + 16 + 64 + 256
            // = 341 nodes.
            if (rootNode.NodeDepth < (maxNodeDepth - 1))
            {
                generateQuadtree(rootNode.LEFTUP);
                generateQuadtree(rootNode.LEFTDOWN);
                generateQuadtree(rootNode.RIGHTUP);
                generateQuadtree(rootNode.RIGHTDOWN);
            }
        }

        /// <summary>
        /// Offers the object to a node and, if it fits wholly inside, to all four children; it ends
        /// up in every node on the path that contains it, so an object straddling two children
        /// stays only in their ancestors.
        /// </summary>
        private void addObjectsToQuadtree(QuadtreeNode node, SceneModel sceneObject)
        {
            if (nodeContains(node.BoundBox, sceneObject.BoundingVolume))
            {
                // Leaves have no children, so descent stops at maxNodeDepth.
                if (node.NodeDepth < maxNodeDepth)
                {
                    addObjectsToQuadtree(node.LEFTUP, sceneObject);
                    addObjectsToQuadtree(node.LEFTDOWN, sceneObject);
                    addObjectsToQuadtree(node.RIGHTUP, sceneObject);
                    addObjectsToQuadtree(node.RIGHTDOWN, sceneObject);

                }
                // This runs after the recursion, so a car's QuadNode is the deepest node that
                // contains it, and the car is listed once among the moving objects.
                node.SceneObjects = sceneObject;

                if (sceneObject as Car != null && ((Car)sceneObject).QuadNode == null)
                {
                    ((Car)sceneObject).QuadNode = node;
                    this.dynamicObjects.Add((Car)sceneObject);
                }
            }
        }

        /// <summary>
        /// Full containment only: an object touching a node's border is not inside. Car volumes are
        /// tested by their bounding sphere, AABoundingBox by its box, GBoundingSphere by its
        /// sphere; any other volume type is never inside.
        /// </summary>
        private bool nodeContains(BoundingBox nodeBoundBox, IBoundingVolume objectBV)
        {
            if (objectBV as CarBoundingVolume != null)
            {
                BoundingSphere bs = ((CarBoundingVolume)objectBV).GLBoundSphere.BoundSphere;

                if (nodeBoundBox.Contains(bs) == ContainmentType.Contains)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (objectBV as AABoundingBox != null)
            {
                BoundingBox bb = ((AABoundingBox)objectBV).AABB;

                if (nodeBoundBox.Contains(bb) == ContainmentType.Contains)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (objectBV as GBoundingSphere != null)
            {
                BoundingSphere bs = ((GBoundingSphere)objectBV).BoundSphere;

                if (nodeBoundBox.Contains(bs) == ContainmentType.Contains)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters: LOD refinement skips nodes that culling has just marked.
        /// </summary>
        private void updateQuadtree(int cameraIndex, Vector3 cameraPos, BoundingFrustum cameraFrustum, float LODLevel)
        {
            //Reset all Nodes in the quadtree to BelowLeaf and not culled
            foreach (QuadtreeNode node in quadtreeNodes)
            {
                // Each camera starts from a clean tree, since the previous camera's pass left its
                // own statuses and marks.
                node.Status = NodeStatus.BelowLeaf;
                node.Culled = false;
            }

            //Apply Frustum Culling for current camera
            if (cullingOn)
                applyCameraFrustum(rootNode, cameraFrustum, cameraIndex);

            //Apply Level of Detail for current camera
            if (lodOn)
                applyLODDistance(rootNode, cameraPos, LODLevel);

            //Gather all indices that will be rendered considering level of detail and culling for current camera
            nextIdxToRender = 0;
            collectAllIndicesToRender(rootNode, cameraIndex);
            // currCount holds, for each camera, the number of indices written into its array.
            terrain.currCount[cameraIndex] = nextIdxToRender;
        }

        /// <summary>
        /// A car is re-placed only after its sphere leaves its current node: it is taken out of that
        /// node and the nodes above it, and the search starts again from the root.
        /// </summary>
        private void updateMovingObjects()
        {
            if (dynamicObjects.Count() != 0)
            {
                foreach (Car car in dynamicObjects)
                {
                    // A car still wholly inside its recorded node stays put, even if a deeper node
                    // would now hold it. A null QuadNode means the car fits in no node; it is
                    // retried on every Update.
                    if (car.QuadNode == null || !(car.QuadNode.BoundBox.Contains(((CarBoundingVolume)car.BoundingVolume).GLBoundSphere.BoundSphere) == ContainmentType.Contains))
                    {
                        // Registration put the car in its deepest node and every ancestor, which
                        // is exactly this chain.
                        for (QuadtreeNode node = car.QuadNode; node != null; node = node.PARENT)
                        {
                            node.GetSceneObjects.Remove(car);
                        }
                        car.QuadNode = null;
                        // Searching from the root puts the car back into every node that now
                        // wholly holds it; if none does, QuadNode stays null.
                        updateCarPos(rootNode, car);
                    }
                }
            }
        }

        /// <summary>
        /// Every containing level takes the car, deepest first, and the deepest becomes its QuadNode.
        /// A car outside the node passed in is left untouched.
        /// </summary>
        private void updateCarPos(QuadtreeNode node, Car car)
        {
            if (node.BoundBox.Contains(((CarBoundingVolume)car.BoundingVolume).GLBoundSphere.BoundSphere) == ContainmentType.Contains)
            {
                if (node.NodeDepth < maxNodeDepth)
                {
                    updateCarPos(node.LEFTUP, car);
                    updateCarPos(node.LEFTDOWN, car);
                    updateCarPos(node.RIGHTUP, car);
                    updateCarPos(node.RIGHTDOWN, car);

                }
                node.SceneObjects = car;
                if (car.QuadNode == null)
                {
                    car.QuadNode = node;
                }
            }
        }

        /// <summary>
        /// Walks only non-culled nodes; each leaf appends its index list at the running offset, in
        /// LEFTUP, LEFTDOWN, RIGHTUP, RIGHTDOWN order. Two visible leaves of 384 indices each leave
        /// nextIdxToRender at 768. The camera's array must hold every leaf's indices at once, or
        /// Array.Copy throws.
        /// </summary>
        private void collectAllIndicesToRender(QuadtreeNode node, int cameraIndex)
        {
            // A culled node drops its whole subtree, so none of its leaves add indices.
            if (!node.Culled)
            {
                if (node.NodeDepth < maxNodeDepth)
                {
                    collectAllIndicesToRender(node.LEFTUP, cameraIndex);
                    collectAllIndicesToRender(node.LEFTDOWN, cameraIndex);
                    collectAllIndicesToRender(node.RIGHTUP, cameraIndex);
                    collectAllIndicesToRender(node.RIGHTDOWN, cameraIndex);
                }
                else
                {
                    if (lodOn)
                    {
                        int nodeIndexCount = node.NodeIndices.Length;
                        Array.Copy(node.NodeIndices, 0, terrain.meshQuadIndices[cameraIndex], nextIdxToRender, nodeIndexCount);
                        nextIdxToRender += nodeIndexCount;
                    }
                    else
                    {
                        int nodeIndexCount = node.NodeIndicesAll.Length;
                        Array.Copy(node.NodeIndicesAll, 0, terrain.meshQuadIndices[cameraIndex], nextIdxToRender, nodeIndexCount);
                        nextIdxToRender += nodeIndexCount;
                    }
                }
            }
        }

        /// <summary>
        /// Refines only non-culled inner nodes. A node is first marked Leaf and becomes AboveLeaf
        /// if the camera is close enough to any child, which is then refined in turn; children
        /// never reached keep BelowLeaf from the reset.
        /// </summary>
        private void applyLODDistance(QuadtreeNode node, Vector3 cameraPos, float LODLevel)
        {
            if (!node.Culled)
                if (node.NodeDepth < maxNodeDepth)
                {
                    //Calculate the distance from the middle point of currently processing node to the camera
                    Vector3 middlePoint = new Vector3(
                        (node.PosX + node.NodeScale / 2) * scale,
                        (node.NodeScale / 2) * scale,
                        (node.PosY + node.NodeScale / 2) * scale);

                    // The middle point maps PosX to world X and PosY to world Z, each scaled by
                    // the cell size, with half the node width as its height. Squared distance is
                    // compared with squared thresholds, so no square root is taken.
                    node.DistanceFromCam = Vector3.DistanceSquared(cameraPos, middlePoint);
                    node.Status = NodeStatus.Leaf;

                    // Each child's threshold is its width in world units times LODLevel: NodeScale
                    // 9, scale 2 and LODLevel 75 give 1350, squared 1822500, so a node centre 1000
                    // units away (1000000) is refined.
                    float lodValLeftUp = node.LEFTUP.NodeScale * scale *LODLevel;
                    float lodValLeftDown = node.LEFTDOWN.NodeScale * scale * LODLevel;
                    float lodValRightUp = node.RIGHTUP.NodeScale * scale * LODLevel;
                    float lodValRightDown = node.RIGHTDOWN.NodeScale * scale * LODLevel;

                    lodValLeftUp *= lodValLeftUp;
                    lodValLeftDown *= lodValLeftDown;
                    lodValRightUp *= lodValRightUp;
                    lodValRightDown *= lodValRightDown;

                    // The four tests are independent, so several children can be refined; when the
                    // children have equal NodeScale, all four tests agree.
                    if (node.DistanceFromCam < lodValLeftUp)
                    {
                        node.Status = NodeStatus.AboveLeaf;
                        applyLODDistance(node.LEFTUP, cameraPos, LODLevel);
                    }
                    if (node.DistanceFromCam < lodValLeftDown)
                    {
                        node.Status = NodeStatus.AboveLeaf;
                        applyLODDistance(node.LEFTDOWN, cameraPos, LODLevel);
                    }
                    if (node.DistanceFromCam < lodValRightUp)
                    {
                        node.Status = NodeStatus.AboveLeaf;
                        applyLODDistance(node.RIGHTUP, cameraPos, LODLevel);
                    }
                    if (node.DistanceFromCam < lodValRightDown)
                    {
                        node.Status = NodeStatus.AboveLeaf;
                        applyLODDistance(node.RIGHTDOWN, cameraPos, LODLevel);
                    }
                }
        }

        /// <summary>
        /// Tests each inner node's box against the frustum, using BoundBoxLOD when LOD is on. A
        /// visible node clears the flag of each object it holds and goes on to its children; a
        /// hidden node marks itself and its objects culled and stops. Parents run before children,
        /// so the deepest tested node holding an object sets its final flag. Leaves are never
        /// tested and stay unculled from the reset, so culling is decided at depth maxNodeDepth −
        /// 1.
        /// </summary>
        private void applyCameraFrustum(QuadtreeNode node, BoundingFrustum cameraFrustum, int cameraIndex)
        {
            if (node.NodeDepth < maxNodeDepth)
            {
                BoundingBox  nodeBox = (lodOn) ? node.BoundBoxLOD : node.BoundBox;
                //First check if the node consisting all the childnodes is intersecting the frustum. if no then, none of child nodes will not be intersecting the frustum so nothing is to be rendered
                //if yes, continue to narrow down
                if (cameraFrustum.Intersects(nodeBox))
                {
                    node.Culled = false;
                    foreach(SceneModel o in node.GetSceneObjects)
                    {
                        o.Culled[cameraIndex] = false;
                    }
                    applyCameraFrustum(node.LEFTUP, cameraFrustum, cameraIndex);
                    applyCameraFrustum(node.LEFTDOWN, cameraFrustum, cameraIndex);
                    applyCameraFrustum(node.RIGHTUP, cameraFrustum, cameraIndex);
                    applyCameraFrustum(node.RIGHTDOWN, cameraFrustum, cameraIndex);

                }
                else
                {
                    node.Culled = true;
                    foreach (SceneModel o in node.GetSceneObjects)
                    {
                        o.Culled[cameraIndex] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Picks a stitch pattern for each Leaf node from the neighbours whose Status compares
        /// below Leaf. North is checked before south and gives the first letter; east is checked
        /// before west and gives the second, so finer neighbours north and east give NE, and none
        /// give NONE.
        /// </summary>
        private void applyStitching()
        {
            foreach (QuadtreeNode node in quadtreeNodes)
            {
                if (node.Status == NodeStatus.Leaf)
                {
                    // With all four neighbours present, culled neighbours are ignored as well.
                    if ((node.AdjNORTH != null && node.AdjSOUTH != null && node.AdjEAST != null && node.AdjWEST != null))
                    {
                        // Finer north and west neighbours with east not finer give NW.
                        if (node.AdjNORTH.Status < NodeStatus.Leaf && !node.AdjNORTH.Culled)
                        {
                            if (node.AdjEAST.Status < NodeStatus.Leaf && !node.AdjEAST.Culled)
                                node.StitchedIdx = TerrainStitching.NE;
                            else if (node.AdjWEST.Status < NodeStatus.Leaf && !node.AdjWEST.Culled)
                                node.StitchedIdx = TerrainStitching.NW;
                            else
                                node.StitchedIdx = TerrainStitching.N;
                        }
                        else if (node.AdjSOUTH.Status < NodeStatus.Leaf && !node.AdjSOUTH.Culled)
                        {
                            if (node.AdjEAST.Status < NodeStatus.Leaf && !node.AdjEAST.Culled)
                                node.StitchedIdx = TerrainStitching.SE;
                            else if (node.AdjWEST.Status < NodeStatus.Leaf && !node.AdjWEST.Culled)
                            {
                                node.StitchedIdx = TerrainStitching.SW;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.S;
                        }
                        else if (node.AdjEAST.Status < NodeStatus.Leaf && !node.AdjEAST.Culled)
                            node.StitchedIdx = TerrainStitching.E;
                        else if (node.AdjWEST.Status < NodeStatus.Leaf && !node.AdjWEST.Culled)
                            node.StitchedIdx = TerrainStitching.W;
                        else
                            node.StitchedIdx = TerrainStitching.NONE;
                    }
                    else if (node.AdjNORTH == null)
                    {
                        // In this branch the node has no north neighbour; the same priorities hold
                        // over the sides that exist, and culling is not checked.
                        if (node.AdjEAST == null)
                        {
                            if (node.AdjSOUTH == null)
                            {
                                if (node.AdjWEST == null)
                                {
                                    node.StitchedIdx = TerrainStitching.NONE;
                                }
                            }
                            else if (node.AdjWEST != null)
                            {
                                if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                                {
                                    if (node.AdjWEST.Status < NodeStatus.Leaf)
                                    {
                                        node.StitchedIdx = TerrainStitching.SW;
                                    }
                                    else
                                        node.StitchedIdx = TerrainStitching.S;
                                }
                                else if (node.AdjWEST.Status < NodeStatus.Leaf)
                                {
                                    node.StitchedIdx = TerrainStitching.W;
                                }
                                else
                                    node.StitchedIdx = TerrainStitching.NONE;
                            }
                        }
                        else if (node.AdjWEST == null)
                        {
                            if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                            {
                                if (node.AdjEAST.Status < NodeStatus.Leaf)
                                {
                                    node.StitchedIdx = TerrainStitching.SE;
                                }
                                else
                                    node.StitchedIdx = TerrainStitching.S;
                            }
                            else if (node.AdjEAST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.E;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.NONE;
                        }
                        else if(node.AdjSOUTH.Status < NodeStatus.Leaf)
                        {
                            if (node.AdjEAST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.SE;
                            }
                            else if (node.AdjWEST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.SW;
                            }

                            else
                                node.StitchedIdx = TerrainStitching.S;
                        }
                        else if (node.AdjEAST.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.E;
                        }
                        else if (node.AdjWEST.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.W;
                        }
                        else
                            node.StitchedIdx = TerrainStitching.NONE;
                    }
                    else if (node.AdjSOUTH == null)
                    {
                        // No south neighbour: north leads when finer, then east, then west.
                        if (node.AdjEAST == null)
                        {
                            if (node.AdjNORTH.Status < NodeStatus.Leaf)
                            {
                                if (node.AdjWEST.Status < NodeStatus.Leaf)
                                {
                                    node.StitchedIdx = TerrainStitching.NW;
                                }
                                else
                                    node.StitchedIdx = TerrainStitching.N;
                            }
                            else if (node.AdjWEST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.W;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.NONE;
                        }
                        else if (node.AdjWEST == null)
                        {
                            if (node.AdjNORTH.Status < NodeStatus.Leaf)
                            {
                                if (node.AdjEAST.Status < NodeStatus.Leaf)
                                {
                                    node.StitchedIdx = TerrainStitching.NE;
                                }
                                else
                                    node.StitchedIdx = TerrainStitching.N;
                            }
                            else if (node.AdjEAST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.E;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.NONE;
                        }
                        else if (node.AdjNORTH.Status < NodeStatus.Leaf)
                        {
                            if (node.AdjEAST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.NE;
                            }
                            else if (node.AdjWEST.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.NW;
                            }

                            else
                                node.StitchedIdx = TerrainStitching.N;
                        }
                        else if (node.AdjEAST.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.E;
                        }
                        else if (node.AdjWEST.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.W;
                        }
                        else
                            node.StitchedIdx = TerrainStitching.NONE;
                    }
                    else if (node.AdjEAST == null)
                    {
                        // No east neighbour: west is tested first, paired with north or south.
                        if (node.AdjWEST.Status < NodeStatus.Leaf)
                        {
                            if (node.AdjNORTH.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.NW;
                            }
                            else if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.SW;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.W;
                        }
                        else if (node.AdjNORTH.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.N;
                        }
                        else if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.S;
                        }
                        else
                            node.StitchedIdx = TerrainStitching.NONE;
                    }
                    else if (node.AdjWEST == null)
                    {
                        // No west neighbour: east is tested first, paired with north or south.
                        if (node.AdjEAST.Status < NodeStatus.Leaf)
                        {
                            if (node.AdjNORTH.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.NE;
                            }
                            else if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                            {
                                node.StitchedIdx = TerrainStitching.SE;
                            }
                            else
                                node.StitchedIdx = TerrainStitching.E;
                        }
                        else if (node.AdjNORTH.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.N;
                        }
                        else if (node.AdjSOUTH.Status < NodeStatus.Leaf)
                        {
                            node.StitchedIdx = TerrainStitching.S;
                        }
                        else
                            node.StitchedIdx = TerrainStitching.NONE;
                    }
                }
            }
        }
        /// <summary>
        /// Orders nodes nearest first by squared camera distance, folding the CompareTo sign to −1,
        /// 0 or 1.
        /// </summary>
        private static int compareNodesByDistance(QuadtreeNode node1, QuadtreeNode node2)
        {
            int res = node1.DistanceFromCam.CompareTo(node2.DistanceFromCam);
            if (res < 0)
                return -1;
            if (res > 0)
                return 1;

            return 0;
        }

        //This method is for debugging purpose
        //To Draw the Quadtree
        public void DrawQuadtree(GraphicsDevice device, Camera camera, Color color, int fromNodeDepth, int toNodeDepth)
        {
            //Draw all Nodes in the quadtree based on their node depth
            foreach (QuadtreeNode node in quadtreeNodes)
            {
                // Culled reflects the last camera updated, which need not be the camera passed
                // here.
                if (!node.Culled)
                {
                    // Depth range is inclusive at both ends; BoundBox is drawn, not BoundBoxLOD,
                    // even with LOD on.
                    if (node.NodeDepth >= fromNodeDepth && node.NodeDepth <= toNodeDepth)
                    {
                        BoundingBox nodeBox = node.BoundBox;
                        BoundingVolumeHelper.DrawBoundingVolume(device, camera, nodeBox, color);
                    }
                }
            }
        }
    }
}
