using UnityEngine;

public static class Orientation
{
	// nearest quarter turn of the y angle as 1..4 (0 -> 1, 90 -> 2, 180 -> 3, 270 -> 4)
	public static int FloatToOrientation(float angle)
	{
		int quarter = Mathf.RoundToInt(angle / 90f) % 4;
		if (quarter < 0)
		{
			quarter += 4;
		}
		return quarter + 1;
	}

	public static float OrientationToFloat(int orientation)
	{
		return orientation * 90f;
	}
}
