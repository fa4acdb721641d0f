/*
 * Holds one triangle of a 2D navigation mesh, plus the static allTris array that links triangles
 * by index, and runs A* pathfinding and line-of-sight walks over them. FindPath seeds the grey
 * list with the start triangle and calls Blacken on the list head until the end is reached.
 * Blacken queues or re-queues neighbours through AddToGreyList, and AddParentPath then writes edge
 * midpoints into CamScript.singletonCam.BotPaths. RefineBinary uses PathPoint and HasLOS to find
 * the furthest visible point on that path, then calls PathPop to drop the portals before it. The
 * searches share the colour field and static scratch fields, so they cannot interleave, and a
 * triangle must be white before any search can enter it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class NavTri
{
	/// <summary>
	/// next and previous link this triangle into the grey list by index into allTris; -1 ends the
	/// list.
	/// </summary>
	public int next;

	public int previous;

	/// <summary>
	/// The triangle the search reached this one from, and the midpoint of the shared edge it came
	/// through; for the start triangle these are -1 and the start position.
	/// </summary>
	public int parent;

	public Vector2 parentPortal;

	public int index;

	public Vector2[] vertices;

	/// <summary>
	/// neighbours[k] is the triangle across the edge from vertices[k] to vertices[(k+1)%3], or
	/// negative when there is none; lengths[k] is that edge's length.
	/// </summary>
	public int[] neighbours;

	public float[] lengths;

	public float[] pressures;

	/// <summary>
	/// The line-of-sight walks test hardEdge[k] against the distance from vertex k, so its entries
	/// act per vertex.
	/// </summary>
	public bool[] hardEdge;

	public float elevation;

	public float heat;

	public float heuristic;

	public float cost;

	/// <summary>
	/// Colour states: 0 means unvisited, 1 means queued in the grey list, 2 means expanded or on
	/// the current line-of-sight walk, and 3 ends the scans over allTris.
	/// </summary>
	public int colour;

	public bool crossedPressure;

	[NonSerialized]
	public static NavTri[] allTris;

	/// <summary>
	/// Index of the head of the grey list, stored through TriColour casts; a negative value means
	/// the list is empty. The list is sorted by heuristic + cost, lowest first.
	/// </summary>
	[NonSerialized]
	public static TriColour firstGrey;

	[NonSerialized]
	public static float costToGrass;

	[NonSerialized]
	public static float costToPressure;

	[NonSerialized]
	public static bool ignoreGrass;

	[NonSerialized]
	public static bool ignorePressure;

	[NonSerialized]
	public static float boundary;

	/// <summary>
	/// Shared scratch index: Blacken's edge loop leaves it on the edge being handled and
	/// AddToGreyList reads neighbours[i] from it, so AddToGreyList only works when called inside
	/// that loop.
	/// </summary>
	[NonSerialized]
	private static int i;

	[NonSerialized]
	private static int j;

	private Vector2 v0;

	private Vector2 v1;

	[NonSerialized]
	private static Vector2 v2;

	private float dot00;

	private float dot01;

	[NonSerialized]
	private static float dot02;

	private float dot11;

	[NonSerialized]
	private static float dot12;

	private float invDenom;

	[NonSerialized]
	private static float u;

	[NonSerialized]
	private static float v;

	[NonSerialized]
	private static Vector2 vectorResult;

	[NonSerialized]
	private static float dx;

	[NonSerialized]
	private static float dy;

	[NonSerialized]
	private static float det;

	public NavTri(int setIndex)
	{
		next = previous = -1;
		vertices = new Vector2[3];
		neighbours = new int[3];
		lengths = new float[3];
		pressures = new float[3];
		hardEdge = new bool[3];
		index = setIndex;
	}

	/// <summary>
	/// Inserts neighbours[i] into the sorted grey list, before the head if its total is below the
	/// head's, otherwise after the last entry whose total is not greater. Equal totals go behind
	/// existing ones, so inserting 5 into 3,5,8 gives 3,5,5,8.
	/// </summary>
	public virtual void AddToGreyList(float totalCost)
	{
		j = (int)firstGrey;
		if (j < 0)
		{
			firstGrey = (TriColour)neighbours[i];
			allTris[neighbours[i]].previous = -1;
			allTris[neighbours[i]].next = -1;
		}
		else if (!(allTris[j].heuristic + allTris[j].cost <= totalCost))
		{
			allTris[neighbours[i]].next = j;
			allTris[j].previous = neighbours[i];
			allTris[neighbours[i]].previous = -1;
			firstGrey = (TriColour)neighbours[i];
		}
		else
		{
			while (j >= 0)
			{
				if (allTris[j].next < 0)
				{
					allTris[j].next = neighbours[i];
					allTris[neighbours[i]].previous = j;
					allTris[neighbours[i]].next = -1;
					break;
				}
				if (!(allTris[allTris[j].next].heuristic + allTris[allTris[j].next].cost <= totalCost))
				{
					allTris[neighbours[i]].next = allTris[j].next;
					allTris[allTris[j].next].previous = neighbours[i];
					allTris[neighbours[i]].previous = j;
					allTris[j].next = neighbours[i];
					break;
				}
				j = allTris[j].next;
			}
		}
	}

	/// <summary>
	/// Scans up to 256 triangles, stopping early at colour 3, resets each one to white and returns
	/// the first that contains pos, or -1.
	/// </summary>
	public static int FindTri(Vector2 pos)
	{
		j = -1;
		i = 0;
		while (i < 256 && allTris[i].colour != 3)
		{
			allTris[i].colour = 0;
			if (j < 0 && allTris[i].contains(pos))
			{
				j = i;
			}
			i++;
		}
		return (j >= 0) ? j : (-1);
	}

	public static void WhitenAll()
	{
		for (i = 0; i < 256 && allTris[i].colour != 3; i++)
		{
			allTris[i].colour = 0;
		}
	}

	public static void FindPath(int adjustedId, int startTri, int endTri, Vector2 startVec, Vector2 targetVec)
	{
		CamScript.singletonCam.BotStates[adjustedId].pathEnd = new Vector3(targetVec.x, 0f, targetVec.y);
		// pathEnd is written even when no start or end triangle exists; the cost trackers start at
		// the float maximum and only AddParentPath lowers them.
		costToGrass = (costToPressure = float.MaxValue);
		if (startTri < 0 || endTri < 0)
		{
			return;
		}
		allTris[startTri].crossedPressure = false;
		// Starting on a triangle with heat above 1.5 counts as already on grass, at cost 0.
		if (!(allTris[startTri].heat <= 1.5f))
		{
			costToGrass = 0f;
		}
		firstGrey = (TriColour)startTri;
		allTris[(int)firstGrey].previous = -1;
		allTris[(int)firstGrey].next = -1;
		allTris[(int)firstGrey].parent = -1;
		allTris[(int)firstGrey].parentPortal = startVec;
		allTris[(int)firstGrey].colour = 1;
		allTris[(int)firstGrey].heuristic = (startVec - targetVec).magnitude;
		allTris[(int)firstGrey].cost = 0f;
		// The cheapest grey triangle is expanded until the end triangle reaches the head of the
		// list or the list empties; Blacken only opens white neighbours, so triangles must be
		// whitened first, as FindTri does.
		while ((int)firstGrey >= 0)
		{
			if ((int)firstGrey == endTri)
			{
				allTris[endTri].AddParentPath(adjustedId);
				break;
			}
			allTris[(int)firstGrey].Blacken(targetVec);
		}
	}

	/// <summary>
	/// Recurses back to the start triangle, which returns -1, so each triangle writes its
	/// parentPortal at its own depth. For start, A, B, end, A's portal lands in slot 0, B's in 1
	/// and end's in 2, giving pathLength 3; only the first 16 are stored. It also records the
	/// lowest path cost at a triangle with heat above 1.5 and at one entered across a pressure
	/// edge.
	/// </summary>
	public virtual int AddParentPath(int adjustedId)
	{
		int result;
		if (parent < 0)
		{
			result = -1;
		}
		else
		{
			i = allTris[parent].AddParentPath(adjustedId) + 1;
			if (!(heat <= 1.5f))
			{
				costToGrass = ((!(costToGrass <= cost)) ? cost : costToGrass);
			}
			if (crossedPressure)
			{
				costToPressure = ((!(costToPressure <= cost)) ? cost : costToPressure);
			}
			if (i < 16)
			{
				CamScript.singletonCam.BotPaths[adjustedId, i] = new Vector3(parentPortal.x, 0f, parentPortal.y);
				CamScript.singletonCam.BotStates[adjustedId].pathLength = Mathf.Min(16, i + 1);
			}
			result = i;
		}
		return result;
	}

	/// <summary>
	/// Moves this triangle from the grey list to black, then relaxes each neighbour through the
	/// midpoint of the shared edge; the loop index stays in the static i for AddToGreyList.
	/// </summary>
	public virtual void Blacken(Vector2 target)
	{
		colour = 2;
		if ((int)firstGrey == index)
		{
			firstGrey = (TriColour)next;
			if ((int)firstGrey >= 0)
			{
				allTris[(int)firstGrey].previous = -1;
			}
		}
		else
		{
			// This triangle is not the head here, so previous holds a valid index under the list's
			// linking.
			allTris[previous].next = next;
			if (next >= 0)
			{
				allTris[next].previous = previous;
			}
		}
		i = 0;
		for (; i < 3; i++)
		{
			if (neighbours[i] < 0)
			{
				continue;
			}
			int neighbourColour = allTris[neighbours[i]].colour;
			if (neighbourColour == 0)
			{
				allTris[neighbours[i]].colour = 1;
				allTris[neighbours[i]].parent = index;
				allTris[neighbours[i]].parentPortal = midPoint(vertices[i], vertices[(i != 2) ? (i + 1) : 0]);
				allTris[neighbours[i]].heuristic = (allTris[neighbours[i]].parentPortal - target).magnitude;
				// Cost grows by the portal-to-portal distance times this triangle's heat; the
				// heuristic is the straight-line distance from the new portal to the target.
				allTris[neighbours[i]].cost = cost + (allTris[neighbours[i]].parentPortal - parentPortal).magnitude * heat;
				AddToGreyList(allTris[neighbours[i]].heuristic + allTris[neighbours[i]].cost);
				// A pressures value above 0.5 marks the edge as a pressure crossing.
				if (!(pressures[i] <= 0.5f))
				{
					allTris[neighbours[i]].crossedPressure = true;
				}
				else
				{
					allTris[neighbours[i]].crossedPressure = false;
				}
			}
			else
			{
				if (neighbourColour != 1)
				{
					continue;
				}
				vectorResult = midPoint(vertices[i], vertices[(i != 2) ? (i + 1) : 0]);
				dx = (vectorResult - target).magnitude;
				dy = cost + (vectorResult - parentPortal).magnitude * heat;
				// A grey neighbour is re-parented only when the new total is strictly lower, and
				// it is unlinked and reinserted so the list stays sorted.
				if (!(allTris[neighbours[i]].heuristic + allTris[neighbours[i]].cost <= dx + dy))
				{
					allTris[neighbours[i]].parent = index;
					allTris[neighbours[i]].parentPortal = vectorResult;
					allTris[neighbours[i]].heuristic = dx;
					allTris[neighbours[i]].cost = dy;
					if ((int)firstGrey == neighbours[i])
					{
						firstGrey = (TriColour)allTris[neighbours[i]].next;
						if ((int)firstGrey >= 0)
						{
							allTris[(int)firstGrey].previous = -1;
						}
					}
					else
					{
						allTris[allTris[neighbours[i]].previous].next = allTris[neighbours[i]].next;
						if (allTris[neighbours[i]].next >= 0)
						{
							allTris[allTris[neighbours[i]].next].previous = allTris[neighbours[i]].previous;
						}
					}
					AddToGreyList(dx + dy);
					if (!(pressures[i] <= 0.5f))
					{
						allTris[neighbours[i]].crossedPressure = true;
					}
					else
					{
						allTris[neighbours[i]].crossedPressure = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks from this triangle along startVec to targetVec edge by edge, setting its own colour to
	/// 2 so the walk never re-enters it and back to 0 on return. The walk fails at a missing
	/// neighbour, or at a neighbour with heat above 1.5 unless ignoreGrass is set. Past 10 units,
	/// and unless ignorePressure is set, it also fails at a crossing closer to a hard vertex than
	/// min(8, distance travelled). For example, 20 units along an edge of length 10, a crossing at
	/// x = 0.5 lies 5 from vertex k, which is under 8.
	/// </summary>
	public virtual bool HasLOS(Vector2 startVec, Vector2 targetVec)
	{
		Vector2 crossing = new Vector2(0f, 0f);
		bool result = false;
		float magnitude = (startVec - targetVec).magnitude;
		colour = 2;
		for (int k = 0; k < 3; k++)
		{
			// crossing.x is the position along the edge (0 to 1); crossing.y is the fraction of
			// the way from startVec to targetVec.
			crossing = rayRayIntersection(vertices[k], vertices[(k != 2) ? (k + 1) : 0] - vertices[k], startVec, targetVec - startVec);
			if (!(crossing.x < 0f) && !(crossing.x > 1f))
			{
				// The edge lies at or past the target, so the target is inside this triangle.
				if (!(crossing.y < 1f))
				{
					colour = 0;
					return true;
				}
				if (!(crossing.y < 0f) && neighbours[k] >= 0 && (ignoreGrass || !(allTris[neighbours[k]].heat > 1.5f)))
				{
					if (!ignorePressure && !(magnitude * crossing.y <= 10f))
					{
						if (hardEdge[k] && !(crossing.x * lengths[k] >= Mathf.Min(8f, crossing.y * magnitude)))
						{
							colour = 0;
							return false;
						}
						if (hardEdge[(k != 2) ? (k + 1) : 0] && !((1f - crossing.x) * lengths[k] >= Mathf.Min(8f, crossing.y * magnitude)))
						{
							colour = 0;
							return false;
						}
					}
					if (allTris[neighbours[k]].colour == 0)
					{
						result = allTris[neighbours[k]].HasLOS(startVec, targetVec);
						colour = 0;
						return result;
					}
				}
			}
		}
		colour = 0;
		return false;
	}

	/// <summary>
	/// Same walk as HasLOS, but returns how far the sight line gets as a fraction of startVec to
	/// targetVec: 1 at the target, the crossing fraction at a blocking hard vertex, or the furthest
	/// fraction of an edge into a missing or hot neighbour.
	/// </summary>
	public virtual float GetLOS(Vector2 startVec, Vector2 targetVec)
	{
		Vector2 crossing = new Vector2(0f, 0f);
		float result = 0f;
		float magnitude = (startVec - targetVec).magnitude;
		colour = 2;
		for (int k = 0; k < 3; k++)
		{
			crossing = rayRayIntersection(vertices[k], vertices[(k != 2) ? (k + 1) : 0] - vertices[k], startVec, targetVec - startVec);
			if (!(crossing.x < 0f) && !(crossing.x > 1f))
			{
				if (!(crossing.y < 1f))
				{
					colour = 0;
					return 1f;
				}
				if (!(crossing.y < 0f))
				{
					if (neighbours[k] >= 0 && (ignoreGrass || !(allTris[neighbours[k]].heat > 1.5f)))
					{
						if (!ignorePressure && !(magnitude * crossing.y <= 10f))
						{
							if (hardEdge[k] && !(crossing.x * lengths[k] >= Mathf.Min(8f, crossing.y * magnitude)))
							{
								colour = 0;
								return crossing.y;
							}
							if (hardEdge[(k != 2) ? (k + 1) : 0] && !((1f - crossing.x) * lengths[k] >= Mathf.Min(8f, crossing.y * magnitude)))
							{
								colour = 0;
								return crossing.y;
							}
						}
						if (allTris[neighbours[k]].colour == 0)
						{
							result = allTris[neighbours[k]].GetLOS(startVec, targetVec);
							colour = 0;
							return result;
						}
						continue;
					}
					result = Mathf.Max(result, crossing.y);
				}
			}
		}
		colour = 0;
		return result;
	}

	/// <summary>
	/// Walks the segment whatever the heat or pressure and lowers the static boundary to the first
	/// fraction where heat crosses 1.5 between triangles; because boundary is only ever lowered,
	/// the caller must set it first. Returns 1 when the walk reaches the target, otherwise the
	/// furthest fraction of an edge that has no neighbour.
	/// </summary>
	public virtual float GetEnvironment(Vector2 startVec, Vector2 targetVec)
	{
		Vector2 crossing = new Vector2(0f, 0f);
		float result = 0f;
		colour = 2;
		for (int k = 0; k < 3; k++)
		{
			crossing = rayRayIntersection(vertices[k], vertices[(k != 2) ? (k + 1) : 0] - vertices[k], startVec, targetVec - startVec);
			if (!(crossing.x < 0f) && !(crossing.x > 1f))
			{
				if (!(crossing.y < 1f))
				{
					colour = 0;
					return 1f;
				}
				if (!(crossing.y < 0f))
				{
					if (neighbours[k] >= 0)
					{
						if (!(crossing.y >= boundary) && (allTris[neighbours[k]].heat > 1.5f) != (heat > 1.5f))
						{
							boundary = crossing.y;
						}
						if (allTris[neighbours[k]].colour == 0)
						{
							result = allTris[neighbours[k]].GetEnvironment(startVec, targetVec);
							colour = 0;
							return result;
						}
					}
					else
					{
						result = Mathf.Max(result, crossing.y);
					}
				}
			}
		}
		colour = 0;
		return result;
	}

	/// <summary>
	/// Precomputes the barycentric dot products and the edge lengths; run it after the vertices
	/// change and before calling contains.
	/// </summary>
	public virtual void updateConstants()
	{
		v0 = vertices[2] - vertices[0];
		v1 = vertices[1] - vertices[0];
		dot00 = Vector2.Dot(v0, v0);
		dot01 = Vector2.Dot(v0, v1);
		dot11 = Vector2.Dot(v1, v1);
		invDenom = dot00 * dot11 - dot01 * dot01;
		if (invDenom != 0f)
		{
			invDenom = 1f / invDenom;
		}
		lengths[0] = (vertices[0] - vertices[1]).magnitude;
		lengths[1] = (vertices[1] - vertices[2]).magnitude;
		lengths[2] = (vertices[2] - vertices[0]).magnitude;
	}

	/// <summary>
	/// Barycentric test in which u weights vertices[2] - vertices[0] and v weights vertices[1] -
	/// vertices[0]; points on the edges count as inside.
	/// </summary>
	public virtual bool contains(Vector2 pos)
	{
		v2 = pos - vertices[0];
		dot02 = Vector2.Dot(v0, v2);
		dot12 = Vector2.Dot(v1, v2);
		u = (dot11 * dot02 - dot01 * dot12) * invDenom;
		v = (dot00 * dot12 - dot01 * dot02) * invDenom;
		return !(u < 0f) && !(v < 0f) && !(u + v > 1f);
	}

	public static Vector2 midPoint(Vector2 a, Vector2 b)
	{
		return (a + b) * 0.5f;
	}

	/// <summary>
	/// Drops the first count portals: with pathLength 5 and count 2, slots 2 to 4 move to 0 to 2
	/// and the length becomes 3.
	/// </summary>
	public static void PathPop(int adjustedId, int count)
	{
		for (int k = 0; k < CamScript.singletonCam.BotStates[adjustedId].pathLength - count; k++)
		{
			CamScript.singletonCam.BotPaths[adjustedId, k] = CamScript.singletonCam.BotPaths[adjustedId, k + count];
		}
		CamScript.singletonCam.BotStates[adjustedId].pathLength = CamScript.singletonCam.BotStates[adjustedId].pathLength - count;
	}

	/// <summary>
	/// The whole part of index picks a slot, clamped to the last one, and the fraction blends
	/// toward the next slot, or toward pathEnd from the last slot. With pathLength 3, an index of
	/// 1.5 is midway between slots 1 and 2, and 2.25 is a quarter of the way from slot 2 to
	/// pathEnd.
	/// </summary>
	public static Vector2 PathPoint(int adjustedId, float index)
	{
		int portal = Mathf.Min(Mathf.FloorToInt(index), CamScript.singletonCam.BotStates[adjustedId].pathLength - 1);
		index -= Mathf.Floor(index);
		Vector3 point = default(Vector3);
		if (portal < CamScript.singletonCam.BotStates[adjustedId].pathLength - 1)
		{
			point = Vector3.Lerp(CamScript.singletonCam.BotPaths[adjustedId, portal], CamScript.singletonCam.BotPaths[adjustedId, portal + 1], index);
		}
		else
		{
			point = Vector3.Lerp(CamScript.singletonCam.BotPaths[adjustedId, portal], CamScript.singletonCam.BotStates[adjustedId].pathEnd, index);
		}
		return new Vector2(point.x, point.z);
	}

	/// <summary>
	/// Binary-searches the path parameter for the furthest point visible from startPos within
	/// maxPoints. With 8 points, guess starts at 4 with step 2 and moves to 6 if visible or 2 if
	/// not, and the step halves on each of the resolution rounds. Returns startPos if no candidate
	/// is visible.
	/// </summary>
	public static Vector2 RefineBinary(int adjustedId, int startTri, Vector2 startPos, int maxPoints, int resolution)
	{
		Vector2 bestPoint = startPos;
		Vector2 candidate = default(Vector2);
		float guess = default(float);
		float step = default(float);
		guess = Mathf.Min(CamScript.singletonCam.BotStates[adjustedId].pathLength, maxPoints);
		if (guess <= 0 || startTri < 0)
		{
			return startPos;
		}
		guess *= 0.5f;
		step = guess * 0.5f;
		// HasLOS only enters white triangles.
		WhitenAll();
		for (int k = 0; k < resolution; k++)
		{
			candidate = PathPoint(adjustedId, guess);
			if (allTris[startTri].HasLOS(startPos, candidate))
			{
				bestPoint = candidate;
				guess += step;
			}
			else
			{
				guess -= step;
			}
			step *= 0.5f;
		}
		// Pops the portals before the final guess: a guess of 5.3 pops 4, so old slot 4 becomes
		// slot 0, and a guess at or past pathLength pops one more.
		if (!(guess < 2f))
		{
			PathPop(adjustedId, Mathf.FloorToInt(guess) - ((!(guess < CamScript.singletonCam.BotStates[adjustedId].pathLength)) ? 2 : 1));
		}
		return bestPoint;
	}

	/// <summary>
	/// Solves aa + x*ad = ba + y*bd and returns (x, y); parallel lines give (-1, -1), which fails
	/// the callers' 0-to-1 range check. It writes static scratch fields.
	/// </summary>
	public static Vector2 rayRayIntersection(Vector2 aa, Vector2 ad, Vector2 ba, Vector2 bd)
	{
		dx = ba.x - aa.x;
		dy = ba.y - aa.y;
		det = bd.x * ad.y - bd.y * ad.x;
		if (det == 0f)
		{
			vectorResult.x = (vectorResult.y = -1f);
		}
		else
		{
			vectorResult.x = (dy * bd.x - dx * bd.y) / det;
			vectorResult.y = (dy * ad.x - dx * ad.y) / det;
		}
		return vectorResult;
	}

	/// <summary>
	/// Finds the closest point to p on segment ab by clamping the projection parameter to 0..1; a
	/// zero-length segment returns a.
	/// </summary>
	public static Vector2 pointEdge(Vector2 a, Vector2 b, Vector2 p)
	{
		vectorResult = b - a;
		dx = Vector2.Dot(vectorResult, vectorResult);
		if (dx == 0f)
		{
			return a;
		}
		dx = (Vector2.Dot(vectorResult, p) - Vector2.Dot(vectorResult, a)) / dx;
		dx = Mathf.Clamp(dx, 0f, 1f);
		return vectorResult * dx + a;
	}

	public virtual void Main()
	{
	}
}
