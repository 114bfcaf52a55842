/*
 * Builds a square payload around a center as its top-left and bottom-right corners, with Y growing
 * upward. Center (10, 20) with size 4 gives (8, 22) and (12, 18).
 */
using System.Collections.Generic;

internal static class RangeFactory
{
	public static SheetPayload CreateRange(double centerX, double centerY, double size)
	{
		double[] topLeft = new double[] { centerX - size / 2d, centerY + size / 2d };
		double[] bottomRight = new double[] { centerX + size / 2d, centerY - size / 2d };
		return new SheetPayload(new List<double[]>(new double[][] { topLeft, bottomRight }));
	}
}
