/*
 * Finds the point of an array that lies nearest to a position, by building the tree once with
 * MakeFromPoints and then asking FindNearest any number of times. Every node holds the same array,
 * and each node splits its share of the points on x, y and z in turn, using the median point of
 * its range as the pivot. FindNearest returns an index into that array, so the array must not
 * change after the tree is built. The search walks first into the half that holds the position and
 * crosses the splitting plane only when the plane is nearer than the best point found so far.
 */
using UnityEngine;

// A 3-d tree over a set of points, to find the point nearest to a position quickly.
public class KDTree
{
	private KDTree lower;
	private KDTree higher;
	private int pivotIndex;
	private int axis;
	private Vector3[] points;

	private KDTree() {}

	#region PUBLIC

	public static KDTree MakeFromPoints(Vector3[] points)
	{
		int[] indices = new int[points.Length];
		for (int i = 0; i < indices.Length; ++i)
		{
			indices[i] = i;
		}
		// The index array and the key array are made once here and shared by every recursive call,
		// and each call touches only its own range. An empty array gives one node whose pivot is
		// -1.
		return MakeFromPointsInner(0, 0, indices.Length - 1, points, indices, new float[indices.Length]);
	}

	// The index of the point nearest to 'position'; -1 when the tree holds no point.
	public int FindNearest(Vector3 position)
	{
		if (points == null || points.Length == 0)
		{
			return -1;
		}
		float bestSqrDistance = float.MaxValue;
		int bestIndex = -1;
		Search(position, ref bestSqrDistance, ref bestIndex);
		return bestIndex;
	}

	#endregion

	#region PRIVATE

	private static KDTree MakeFromPointsInner(int depth, int start, int end, Vector3[] points, int[] indices, float[] keys)
	{
		KDTree root = new KDTree();
		root.points = points;
		root.axis = depth % 3;
		if (end < start)
		{
			root.pivotIndex = -1;
			return root;
		}

		for (int i = start; i <= end; ++i)
		{
			keys[i] = points[indices[i]][root.axis];
		}
		// Sorting the keys also reorders the indices over the same range, so the middle entry is
		// the median point along this axis. A child's later sort moves entries only inside that
		// child's half.
		System.Array.Sort(keys, indices, start, end - start + 1);

		// For the range 0..3, middle is 1, so one point goes to the lower child and two go to the
		// higher child.
		int middle = (start + end) / 2;
		root.pivotIndex = indices[middle];
		if (middle > start)
		{
			root.lower = MakeFromPointsInner(depth + 1, start, middle - 1, points, indices, keys);
		}
		if (middle < end)
		{
			root.higher = MakeFromPointsInner(depth + 1, middle + 1, end, points, indices, keys);
		}
		return root;
	}

	private void Search(Vector3 position, ref float bestSqrDistance, ref int bestIndex)
	{
		if (pivotIndex < 0)
		{
			return;
		}
		Vector3 pivot = points[pivotIndex];
		float sqrDistance = (pivot - position).sqrMagnitude;
		if (sqrDistance < bestSqrDistance)
		{
			bestSqrDistance = sqrDistance;
			bestIndex = pivotIndex;
		}

		// The value is negative when the position lies on the lower side of the pivot's splitting
		// plane. A tie searches the lower side first.
		float planeDistance = position[axis] - pivot[axis];
		KDTree near = planeDistance <= 0.0f ? lower : higher;
		KDTree far = planeDistance <= 0.0f ? higher : lower;
		if (near != null)
		{
			near.Search(position, ref bestSqrDistance, ref bestIndex);
		}
		// Any point across the plane is at least |planeDistance| away, so that half is skipped
		// when the squared gap is not below the best squared distance found so far.
		if (far != null && planeDistance * planeDistance < bestSqrDistance)
		{
			far.Search(position, ref bestSqrDistance, ref bestIndex);
		}
	}

	#endregion
}
