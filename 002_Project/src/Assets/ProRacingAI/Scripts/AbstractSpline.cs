/// <summary>
/// Base for splines over a point type T: turns a path into control points, interpolates at
/// parameter t, and measures distance between two t values, using 20 subdivisions by default.
/// </summary>
public abstract class AbstractSpline<T>
{
	public static int DEFAULT_SUBDIVISIONS = 20;

	public abstract T[] GenerateControlPoints(T[] path, bool closedPath);

	public float GetDistance(T[] controlPoints, bool closedPath, float t1, float t2)
	{
		return GetDistance(controlPoints, closedPath, t1, t2, DEFAULT_SUBDIVISIONS);
	}

	public abstract float GetDistance(T[] controlPoints, bool closedPath, float t1, float t2, int subdivisions);

	public abstract T Interpolate(T[] controlPoints, bool closedPath, float t);
}
