/*
 * Passes paths, request and options straight to RouteService and returns its int array.
 */
using System.Collections.Generic;

internal sealed class RouteCalculator
{
    public static int[] CalculateRoute(List<List<Vector3>> paths, RouteRequest request, RouteOptions options)
    {
        return RouteService.Calculate(paths, request, options);
    }
}
