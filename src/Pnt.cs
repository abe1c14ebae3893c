/*
 * A point on the field in pixels, as the route control hands it back.
 */
public static class Pnt
{
	public struct Point2D
	{
		public int x;
		public int y;

		public Point2D(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
