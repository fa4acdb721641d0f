// NavTri on small nav meshes, built as CamScript.setupLevel builds them from a level's mesh.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class NavTriTests
{
	static CamScript cam;

	// tris holds three corner indices per tri. Edge m runs from corner m to the next; its neighbour
	// is the tri sharing both corner indices, else -1. Heat 1; the slots past the mesh get colour 3.
	static void Build(Vector2[] pts, int[] tris)
	{
		Engine.log = TextWriter.Null;
		Engine.Reset();
		Engine.BeginLoad();  // no EndLoad, so CamScript.Awake does not run
		cam = CamScript.singletonCam = new GameObject("cam").AddComponent<CamScript>();
		cam.BotStates = new BotState[12];
		cam.BotPaths = new Vector3[12, 16];
		NavTri.allTris = new NavTri[256];
		for (int i = 0; i < 256; i++) NavTri.allTris[i] = new NavTri(i);
		int n = tris.Length / 3;
		for (int i = 0; i < n; i++)
		{
			NavTri t = NavTri.allTris[i];
			t.heat = 1f;
			for (int m = 0; m < 3; m++)
			{
				int a = tris[i * 3 + m], b = tris[i * 3 + (m + 1) % 3];
				t.vertices[m] = pts[a];
				t.neighbours[m] = -1;
				for (int l = 0; l < n; l++)
					if (l != i && Has(tris, l, a) && Has(tris, l, b)) { t.neighbours[m] = l; break; }
			}
			t.updateConstants();
		}
		for (int i = n; i < 256; i++) NavTri.allTris[i].colour = 3;
		NavTri.ignoreGrass = NavTri.ignorePressure = false;
		bool Has(int[] tris, int l, int v) => tris[l * 3] == v || tris[l * 3 + 1] == v || tris[l * 3 + 2] == v;
	}

	// A strip of 8x8 squares along x, corners alternating along y = 0 and y = 8, tri k on corners
	// k, k+1, k+2: tri k+1 is entered through the portal (4k+4, 4).
	static void Strip(int squares)
	{
		var pts = new Vector2[2 * squares + 2];
		for (int k = 0; k < pts.Length; k++) pts[k] = new Vector2(8 * (k / 2), 8 * (k % 2));
		var tris = new int[6 * squares];
		for (int k = 0; k < tris.Length; k++) tris[k] = k / 3 + k % 3;
		Build(pts, tris);
	}

	static void AssertPath(params float[] xz)
	{
		Assert.Equal(xz.Length / 2, cam.BotStates[0].pathLength);
		for (int k = 0; k < xz.Length / 2; k++) Assert.Equal(new Vector3(xz[2 * k], 0, xz[2 * k + 1]), cam.BotPaths[0, k]);
	}

	static void Path(int start, int end, float sx, float sy, float tx, float ty)
	{
		NavTri.FindTri(new Vector2(tx, ty));
		NavTri.FindPath(0, start, end, new Vector2(sx, sy), new Vector2(tx, ty));
	}

	[Fact]
	public void ContainsCountsEdgesAsInsideAndFindTriTakesTheFirstTriHoldingThePoint()
	{
		Strip(3);
		NavTri t0 = NavTri.allTris[0];
		Assert.True(t0.contains(new Vector2(1, 1)));
		Assert.True(t0.contains(new Vector2(4, 4)));   // on the diagonal shared with tri 1
		Assert.True(t0.contains(new Vector2(0, 8)));   // a corner
		Assert.False(t0.contains(new Vector2(5, 5)));
		NavTri.allTris[2].colour = 2;
		Assert.Equal(0, NavTri.FindTri(new Vector2(4, 4)));
		Assert.Equal(1, NavTri.FindTri(new Vector2(5, 5)));
		Assert.Equal(4, NavTri.FindTri(new Vector2(17, 1)));
		Assert.Equal(0, NavTri.allTris[2].colour);     // FindTri whitens the used tris
		Assert.Equal(-1, NavTri.FindTri(new Vector2(25, 4)));  // the unset tris past colour 3 hold any point
		Assert.Equal(-1, NavTri.FindTri(new Vector2(4, -1)));
	}

	[Fact]
	public void FindPathWritesPortalsFromTheStartAndTheCostToGrassAndPressure()
	{
		Strip(3);
		NavTri.allTris[2].heat = 3f;          // grass
		NavTri.allTris[3].pressures[1] = 1f;  // edge from tri 3 into tri 4
		Path(0, 5, 1, 1, 22, 6);
		AssertPath(4, 4, 8, 4, 12, 4, 16, 4, 20, 4);
		// Cost to tri 2: |(4,4)-(1,1)| + 4; to tri 4 also 4 * heat 3 out of tri 2, then 4.
		Assert.Equal(4 + 3 * Mathf.Sqrt(2), NavTri.costToGrass, 3);
		Assert.Equal(20 + 3 * Mathf.Sqrt(2), NavTri.costToPressure, 3);

		Strip(10);  // 19 portals: only the first 16 are kept
		Path(0, 19, 1, 1, 78, 6);
		Assert.Equal(16, cam.BotStates[0].pathLength);
		Assert.Equal(new Vector3(64, 0, 4), cam.BotPaths[0, 15]);
		Assert.Equal(float.MaxValue, NavTri.costToGrass);
	}

	[Fact]
	public void FindPathTakesTheShorterOfTwoRoutes()
	{
		// Three tris round (6,6): 0 at the bottom, 1 on the diagonal, 2 on the left. Tri 1 is found
		// first from tri 0; from (2,1) to (2,13) the way through tri 2 is shorter, so the search must
		// expand tri 2 before popping the goal and re-parent it.
		Build(new[] { new Vector2(0, 0), new Vector2(16, 0), new Vector2(0, 16), new Vector2(6, 6) },
			new[] { 0, 1, 3, 1, 2, 3, 2, 0, 3 });
		Path(0, 1, 2, 1, 2, 13);
		AssertPath(3, 3, 3, 11);
		Path(0, 1, 10, 1, 12, 3);
		AssertPath(11, 3);
		// Through grass (heat 3) the way round tri 2 costs more, so tri 1 keeps its first parent.
		NavTri.allTris[2].heat = 3f;
		Path(0, 1, 2, 1, 2, 13);
		AssertPath(11, 3);
	}

	[Fact]
	public void FindPathWithNoStartNoEndOrNoWayThereWritesNoPath()
	{
		Strip(3);
		NavTri.allTris[2].neighbours[1] = -1;  // tri 3 cut off from tri 2, one way as setupLevel cuts
		cam.BotStates[0].pathLength = 7;
		foreach (var (start, end) in new[] { (-1, 5), (0, -1), (0, 5) })
		{
			NavTri.costToGrass = 0f;
			Path(start, end, 1, 1, 22, 6);
			Assert.Equal(7, cam.BotStates[0].pathLength);
			Assert.Equal(Vector3.zero, cam.BotPaths[0, 0]);
			Assert.Equal(new Vector3(22, 0, 6), cam.BotStates[0].pathEnd);
			Assert.Equal(float.MaxValue, NavTri.costToGrass);
		}
	}

	[Fact]
	public void PathPointInterpolatesTowardPathEndAndPathPopDropsLeadingPortals()
	{
		Strip(3);
		Path(0, 5, 1, 1, 22, 6);
		Assert.Equal(new Vector2(10, 4), NavTri.PathPoint(0, 1.5f));
		Assert.Equal(new Vector2(21, 5), NavTri.PathPoint(0, 4.5f));  // last portal to pathEnd
		NavTri.PathPop(0, 2);
		AssertPath(12, 4, 16, 4, 20, 4);
		Assert.Equal(new Vector2(14, 4), NavTri.PathPoint(0, 0.5f));
	}

	[Fact]
	public void LineOfSightFollowsTheMeshAndStopsAtItsEdgeAndAtGrass()
	{
		Strip(3);
		NavTri.WhitenAll();
		NavTri t0 = NavTri.allTris[0];
		Assert.True(t0.HasLOS(new Vector2(1, 4), new Vector2(22, 4)));
		Assert.False(t0.HasLOS(new Vector2(1, 4), new Vector2(30, 4)));
		Assert.Equal(23f / 29f, t0.GetLOS(new Vector2(1, 4), new Vector2(30, 4)), 4);  // leaves at x 24
		NavTri.allTris[3].heat = 3f;
		Assert.False(t0.HasLOS(new Vector2(1, 4), new Vector2(22, 4)));
		Assert.Equal(11f / 21f, t0.GetLOS(new Vector2(1, 4), new Vector2(22, 4)), 4);  // grass from x 12
		NavTri.ignoreGrass = true;
		Assert.True(t0.HasLOS(new Vector2(1, 4), new Vector2(22, 4)));
		for (int i = 0; i < 6; i++) Assert.Equal(0, NavTri.allTris[i].colour);  // ready for the next call
	}
}
