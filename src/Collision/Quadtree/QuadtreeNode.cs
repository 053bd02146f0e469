/*
 * Builds one node of a terrain quadtree over a grid of VertexTerrain vertices, where the vertex at
 * column x and row y is read as x + y * mapHeight. The constructor works out the node's width in
 * vertices and its sampling step from its depth. It then builds two index sets: a full-resolution
 * triangle list with its bounding box, and nine reduced-resolution lists with a second box, one of
 * which NodeIndices returns according to StitchedIdx. Parent, child and neighbour links, status,
 * culling flag and camera distance are plain settable state for whatever builds and walks the
 * tree. Scene models are attached by assigning SceneObjects.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AlienRacer1.Core.Models;
using AlienRacer1.Helper;


namespace AlienRacer1.Collision.Quadtree
{
    public class QuadtreeNode
    {
        private QuadtreeNode parent;
        #region Children
        /// <summary>
        /// Child quadrants are null after construction; the code that builds the tree assigns them
        /// through LEFTUP, RIGHTUP, LEFTDOWN and RIGHTDOWN.
        /// </summary>
        private QuadtreeNode leftUp, //NW
            rightUp, //NE
            leftDown,//SW
            rightDown;//SE
        #endregion
        /// <summary>
        /// Starts as NodeStatus.BelowLeaf and changes only through the Status setter.
        /// </summary>
        private NodeStatus status;
        /// <summary>
        /// Grid column and row of the node's first vertex; every index in this class is built from
        /// them.
        /// </summary>
        private int posX, posY;
        /// <summary>
        /// nodeLevel is 2^nodeDepth, the number of nodes per side at this depth; stepSize is the
        /// grid spacing between the vertices the reduced mesh keeps.
        /// </summary>
        private int nodeDepth, nodeLevel, stepSize;

        /// <summary>
        /// Nine reduced-resolution index lists, one per stitching variant, picked by stitchedSides.
        /// </summary>
        private int[][] nodeIndices;
        /// <summary>
        /// Full-resolution triangle list with six indices, two triangles, for each grid cell of the
        /// node.
        /// </summary>
        private int[] nodeIndicesAll;
        /// <summary>
        /// Largest index count among the nine variants, tracked while they are built.
        /// </summary>
        private int numberOfIndices;
        /// <summary>
        /// Box of the full-resolution mesh: X and Z from the node's corners, heights from every
        /// vertex in it.
        /// </summary>
        private BoundingBox boundBox;
        /// <summary>
        /// Box of the reduced mesh, whose heights come only from the sampled vertices.
        /// </summary>
        private BoundingBox boundBoxLOD;
        private Boolean culled;
        private List<SceneModel> sceneObjects;
        private float distanceFromCamera;
        /// <summary>
        /// Vertices per side of the node, counting both edges.
        /// </summary>
        private int nodeScale;
        private int stitchedSides;

        /// <summary>
        /// Same-level neighbours, null until set through AdjNORTH, AdjSOUTH, AdjEAST and AdjWEST.
        /// </summary>
        QuadtreeNode adjacentNorthQuad, adjacentSouthQuad, adjacentEastQuad, adjacentWestQuad;

        #region Constructor
        public QuadtreeNode(int mapHeight, int mapWidth, int squareNodeSize, float terrScale, VertexTerrain[] vertices,
                       int nodeDepth, int nodePosX, int nodePosY, QuadtreeNode parent)
        {
            this.parent = parent;

            this.posX = nodePosX;
            this.posY = nodePosY;

            this.nodeDepth = nodeDepth;

            this.leftUp = null;
            this.rightUp = null;
            this.leftDown = null;
            this.rightDown = null;

            adjacentNorthQuad = null;
            adjacentSouthQuad = null;
            adjacentEastQuad = null;
            adjacentWestQuad = null;

            // Example: mapHeight 257, nodeDepth 2 and squareNodeSize 17 give nodeLevel 4,
            // nodeScale 256 / 4 + 1 = 65 and stepSize 64 / 16 = 4, so the reduced mesh keeps 17
            // vertices per side. squareNodeSize must be at least 2 and no more than nodeScale, so
            // stepSize is at least 1. Otherwise the integer division throws, or the LOD loops
            // never advance.
            this.nodeLevel = (int)Math.Pow(2, nodeDepth);
            this.nodeScale = (mapHeight - 1) / this.nodeLevel + 1;
            this.stepSize = (nodeScale - 1) / (squareNodeSize - 1);
            this.status = NodeStatus.BelowLeaf;
            this.culled = false;

            this.sceneObjects = new List<SceneModel>();

            // Both builders read nodeScale, stepSize and the position, so these must be assigned
            // before the builders run.
            this.initializeIndicesWithoutLOD(mapHeight, mapWidth, vertices);
            this.initializeIndicesWithLOD(mapHeight, mapWidth, vertices);
        }

        #endregion

        #region Properties
        public QuadtreeNode PARENT
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        public QuadtreeNode LEFTUP
        {
            get
            {
                return leftUp;
            }
            set
            {
                leftUp = value;
            }
        }
        public QuadtreeNode RIGHTUP
        {
            get
            {
                return rightUp;
            }
            set
            {
                rightUp = value;
            }
        }
        public QuadtreeNode LEFTDOWN
        {
            get
            {
                return leftDown;
            }
            set
            {
                leftDown = value;
            }
        }
        public QuadtreeNode RIGHTDOWN
        {
            get
            {
                return rightDown;
            }
            set
            {
                rightDown = value;
            }
        }
        public int NodeDepth
        {
            get { return this.nodeDepth; }
        }
        public int PosX
        {
            get { return this.posX; }
        }
        public int PosY
        {
            get { return this.posY; }
        }
        public int NodeScale
        {
            get { return this.nodeScale; }
        }
        public QuadtreeNode AdjNORTH
        {
            get { return this.adjacentNorthQuad; }
            set { this.adjacentNorthQuad = value; }
        }
        public QuadtreeNode AdjSOUTH
        {
            get { return this.adjacentSouthQuad; }
            set { this.adjacentSouthQuad = value; }
        }
        public QuadtreeNode AdjWEST
        {
            get { return this.adjacentWestQuad; }
            set { this.adjacentWestQuad = value; }
        }
        public QuadtreeNode AdjEAST
        {
            get { return this.adjacentEastQuad; }
            set { this.adjacentEastQuad = value; }
        }
        public float DistanceFromCam
        {
            get { return this.distanceFromCamera; }
            set { this.distanceFromCamera = value; }
        }
        public NodeStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
        public Boolean Culled
        {
            get { return this.culled; }
            set { this.culled = value; }
        }
        public BoundingBox BoundBox
        {
            get { return this.boundBox; }
        }
        public BoundingBox BoundBoxLOD
        {
            get { return this.boundBoxLOD; }
        }
        /// <summary>
        /// Callers set this to choose which of the nine prebuilt lists NodeIndices hands out; after
        /// construction it holds TerrainStitching.NONE.
        /// </summary>
        public int StitchedIdx
        {
            get { return this.stitchedSides; }
            set { this.stitchedSides = value; }
        }
        public int[] NodeIndices
        {
            // stitchedSides picks one of the nine variants built in initializeIndicesWithLOD, so it
            // must stay in 0..8 or this getter throws.
            get { return nodeIndices[stitchedSides]; }
        }
        public int[] NodeIndicesAll
        {
            get { return nodeIndicesAll; }
        }
        /*sceneModels in my scene model array*/
        public SceneModel SceneObjects
        {
            // Assigning appends the model and never replaces one. There is no getter, so models
            // are read back through GetSceneObjects.
            set
            {
                sceneObjects.Add(value);
            }
        }
        /// <summary>
        /// Returns the node's own list rather than a copy, so a caller's changes to it show up in
        /// the node.
        /// </summary>
        public List<SceneModel> GetSceneObjects
        {
            get { return sceneObjects; }
        }
        #endregion

        #region Index Buffer Generation

        /* create mesh indices*/
        private void initializeIndicesWithoutLOD(int mapHeight, int mapWidth, VertexTerrain[] vertices)
        {
            //set lenght
            nodeIndicesAll = new int[(nodeScale - 1) * (nodeScale - 1) * 2 * 3];

            // Emits every cell at full resolution, then bounds the node. nodeScale must be at
            // least 2: with 1 the array is empty, and nodeIndicesAll[0] below throws.
            int idx = 0;
            // Both extremes start at 0, so the box always reaches height 0, even when every vertex
            // lies above or below it.
            float minHeight = 0.0f;
            float maxHeight = 0.0f;

            // Covers nodeScale - 1 rows and columns of cells, e.g. 64 x 64 cells and 24576 indices
            // for nodeScale 65.
            for (int i = posY; i < posY + (nodeScale - 1); i++)
            {
                for (int j = posX; j < posX + (nodeScale - 1); j++)
                {
                    // Index of the cell's top-left vertex. val + 1 is top-right, val + mapWidth
                    // bottom-left and val + mapWidth + 1 bottom-right.
                    int val = j + i * mapHeight;

                    //set values
                    nodeIndicesAll[idx++] = val;
                    // The two triangles share the diagonal from top-left to bottom-right.
                    nodeIndicesAll[idx++] = val + 1;
                    nodeIndicesAll[idx++] = val + mapWidth + 1;
                    nodeIndicesAll[idx++] = val + mapWidth + 1;
                    nodeIndicesAll[idx++] = val + mapWidth;
                    nodeIndicesAll[idx++] = val;

                    //find height min and max over the cell's four corners
                    for (int k = idx - 6; k < idx; k++)
                    {
                        // Reads the height at each of the six indices just written, so all four
                        // corners of each cell feed the node-wide extremes.
                        minHeight = MathHelper.Min(minHeight, vertices[nodeIndicesAll[k]].Position.Y);
                        maxHeight = MathHelper.Max(maxHeight, vertices[nodeIndicesAll[k]].Position.Y);
                    }
                }
            }

            // X and Z come from the first index and from index Length - 3. That index is the
            // bottom-right corner of the last cell, the node's far corner. Only Y is replaced by
            // the measured range.
            Vector3 boundMin = vertices[nodeIndicesAll[0]].Position;
            Vector3 boundMax = vertices[nodeIndicesAll[nodeIndicesAll.Length - 3]].Position;
            boundMin.Y = minHeight;
            boundMax.Y = maxHeight;
            this.boundBox = new BoundingBox(boundMin, boundMax);
        }

        private void initializeIndicesWithLOD(int mapHeight, int mapWidth, VertexTerrain[] vertices)
        {
            // These start values mean the box's lower height is at most 10000 and its upper height
            // at least 0.
            float nodeMinHeight = 10000;
            float nodeMaxHeight = 0;
            stitchedSides = TerrainStitching.NONE;

            //different Indices needed for stitching
            nodeIndices = new int[9][];

            //add original first one
            for (int q = 0; q < 9; q++)
            {
                // Per-pass state: whether a run of merged cells is open, the column where it
                // began, and the normal the next cell must match. currentNormal starts as the zero
                // vector, so a pass's first cell goes to the single-cell branch unless its normals
                // are zero.
                List<int> nodeIndicesInstance = new List<int>();
                Boolean startTriangleStrip = false;
                int lastX = 0;
                Vector3 currentNormal = new Vector3();

                // Visits every stepSize-th vertex as a cell corner. For nodeScale 65 and stepSize
                // 4, i and j take offsets 0, 4, …, 60, giving 16 cells per side whose far corners
                // land on the node's last row and column.
                for (int i = posY; i < posY + (nodeScale - 1 - stepSize + 1); i += stepSize)
                {
                    for (int j = posX; j < posX + (nodeScale - 1 - stepSize + 1); j += stepSize)
                    {
                        // Skips cells whose far corner, stepSize further along, would lie past the
                        // map bounds.
                        if (i < mapWidth - stepSize && j < mapHeight - stepSize)
                        {
                            bool equalNormal = false;

                            // Heights are sampled only at each cell's first corner, and the same
                            // samples are revisited in all nine passes.
                            if (vertices[j + i * mapHeight].Position.Y > nodeMaxHeight)
                                nodeMaxHeight = vertices[j + i * mapHeight].Position.Y;
                            if (vertices[j + i * mapHeight].Position.Y < nodeMinHeight)
                                nodeMinHeight = vertices[j + i * mapHeight].Position.Y;

                            //default mesh -> no stitching
                            if (q == TerrainStitching.NONE)
                            {
                                // equalNormal is set only for the TerrainStitching.NONE pass, and
                                // everything below runs under it.
                                equalNormal = true;
                                stitchedSides = TerrainStitching.NONE;
                            }
                            if (equalNormal)
                            {
                                // normalLeft and normalRight are the normals at the cell's
                                // top-left and bottom-left corners. rightUp and rightDown are the
                                // unit directions of its top and bottom edges.
                                Vector3 normalLeft = vertices[j + (i) * mapHeight].Normal;
                                Vector3 normalRight = vertices[j + (i + stepSize) * mapHeight].Normal;
                                Vector3 leftUp = vertices[Math.Abs(j + (i) * mapHeight)].Position;
                                Vector3 leftDown = vertices[Math.Abs(j + (i + stepSize) * mapHeight)].Position;
                                Vector3 rightUp = vertices[Math.Abs(j + stepSize + (i) * mapHeight)].Position - leftUp;
                                rightUp.Normalize();
                                Vector3 rightDown = vertices[Math.Abs(j + stepSize + (i + stepSize) * mapHeight)].Position - leftDown;
                                rightDown.Normalize();
                                // Normal × Z is perpendicular to both the normal and Z; for an
                                // upward normal (0, 1, 0) it is (1, 0, 0). A normal along Z makes
                                // the cross product zero, and normalizing zero gives NaN
                                // components.
                                Vector3 triCrossUp = Vector3.Cross(normalLeft, Vector3.UnitZ);
                                triCrossUp.Normalize();
                                Vector3 triCrossDown = Vector3.Cross(normalRight, Vector3.UnitZ);
                                triCrossDown.Normalize();

                                // A cell extends the run when three things hold. Both left corners
                                // carry exactly the run's normal. Both horizontal edges point
                                // exactly along normal × Z, or along +X when that product is NaN.
                                // j lies before the row's last two cells. With nodeScale 65 and
                                // stepSize 4 that bound is j < posX + 56, so cells at posX + 56
                                // and + 60 always fail, and a run opened in a row closes within
                                // it.
                                if ((currentNormal == normalLeft && currentNormal == normalRight && rightUp == triCrossUp && rightDown == triCrossDown && j < posX + (nodeScale - 1 - stepSize * 2))
                                    || (currentNormal == normalLeft && currentNormal == normalRight && float.IsNaN(triCrossUp.Z) && rightUp.X == 1 && rightDown.X == 1 && j < posX + (nodeScale - 1 - stepSize * 2)))
                                {
                                    // Opening a run records the starting column. It takes the
                                    // normal at the cell's top-right corner as the one later cells
                                    // must match. Matching cells add no indices.
                                    if (!startTriangleStrip)
                                    {
                                        startTriangleStrip = true;
                                        lastX = j;
                                        currentNormal = vertices[j + i * mapHeight + stepSize].Normal;
                                    }
                                }
                                else
                                {
                                    if (startTriangleStrip)
                                    {
                                        // Closing a run at column j emits one quad from lastX to j
                                        // - stepSize, then the current cell with its own diagonal,
                                        // then the cell from j - stepSize to j. Example with
                                        // stepSize 4, lastX 8 and closing at j 20: a quad over
                                        // 8–16, the cell 20–24 and the cell 16–20, covering 8 to
                                        // 24 with no gap.
                                        startTriangleStrip = false;

                                        nodeIndicesInstance.Add(Math.Abs(lastX + (i) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + (i) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs((lastX) + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(lastX + (i) * mapHeight));

                                        VertexTerrain v1 = vertices[Math.Abs(j + (i) * mapHeight)];
                                        VertexTerrain v2 = vertices[Math.Abs(j + stepSize + (i) * mapHeight)];
                                        VertexTerrain v3 = vertices[Math.Abs(j + (i + stepSize) * mapHeight)];
                                        VertexTerrain v4 = vertices[Math.Abs(j + stepSize + (i + stepSize) * mapHeight)];

                                        //find smoother triangle strip order
                                        float heightDiffTrans1 = Math.Abs(v1.Position.Y - v4.Position.Y);
                                        // Splits the cell along the diagonal with the smaller
                                        // height change: v1–v4 runs top-left to bottom-right,
                                        // v2–v3 top-right to bottom-left. For heights v1 0, v4 1,
                                        // v2 5 and v3 0 the differences are 1 and 5, so the first
                                        // branch cuts along v1–v4.
                                        float heightDiffTrans2 = Math.Abs(v2.Position.Y - v3.Position.Y);
                                        if (heightDiffTrans1 < heightDiffTrans2)
                                        {
                                            //first triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));

                                            //second triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));
                                        }
                                        else
                                        {
                                            //first triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));

                                            //second triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));
                                        }

                                        // The cell just before j always uses the bottom-left to
                                        // top-right diagonal; j - stepSize + stepSize is simply
                                        // column j.
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + stepSize + i * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + i * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + stepSize + (i + stepSize) * mapHeight));
                                        nodeIndicesInstance.Add(Math.Abs(j - stepSize + stepSize + i * mapHeight));

                                        // The next cell is compared against the normal at this
                                        // cell's top-right corner, which is also the next cell's
                                        // top-left.
                                        currentNormal = vertices[j + i * mapHeight + stepSize].Normal;
                                    }
                                    else
                                    {
                                        // Outside a run, the cell is emitted on its own with the
                                        // same diagonal choice as above, and its top-right normal
                                        // becomes the one to match.
                                        currentNormal = vertices[j + i * mapHeight + stepSize].Normal;

                                        VertexTerrain v1 = vertices[Math.Abs((j + (i) * mapHeight))];
                                        VertexTerrain v2 = vertices[Math.Abs((j + stepSize + (i) * mapHeight))];
                                        VertexTerrain v3 = vertices[Math.Abs((j + (i + stepSize) * mapHeight))];
                                        VertexTerrain v4 = vertices[Math.Abs((j + stepSize + (i + stepSize) * mapHeight))];

                                        //find smoother triangle strip order
                                        float heightDiffTrans1 = Math.Abs(v1.Position.Y - v4.Position.Y);
                                        float heightDiffTrans2 = Math.Abs(v2.Position.Y - v3.Position.Y);
                                        if (heightDiffTrans1 < heightDiffTrans2)
                                        {
                                            //first triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));

                                            //second triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));
                                        }
                                        else
                                        {
                                            //first triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + i * mapHeight));

                                            //second triangle
                                            nodeIndicesInstance.Add(Math.Abs(j + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + (i + stepSize) * mapHeight));
                                            nodeIndicesInstance.Add(Math.Abs(j + stepSize + i * mapHeight));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                nodeIndices[q] = new int[nodeIndicesInstance.Count];
                // After all nine passes, numberOfIndices holds the largest count among the
                // variants.
                if (numberOfIndices < nodeIndicesInstance.Count) numberOfIndices = nodeIndicesInstance.Count;

                nodeIndices[q] = nodeIndicesInstance.ToArray();

            }

            // Corner vertices of the node: its first vertex, and the vertex nodeScale - 1 further
            // along both axes, e.g. posX + 64 and posY + 64 for nodeScale 65.
            int beginIdx = posX + (posY * mapHeight);
            int endIdx = posX + (nodeScale - 1) + ((posY + nodeScale - 1) * mapHeight);

            // X and Z span the node's corners, while Y uses the heights sampled during the passes.
            Vector3 minVector = new Vector3(vertices[beginIdx].Position.X, nodeMinHeight, vertices[beginIdx].Position.Z);
            Vector3 maxVector = new Vector3(vertices[endIdx].Position.X, nodeMaxHeight, vertices[endIdx].Position.Z);

            this.boundBoxLOD = new BoundingBox(minVector, maxVector);
        }

        #endregion

    }
}
