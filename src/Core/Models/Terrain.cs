/*
 * Builds a heightfield mesh with one vertex per height-map pixel, taking each height from the red
 * channel, and uploads it to vertex and 32-bit index buffers. It draws the mesh through the shared
 * Shader with the camera picked by the current player. A second map of colored areas classifies
 * positions, and height queries interpolate height and normal inside one grid triangle. Initialize
 * must fetch the camera array before base.Initialize runs LoadContent, because mesh generation
 * sizes per-camera arrays from it. Queries return the sentinel height or Inavlid until LoadContent
 * has filled the maps.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using AlienRacer1.Core.Models;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Collision;
using AlienRacer1.Core;
using AlienRacer1.Helper;
using AlienRacer1.Core.Effects;

namespace AlienRacer1.Core.Models
{
    /// <summary>
    /// render terrain
    /// </summary>
    public class Terrain : SceneModel
    {
        /// <summary>
        /// Result of checkTerrainArea. Inavlid covers positions off the grid, an unloaded area map
        /// and corner colors that fit no rule.
        /// </summary>
        public enum TerrainArea
        {
            Inavlid,
            Restricted,
            Circuit,
            SpeedUp,
        }


        #region fields
        /// <summary>
        /// Sent to the shader's specularPower parameter on every draw.
        /// </summary>
        float specPower = 0.3f;
        /// <summary>
        /// dateinamen der heightmap
        /// </summary>
        private string heightMapFile;
        /// <summary>
        /// Content asset name of the area map. Its pixels are indexed with the height map's width,
        /// so it must have at least the height map's dimensions.
        /// </summary>
        private string heightAreaMap;
        /// <summary>
        /// dateinamen der textur auf der Mesh
        /// </summary>
        private string[] texFile;
        /// <summary>
        /// textur von level einlesen
        /// </summary>
        private Color[] heightMap;
        /// <summary>
        /// vertexbuffer
        /// </summary>
        private VertexBuffer vertexBuff;
        /// <summary>
        /// indexbuffer
        /// </summary>
        private IndexBuffer indexBuff;
        /// <summary>
        /// vertexdeklaration
        /// </summary>
        private VertexDeclaration vDecl;
        /// <summary>
        /// vertices
        /// </summary>
        private VertexTerrain[] meshVert;
        /// <summary>
        /// indizes
        /// </summary>
        private int[] meshIndices;

        /// <summary>
        /// One index array per camera, each sized for the full triangle list. When the default
        /// buffer is switched off, DrawTerrain draws the entry for the current player and derives
        /// the triangle count from the array length.
        /// </summary>
        public int[][] meshQuadIndices;

        /// <summary>
        /// One counter per camera, allocated next to meshQuadIndices.
        /// </summary>
        public int[] currCount;
        /// <summary>
        /// mesh x-größe
        /// </summary>
        private int vXCount;
        /// <summary>
        /// mesh z-größe
        /// </summary>
        private int vZCount;
        /// <summary>
        /// Abstand zweier vertices in Metern
        /// </summary>
        private float terrBlockSize;
        /// <summary>
        /// höhe des Terrains
        /// </summary>
        private float terrHeight;
        /// <summary>
        /// halbe mesh-breite
        /// </summary>
        private float meshWidthHalf;
        /// <summary>
        /// halbe mesh-tiefe
        /// </summary>
        private float meshDepthHalf;
        /// <summary>
        /// textur
        /// </summary>
        private Texture2D[] texturen = new Texture2D[5];
        /// <summary>
        /// Bound to the shader's texture parameter on every draw.
        /// </summary>
        private Texture2D terrTex;
        /// <summary>
        /// Tiling factors for the four terrain layers, chosen in LoadContent.
        /// </summary>
        private Vector2[] UVTiles = new Vector2[4];

        /// <summary>
        /// kamera
        /// </summary>
        private Camera[] texCams;
        /// <summary>
        /// matrizen
        /// </summary>
        private Matrix worldMatrix;
        /// <summary>
        /// position des objektes
        /// </summary>
        private Vector3 transl;
        /// <summary>
        /// Taken from the game services in Initialize. Draw sets its technique again on every
        /// frame.
        /// </summary>
        private Shader effect;
        /// <summary>
        /// Refreshed from GameProperties only in the normal pass, so during a shadow-map pass it
        /// keeps its last value.
        /// </summary>
        private Texture2D shadowMap;
        /// <summary>
        /// Both start at 0 in the constructor and are only widened while vertices are built, so the
        /// reported range always includes 0.
        /// </summary>
        private float minpos;
        private float maxpos;
        /// <summary>
        /// True draws from the hardware buffers; false draws the current player's array in
        /// meshQuadIndices.
        /// </summary>
        private bool defaultIndexBuffer = true;
        /// <summary>
        /// One color per area-map pixel in row order, indexed like heightMap.
        /// </summary>
        private Color[] terrainArea;
        #endregion
        #region properties

        /// <summary>
        /// hoechster wert
        /// </summary>
        public float maxTerrainHeight
        {
            get { return maxpos; }
        }

        /// <summary>
        /// niedrigster wert
        /// </summary>
        public float minTerrainHeight
        {
            get { return minpos; }
        }

        public VertexTerrain[] TerrMeshVertices
        {
            get { return meshVert; }
        }

        public int[] TerrMeshIndices
        {
            get { return meshIndices; }
        }

        /// <summary>
        /// gibt die anzahl der Vertizen auf der X-Achse an
        /// </summary>
        public int XVertCount
        {
            get { return vXCount; }
        }

        /// <summary>
        /// gibt die anzahl der Vertizen auf der Z-Achse an
        /// </summary>
        public int ZVertCount
        {
            get { return vZCount; }
        }

        /// <summary>
        /// gibt die Vertizenabstände in X- und Z-Richtung an
        /// </summary>
        public float TerrBlockSize
        {
            get { return terrBlockSize; }
        }

        public float TerrHeight
        {
            get { return terrHeight; }
        }

        public float TerrWidthHalf
        {
            get { return meshWidthHalf; }
        }

        public float TerrDepthHalf
        {
            get { return meshDepthHalf; }
        }

        public bool UseDefaultIndexBuffer
        {
            // Write-only switch between the two draw paths in DrawTerrain.
            set { defaultIndexBuffer = value; }
        }

        #endregion
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="game"></param>
        public Terrain(Game game, string heightMapFile, string heightAreaMap, float terrBlockSize
            , float terrHeight, string[] texFile, Vector3[][] checkpoints) : base(game)
        {
            this.heightMapFile = heightMapFile;
            this.heightAreaMap = heightAreaMap;
            this.terrBlockSize = terrBlockSize;
            this.terrHeight = terrHeight;
            this.texFile = texFile;
            this.minpos = 0;
            this.maxpos = 0;
            collisionEnabled = true;
            
            // Expects at least three min/max corner pairs: start/finish, then two track boxes. The
            // array holds two more entries than the pairs given because the start/finish box is
            // laid down three times, so three pairs fill all five slots.
            Checkpoint[] chps = new Checkpoint[checkpoints.Length + 2];
            chps[0] = new Checkpoint(checkpoints[0][0], checkpoints[0][1], CheckpointType.Startfinish1);
            // Each copy moves 10 units toward negative Z, so a start box spanning Z 100 to 110
            // gives further boxes at 90 to 100 and 80 to 90. The array elements are changed in
            // place, so the caller's first pair ends up 20 units lower in Z.
            checkpoints[0][0].Z -= 10f;
            checkpoints[0][1].Z -= 10f;
            chps[1] = new Checkpoint(checkpoints[0][0], checkpoints[0][1], CheckpointType.Startfinish2);
            checkpoints[0][0].Z -= 10f;
            checkpoints[0][1].Z -= 10f;
            chps[2] = new Checkpoint(checkpoints[0][0], checkpoints[0][1], CheckpointType.Startfinish3);
            chps[3] = new Checkpoint(checkpoints[1][0], checkpoints[1][1], CheckpointType.Track1);
            chps[4] = new Checkpoint(checkpoints[2][0], checkpoints[2][1], CheckpointType.Track2);
            // All four culled flags start cleared.
            culled[0] = false;
            culled[1] = false;
            culled[2] = false;
            culled[3] = false;
            // Collision tests on this model's BoundingVolume therefore go through the five
            // checkpoint boxes.
            boundingVolume = new CircuitCheckpoints(chps);
            
        }

        public override void Initialize()
        {
            // The as casts yield null when a service is missing; only the camera array is checked.
            effect = Game.Services.GetService(typeof(Shader)) as Shader;
            texCams = Game.Services.GetService(typeof(Camera[])) as Camera[];
            // Draw indexes texCams by player and mesh generation sizes its per-camera arrays from
            // texCams' length, so a missing array must fail here.
            if (texCams == null)
                throw new InvalidOperationException();
            // DrawableGameComponent.Initialize calls LoadContent, so both services must be read
            // before this line.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            vDecl = new VertexDeclaration(GraphicsDevice, VertexTerrain.VertexElements);
            Texture2D heightMapTextur = Game.Content.Load<Texture2D>(heightMapFile);
            // GetData fills the array row by row, one Color per pixel, so pixel (x, z) sits at x +
            // z * width.
            heightMap = new Color[heightMapTextur.Width * heightMapTextur.Height];
            heightMapTextur.GetData<Color>(heightMap);

            Texture2D heightMapCheckAreas = Game.Content.Load<Texture2D>(heightAreaMap);
            terrainArea = new Color[heightMapCheckAreas.Width * heightMapCheckAreas.Height];
            heightMapCheckAreas.GetData<Color>(terrainArea);
            // The grid has exactly one vertex per height-map pixel in each direction.
            this.vXCount = heightMapTextur.Width;
            this.vZCount = heightMapTextur.Height;
            // The half extents center the mesh on the origin. For a 257-pixel-wide map with block
            // size 2, the width is 256 * 2 = 512 and the half is 256.
            this.meshWidthHalf = (this.vXCount - 1) * this.terrBlockSize * 0.5f;
            this.meshDepthHalf = (this.vZCount - 1) * this.terrBlockSize * 0.5f;
            // Needs the counts and half extents above, plus the camera array from Initialize.
            generateTerrainMesh();

            // texFile must hold at least five asset names; the fifth is bound to the shader's
            // alpha texture parameter.
            texturen[0] = Game.Content.Load<Texture2D>(texFile[0]);
            texturen[1] = Game.Content.Load<Texture2D>(texFile[1]);
            texturen[2] = Game.Content.Load<Texture2D>(texFile[2]);
            texturen[3] = Game.Content.Load<Texture2D>(texFile[3]);
            texturen[4] = Game.Content.Load<Texture2D>(texFile[4]);
            UVTiles[0] = new Vector2(20, 20);
            UVTiles[1] = new Vector2(20, 20);
            // The tiling of layers three and four depends on an exact, case-sensitive match of the
            // first asset name: a match gives 60 and 20, and any other name gives 20 and 10.
            if (!texFile[0].Equals("Texture\\terrTex1"))
            {
                UVTiles[2] = new Vector2(20, 20);
                UVTiles[3] = new Vector2(10, 10);
            }
            else
            {
                UVTiles[2] = new Vector2(60, 60);
                UVTiles[3] = new Vector2(20, 20);
                
            }
            base.LoadContent();

        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        public override void Draw(GameTime time)
        { 
            // The shadow-map pass only swaps the technique; the normal pass also picks up the
            // latest shadow map from GameProperties.
            if(GameProperties.Instance.render_shadowmap)
                effect.CurrentTechnique = effect.Techniques["RenderShadowMap"];
            else
            {
                effect.CurrentTechnique = effect.Techniques["terrainMultitexturing"];
                shadowMap = GameProperties.Instance.shadowMap;
            }
            DrawTerrain(time);
            // Drawn in green with the current player's camera, after the terrain.
            if (drawBoundingVolume)
                boundingVolume.DrawBoundingVolume(Game.GraphicsDevice, texCams[player], new Color(0f, 1f, 0f));
        }
   
        /// <summary>
        /// zeichnet den Terrain
        /// </summary>
        private void DrawTerrain(GameTime time)
        {
            // Parameters are set before Begin, so every pass sees this player's camera and
            // textures.
            setEffectProperties();
            GraphicsDevice.VertexDeclaration = vDecl;
            // Worked example: a 257 by 257 grid draws 66049 vertices and 256 * 256 * 2 = 131072
            // triangles in one call per pass.
            if (defaultIndexBuffer)
            {
                GraphicsDevice.Indices = indexBuff;
                GraphicsDevice.Vertices[0].SetSource(vertexBuff, 0, VertexTerrain.SizeInBytes);

                int vertexCount = vXCount * vZCount;
                int triangleCount = (vXCount - 1) * (vZCount - 1) * 2;
                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {    
                    pass.Begin();
                    GraphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexCount, 0, triangleCount);
                    pass.End();
                }
                effect.End();
            }
            else
            {
                int vertexCount;
                int triangleCount;
                // A null array for this player draws nothing. The vertex range covers the whole
                // grid, so any vertex index is valid. The triangle count comes from the array
                // length, so the whole array is drawn.
                if(meshQuadIndices[player] != null)
                {
                    vertexCount = vXCount * vZCount;
                    triangleCount = meshQuadIndices[player].Length / 3;
                    effect.Begin();
                    foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                    {    
                        pass.Begin();
                        
                        GraphicsDevice.DrawUserIndexedPrimitives<VertexTerrain>(PrimitiveType.TriangleList, meshVert, 0, vertexCount, meshQuadIndices[player], 0, triangleCount);
                        pass.End();
                    }
                    effect.End();
                }
            }
        }

        /// <summary>
        /// parameter für shader
        /// </summary>
        private  void setEffectProperties()
        {
            // With the identity world matrix, the mesh is drawn where it was built, centered on
            // the origin.
            worldMatrix = Matrix.Identity;

            
            // Every camera-dependent parameter comes from texCams[player].
            effect.worldViewProjection.SetValue(worldMatrix*texCams[player].ViewProjection);
            effect.world.SetValue(worldMatrix);
            effect.lightViewProjection.SetValue(texCams[player].LightViewProjection);

            effect.texture.SetValue(terrTex);
            // With no shadow map, the shader parameter keeps whatever it last held.
            if(shadowMap != null)
                effect.shadowMap.SetValue(shadowMap);
            effect.directionOfLight.SetValue(texCams[player].DirectLight);
            effect.cameraPosition.SetValue(texCams[player].Position);
            effect.specularPower.SetValue(specPower);
            // Set up other terrain shader parameters
            effect.texture1Param.SetValue(texturen[0]);
            effect.texture2Param.SetValue(texturen[1]);
            effect.texture3Param.SetValue(texturen[2]);
            effect.texture4Param.SetValue(texturen[3]);
            effect.alphaTextureParam.SetValue(texturen[4]);
            effect.uvTile1Param.SetValue(UVTiles[0]);
            effect.uvTile2Param.SetValue(UVTiles[1]);
            effect.uvTile3Param.SetValue(UVTiles[2]);
            effect.uvTile4Param.SetValue(UVTiles[3]);
        }

        /// <summary>
        /// erstellt vertices, indexbuffer, berechnet normalen und speichert 
        /// sie in den buffer
        /// </summary>
        private void generateTerrainMesh()
        {

            // Worked example: a 3 by 3 grid has 9 vertices and 2 * 2 * 2 = 8 triangles.
            int vertexCount = vXCount * vZCount;
            int triangleCount = (vXCount - 1) * (vZCount - 1) * 2;

            meshIndices = GenerateMeshIndices(triangleCount);

            // Create an index buffer and set the indices
            indexBuff = new IndexBuffer(GraphicsDevice, triangleCount * 3 * sizeof(int), BufferUsage.WriteOnly, IndexElementSize.ThirtyTwoBits);
            indexBuff.SetData<int>(meshIndices);
            // Depends on texCams from Initialize; each per-camera array gets room for the full
            // index list.
            meshQuadIndices = new int[texCams.Length][];
            currCount = new int[texCams.Length];
            for(int i = 0 ; i < texCams.Length; i++)
                meshQuadIndices[i] = new int[triangleCount * 3];
            // The indices are passed in because normals are accumulated per triangle.
            meshVert = GenerateMeshVertices(meshIndices);
           
            vertexBuff = new VertexBuffer(GraphicsDevice, vertexCount * VertexTerrain.SizeInBytes, BufferUsage.WriteOnly);
            vertexBuff.SetData<VertexTerrain>(meshVert);

        }

        /// <summary>
        /// generiert Indizes
        /// </summary>
        /// <param name="trianglesCount"> anzahl der dreiecke</param>
        /// <returns></returns>
        int[] GenerateMeshIndices(int trianglesCount)
        {
            // Walks the cells row by row and splits each cell along the diagonal from temp to temp
            // + vXCount + 1 into two triangles. With vXCount 3, the first cell gives 0, 1, 4 and
            // 4, 3, 0.
            int[] meshIndices = new int[trianglesCount * 3];
            int i = 0;
            int temp;

            for (int z = 0; z < (vZCount - 1); z++)
                for (int x = 0; x < (vXCount - 1); x++)
                {
                    temp = x + (z * vXCount);
                    meshIndices[i++] = temp;
                    meshIndices[i++] = temp + 1;
                    meshIndices[i++] = temp + vXCount + 1;

                    meshIndices[i++] = temp + vXCount + 1;
                    meshIndices[i++] = temp + vXCount;
                    meshIndices[i++] = temp;
                }
            return meshIndices;
        }

        /// <summary>
        /// genereriert vertices
        /// </summary>
        /// <param name="meshIndices">indizeen</param>
        /// <returns></returns>
        VertexTerrain[] GenerateMeshVertices(int[] meshIndices)
        {
            // Vertices are numbered in the same row order as heightMap, so vertex i takes its
            // height from pixel i, and one index list addresses both.
            VertexTerrain[] terrainVertices = new VertexTerrain[vXCount * vZCount];

            
            // Loop through the grid and calc the position of each vertex
            int count = 0;
            // Stepping by block size walks the same grid as the image rows. The bounds allow half a
            // block over the edge, so float rounding in the step neither drops nor adds a vertex
            // and count ends at vXCount*vZCount.
            for (float z = -this.meshDepthHalf; z <= this.meshDepthHalf + terrBlockSize * 0.5f; z += terrBlockSize)
                for (float x = -this.meshWidthHalf; x <= this.meshWidthHalf + terrBlockSize * 0.5f; x += terrBlockSize)
                {
                    // Get the color value (grayscale)
                    float height = heightMap[count].R * terrHeight;
                    // The red byte scaled by terrHeight becomes Y. R 128 with terrHeight 0.5 gives
                    // 64, and the full range is 0 to 255 * terrHeight.
                    terrainVertices[count].Position = new Vector3(x, height, z);
                    // Tracks the extremes over all vertices for maxTerrainHeight and
                    // minTerrainHeight.
                    minpos = MathHelper.Min(minpos, height);
                    maxpos = MathHelper.Max(maxpos, height);
                   
                    count++;
                }
            // Normals come last because they need the final positions.
            GenerateTextureCoord(terrainVertices);
            GenerateNormals(meshIndices, terrainVertices);
            return terrainVertices;
        }

        /// <summary>
        /// textur
        /// </summary>
        /// <param name="meshVert">dreiecke</param>
        void GenerateTextureCoord(VertexTerrain[] meshVert)
        {
            // u and v run from 0 to 1 across the grid; with 5 vertices per row the step is 0.25.
            // The loops repeat the vertex loop bounds, so i visits vertices in the same order as
            // positions.
            float u = 0.0f, v = 0.0f;
            float uTexIncrementPerBlock = 1f / (vXCount - 1);
            float vTexIncrementPerBlock = 1f / (vZCount - 1);
            int i = 0;
            for (float z = -this.meshDepthHalf; z <= this.meshDepthHalf + terrBlockSize * 0.5f; z += terrBlockSize)
            {
                // u restarts on every row, while v advances once per row.
                u = 0.0f;
                for (float x = -this.meshWidthHalf; x <= this.meshWidthHalf + terrBlockSize * 0.5f; x += terrBlockSize)
                {
                    meshVert[i].TextureCoordinate = new Vector2(u, v);
                    u += uTexIncrementPerBlock;
                    i++;
                }
                v += vTexIncrementPerBlock;
            }
        }
    /// <summary>
    /// generiert normalen
    /// </summary>
    /// <param name="meshIndices">indizies</param>
    /// <param name="meshVert">vertices</param>
        void GenerateNormals(int[] meshIndices, VertexTerrain[] meshVert)
        {
            // Triangle list as triples...
            for (int n = 0; n < meshIndices.Length; n += 3)
            {
                // Each triangle's face normal is Cross(P3 - P1, P2 - P1). For the first triangle
                // of a flat cell with block size b, that is Cross((b,0,b), (b,0,0)) = (0, b*b, 0),
                // which points up.
                Vector3 P1 = meshVert[meshIndices[n + 0]].Position;
                Vector3 P2 = meshVert[meshIndices[n + 1]].Position;
                Vector3 P3 = meshVert[meshIndices[n + 2]].Position;
                Vector3 normal = Vector3.Cross(P3 - P1, P2 - P1);
                // Normalized before summing, so each neighbouring triangle counts equally whatever
                // its area. The sums rely on the new vertex array starting with zero normals.
                normal.Normalize();
                meshVert[meshIndices[n + 0]].Normal += normal;
                meshVert[meshIndices[n + 1]].Normal += normal;
                meshVert[meshIndices[n + 2]].Normal += normal;
            }
            // Normalizing the sums gives each vertex the average direction of its adjacent faces.
            for (int i = 0; i < meshVert.Length; i++)
            {
                meshVert[i].Normal.Normalize();
            }
        }
        /// <summary>
        ///  speichert den effect
        /// </summary>
        public Shader Effect_terrain
        {
            get { return effect; }
            set { effect = value; }
        }

        /// <summary>
        /// get-shadow-map
        /// </summary>
        public Texture2D ShadowMap
        {
            get { return shadowMap; }
            set { shadowMap = value; }
        }

        /// <summary>
        /// interpoliert hoehe am punkt
        /// </summary>
        /// <param name="position">Vector</param>
        /// <returns></returns>
        public float getTerrainHeight(Vector3 position)
        {
            // Only the height is kept; the normal is discarded.
            float height;
            Vector3 normal;
            getTerrainHeight(position, out height, out normal);
            return height;
            
           
        }

        /// <summary>
        /// interpoliert hoehe am punkt
        /// </summary>
        /// <param name="position">Vector</param>
        /// <param name="currHeight">out parameter</param>
        /// <param name="currNormal">out parameter</param>
        public void getTerrainHeight(Vector3 position, out float currHeight, out Vector3 currNormal)
        {
            // Only X and Z are used; the Y of the position is ignored.
            getTerrainHeight(position.X, position.Z, out currHeight, out currNormal);
        }

        public TerrainArea checkTerrainArea(Vector3 position)
        {
            // Uses the same X and Z mapping as the height query.
            return checkTerrainArea(position.X, position.Z);
        }

        /// <summary>
        /// interpoliert hoehe am punkt
        /// </summary>
        private void getTerrainHeight(float posX, float posZ, out float currHeight, out Vector3 currNormal)
        {
            // Sentinel results for an unloaded map or a point off the grid: height -999999 and a
            // zero normal.
            currHeight = -999999;
            currNormal = Vector3.Zero;
            if (heightMap != null)
            {
                // Subtracts the grid corner, shifted by transl, and divides by block size to get
                // grid coordinates. With half width 256 and block size 2, posX 0 gives 256, which
                // is column 128.
                Vector2 pos = new Vector2(posX - (-meshWidthHalf + transl.X), posZ - (-meshDepthHalf + transl.Z));
                Vector2 terrainVertexPos = new Vector2(pos.X / terrBlockSize, pos.Y / terrBlockSize);
                // The strict upper bound leaves out the last vertex row and column, which keeps
                // posIndex + vXCount + 1 inside the arrays. A point exactly on the far edge gets
                // the sentinel.
                if (terrainVertexPos.X >= 0 && terrainVertexPos.X < vXCount - 1 &&
                    terrainVertexPos.Y >= 0 && terrainVertexPos.Y < vZCount - 1)
                {
                    // Fraction of how far along and how far down the point is:
                    Vector2 Step = new Vector2(terrainVertexPos.X - (int)terrainVertexPos.X,
                            terrainVertexPos.Y - (int)terrainVertexPos.Y);

                    // Index of the cell's first corner at column x and row z; the other corners
                    // are at +1, +vXCount and +vXCount + 1.
                    int posIndex = (int)terrainVertexPos.X + ((int)terrainVertexPos.Y * vXCount);
                    // The raw red bytes are interpolated first and scaled by terrHeight
                    // afterwards.
                    float upperRight_hmV = heightMap[posIndex + 1].R;
                    float upperLeft_hmV = heightMap[posIndex].R;
                    float lowerRight_hmV = heightMap[posIndex + vXCount + 1].R;
                    float lowerLeft_hmV = heightMap[posIndex + vXCount].R;

                    // Normals come from the built mesh, whose vertex numbering matches the pixel
                    // numbering.
                    Vector3 n1 = meshVert[posIndex + 1].Normal;
                    Vector3 n2 = meshVert[posIndex].Normal;
                    Vector3 n3 = meshVert[posIndex + vXCount + 1].Normal;
                    Vector3 n4 = meshVert[posIndex + vXCount].Normal;
                    float heightDiff1;
                    float heightDiff2;
                    Vector3 normalDiff1;
                    Vector3 normalDiff2;

                    // calculate on what side of the quad our position is, and take the correct height:
                    if (Step.X > Step.Y)
                    {

                        // Step.X greater than Step.Y selects the triangle with corners posIndex,
                        // +1 and +vXCount + 1, the same split as the index list. The differences
                        // run along that triangle's edges.
                        heightDiff1 = upperRight_hmV - upperLeft_hmV;
                        heightDiff2 = lowerRight_hmV - upperRight_hmV;
                        normalDiff1 = n1 - n2;
                        normalDiff2 = n3 - n1;
                    }
                    else
                    {
                        // Otherwise the point is in the triangle with corners posIndex, +vXCount
                        // and +vXCount + 1. A point on the diagonal lands here, where both
                        // formulas agree.
                        heightDiff1 = lowerRight_hmV - lowerLeft_hmV;
                        heightDiff2 = lowerLeft_hmV - upperLeft_hmV;
                        normalDiff1 = n3 - n4;
                        normalDiff2 = n4 - n2;
                    }
                    // linear interpolate to get the height:
                    float height = upperLeft_hmV + heightDiff1 * Step.X + heightDiff2 * Step.Y;
                    // Worked example: corner bytes 10, 20 and 30 at posIndex, +1 and +vXCount + 1
                    // with Step (0.5, 0.25) give 10 + 10 * 0.5 + 10 * 0.25 = 17.5, which is then
                    // multiplied by terrHeight.
                    currHeight = height * terrHeight;
                    // The normal blends the corner normals the same way and is normalized again,
                    // since a blend of unit vectors is generally shorter than one.
                    currNormal = n2 + normalDiff1 * Step.X + normalDiff2 * Step.Y;
                    currNormal.Normalize();
                }

            }
        }


        private TerrainArea checkTerrainArea(float posX, float posZ)
        {
            // Inavlid is returned for an unloaded area map or a point off the grid.
            TerrainArea cType = TerrainArea.Inavlid;
            if (terrainArea != null)
            {
                // Uses the same grid mapping and bounds as the height query.
                Vector2 pos = new Vector2(posX - (-meshWidthHalf + transl.X), posZ - (-meshDepthHalf + transl.Z));
                Vector2 terrainVertexPos = new Vector2(pos.X / terrBlockSize, pos.Y / terrBlockSize);
                if (terrainVertexPos.X >= 0 && terrainVertexPos.X < vXCount - 1 &&
                    terrainVertexPos.Y >= 0 && terrainVertexPos.Y < vZCount - 1)
                {
                    // Fraction of how far along and how far down the point is:
                    Vector2 Step = new Vector2(terrainVertexPos.X - (int)terrainVertexPos.X,
                            terrainVertexPos.Y - (int)terrainVertexPos.Y);

                    int posIndex = (int)terrainVertexPos.X + ((int)terrainVertexPos.Y * vXCount);

                    Color checkArea1;
                    Color checkArea2;
                    Color checkArea3;
                    // Picks the three corners of the triangle under the point, split the same way
                    // as in the height query.
                    if (Step.X > Step.Y)
                    {
                        checkArea1 = terrainArea[posIndex + 1];
                        checkArea2 = terrainArea[posIndex];
                        checkArea3 = terrainArea[posIndex + vXCount + 1];
                    }
                    else
                    {
                        checkArea1 = terrainArea[posIndex];
                        checkArea2 = terrainArea[posIndex + vXCount + 1];
                        checkArea3 = terrainArea[posIndex + vXCount];
                    }
                    // Colors must match exactly, alpha included. If any corner is white: two
                    // whites give Circuit, else two reds give SpeedUp, else two blacks give
                    // Restricted, else Circuit. So white, black, black is Restricted and white,
                    // red, black is Circuit. Without white: two reds give SpeedUp, only three
                    // blacks give Restricted, and anything else is Inavlid. So black, black, red
                    // is Inavlid.
                    if (checkArea1.Equals(Color.White) || checkArea2.Equals(Color.White) || checkArea3.Equals(Color.White))
                    {
                        if ((checkArea1.Equals(Color.White) && checkArea2.Equals(Color.White)) ||
                            (checkArea1.Equals(Color.White) && checkArea3.Equals(Color.White)) ||
                            (checkArea2.Equals(Color.White) && checkArea3.Equals(Color.White)))
                            cType = TerrainArea.Circuit;
                        else if ((checkArea1.Equals(Color.Red) && checkArea2.Equals(Color.Red)) ||
                            (checkArea1.Equals(Color.Red) && checkArea3.Equals(Color.Red)) ||
                            (checkArea2.Equals(Color.Red) && checkArea3.Equals(Color.Red)))
                            cType = TerrainArea.SpeedUp;
                        else if ((checkArea1.Equals(Color.Black) && checkArea2.Equals(Color.Black)) ||
                            (checkArea1.Equals(Color.Black) && checkArea3.Equals(Color.Black)) ||
                            (checkArea2.Equals(Color.Black) && checkArea3.Equals(Color.Black)))
                            cType = TerrainArea.Restricted;
                        else cType = TerrainArea.Circuit;
                    }
                    else if ((checkArea1.Equals(Color.Red) && checkArea2.Equals(Color.Red)) ||
                            (checkArea1.Equals(Color.Red) && checkArea3.Equals(Color.Red)) ||
                            (checkArea2.Equals(Color.Red) && checkArea3.Equals(Color.Red)))
                            cType = TerrainArea.SpeedUp;
                    else if (checkArea1.Equals(Color.Black) && checkArea2.Equals(Color.Black) && checkArea3.Equals(Color.Black))
                            cType = TerrainArea.Restricted;
                    else cType = TerrainArea.Inavlid;
                }

            }
            return cType;
        }
    }
}
