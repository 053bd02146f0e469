using System.Linq;
using AlienRacer1.Collision;
using AlienRacer1.Collision.Geometry;
using AlienRacer1.Collision.Quadtree;
using AlienRacer1.Core.Models;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace AlienRacer1.Tests
{
    /// <summary>
    /// A level is built from its settings, the split screen, and quadtree culling per camera.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void LevelIsBuiltFromItsSettings()
        {
            using (GameRun run = new GameRun())
            {
                Texture2D map = run.Game.Content.Load<Texture2D>("Maps\\heightmap");
                Color[] heights = new Color[map.Width * map.Height];
                map.GetData(heights);
                // Vertex (px, pz) stands at (-1024 + 8 px, -1024 + 8 pz); its height is the map's red times 0.5.
                foreach (int[] pixel in new[] { new[] { 53, 128 }, new[] { 128, 128 }, new[] { 5, 250 }, new[] { 30, 128 } })
                {
                    Vector3 at = new Vector3(-1024 + 8 * pixel[0], 0, -1024 + 8 * pixel[1]);
                    Assert.Equal(heights[pixel[0] + pixel[1] * map.Width].R * 0.5f, run.Terrain.getTerrainHeight(at), 3);
                }
                Assert.Equal(10, run.Terrain.getTerrainHeight(new Vector3(-600, 0, 0)), 3);
                Assert.True(run.Terrain.getTerrainHeight(new Vector3(0, 0, 0)) > 100);

                Assert.Equal(Terrain.TerrainArea.Circuit, run.Terrain.checkTerrainArea(new Vector3(-600, 0, 0)));
                Assert.Equal(Terrain.TerrainArea.Restricted, run.Terrain.checkTerrainArea(new Vector3(0, 0, 0)));
                Assert.Equal(Terrain.TerrainArea.SpeedUp, run.Terrain.checkTerrainArea(new Vector3(0, 0, -600)));
                Assert.Equal(Terrain.TerrainArea.Inavlid, run.Terrain.checkTerrainArea(new Vector3(-1050, 0, 0)));

                Checkpoint[] checkpoints = ((CircuitCheckpoints)run.Terrain.BoundingVolume).Checkpoints;
                Assert.Equal(new[] { 0f, -10f, -20f, 0f, 600f },
                    checkpoints.Take(5).Select(c => (c.Dimension.AABB.Min.Z + c.Dimension.AABB.Max.Z) / 2));

                Assert.Equal(new[] { "coordsys", "skydome", "terrain", "itembox0", "itembox1", "itembox2", "itembox3",
                    "car0", "startline", "hud0" }, run.Items.Keys);
                BoundingSphere box = ((GBoundingSphere)run.Items["itembox0"].BoundingVolume).BoundSphere;
                Assert.Equal(new Vector3(-600, 13, -300), box.Center);
                Assert.Equal(new Vector3(-600, 10, 0), ((Decoration)run.Items["startline"]).worldMatrix.Translation);

                // A tenth-based block size still gives each row of the height map its 257 vertices.
                Terrain fine = new Terrain(run.Game, "Maps\\heightmap", "Maps\\areamap", 0.1f, 0.5f,
                    new[] { "Texture\\terrTex1", "Texture\\terrTex2", "Texture\\terrTex3", "Texture\\terrTex4", "Texture\\terrAlpha" },
                    new[] { new Vector3[2], new Vector3[2], new Vector3[2] });
                fine.Initialize();
                Assert.Equal(-12.8f, fine.TerrMeshVertices[257].Position.X, 2);
                Assert.Equal(12.8f, fine.TerrMeshVertices[257 * 257 - 1].Position.Z, 2);

                Assert.False(run.Items["coordsys"].Visible);
                run.Hold("K", 1);
                Assert.True(run.Items["coordsys"].Visible && run.Items["coordsys"].Enabled);
                run.Hold("L", 1);
                Assert.False(run.Items["coordsys"].Visible || run.Items["coordsys"].Enabled);
            }
        }

        [Theory]
        [InlineData(1, "-600,20")]
        [InlineData(2, "-624,20 -576,20")]
        [InlineData(3, "-570,40 -600,60 -630,80")]
        [InlineData(4, "-540,40 -570,60 -600,80 -630,100")]
        public void EachPlayerGetsAViewportACameraAndASlotOnTheGrid(int players, string grid)
        {
            using (GameRun run = new GameRun(players))
            {
                Viewport[] viewports = GameRun.Field<Viewport[]>(run.Scene, "viewports");
                Assert.Equal(players, viewports.Length);
                Assert.Equal(players, run.Cameras.Length);
                string[] slots = run.Players.Select(p => p.Car.Position.X + "," + p.Car.Position.Z).ToArray();
                Assert.Equal(grid.Split(' ').OrderBy(s => s), slots.OrderBy(s => s));
                for (int i = 0; i < players; i++)
                {
                    Assert.Equal(run.Players[i].Car.Position, run.Cameras[i].targetPosition);
                    // The chase camera sits behind the car, which faces -Z, and above it.
                    Assert.True(run.Cameras[i].Position.Z > run.Players[i].Car.Position.Z + 20);
                    Assert.True(run.Cameras[i].Position.Y > run.Players[i].Car.Position.Y);
                }
                if (players == 4)
                {
                    Assert.Equal(new[] { "0,0,640,360", "641,0,640,360", "0,361,640,360", "641,361,640,360" },
                        viewports.Select(v => v.X + "," + v.Y + "," + v.Width + "," + v.Height));
                }
                if (players == 2)
                {
                    Assert.Equal(new[] { "0,0,1280,360", "0,361,1280,360" },
                        viewports.Select(v => v.X + "," + v.Y + "," + v.Width + "," + v.Height));
                }
            }
        }

        [Fact]
        public void QuadtreeCullsTerrainAndObjectsPerCamera()
        {
            using (GameRun run = new GameRun(players: 2))
            {
                // Player 2 turns round: its camera now looks along +Z, player 1's still along -Z.
                run.Players[1].Car.Turn(MathHelper.Pi);
                run.Ticks(2);
                // itembox3 stands at (-300, 600): behind camera 1's view, in front of camera 2's.
                SceneModel behindFirst = run.Items["itembox3"];
                Assert.True(behindFirst.Culled[0]);
                Assert.False(behindFirst.Culled[1]);
                Assert.False(run.Items["itembox0"].Culled[0]);
                Assert.True(run.Items["itembox0"].Culled[1]);
                // A car moves in the tree: far up the start straight, car 1 is in front of its own camera and
                // behind camera 2.
                run.Place(run.Players[0], -600, -400);
                Assert.False(run.Items["car0"].Culled[0]);
                Assert.True(run.Items["car0"].Culled[1]);

                // Terrain vertex (90, 203) lies under itembox3, vertex (10, 10) in the far corner behind camera 2.
                int underBox = 90 + 203 * 257;
                int farCorner = 10 + 10 * 257;
                int[] first = run.Terrain.meshQuadIndices[0].Take(run.Terrain.currCount[0]).ToArray();
                int[] second = run.Terrain.meshQuadIndices[1].Take(run.Terrain.currCount[1]).ToArray();
                Assert.Contains(underBox, second);
                Assert.DoesNotContain(farCorner, second);
                Assert.DoesNotContain(underBox, run.Terrain.meshQuadIndices[0]);
                Assert.Contains(farCorner, first);
                Assert.True(run.Terrain.currCount[1] < 256 * 256 * 6);

                // With level of detail on, flat runs of cells are merged into fewer triangles, each still joining
                // neighbouring rows of vertices, and the nodes' boxes take in the heights under them.
                Quadtree quadtree = GameRun.Field<Quadtree>(run.Scene, "quadtree");
                quadtree.LODOn = true;
                run.Ticks(1);
                int[] lod = run.Terrain.meshQuadIndices[0].Take(run.Terrain.currCount[0]).ToArray();
                Assert.True(lod.Length < first.Length * 2 / 3);
                for (int i = 0; i < lod.Length; i += 3)
                {
                    int[] rows = { lod[i] / 257, lod[i + 1] / 257, lod[i + 2] / 257 };
                    Assert.Equal(1, rows.Max() - rows.Min());
                }
                BoundingBox root = GameRun.Field<QuadtreeNode>(quadtree, "rootNode").BoundBoxLOD;
                Assert.InRange(run.Terrain.getTerrainHeight(Vector3.Zero), root.Min.Y, root.Max.Y);
            }
        }
    }
}
