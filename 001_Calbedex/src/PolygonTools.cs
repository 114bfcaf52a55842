/*
 * Geometry helpers over flat point lists, where BuildOffsetOutline and ChainSegments read each
 * consecutive pair (indices 2k, 2k+1) as one line segment. ConvexHull wraps the points with a
 * gift-wrapping walk that starts at the lowest point. BuildOffsetOutline takes that hull and keeps
 * each edge that matches an input segment. It replaces each other edge with a walk along nearby
 * segments, so the outline follows the shape instead of bridging gaps. ChainSegments separately
 * joins the segment pairs into connected polylines by matching endpoints within a tolerance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PolygonTools {
	/// <summary>Generate convex envelope from existing points</summary>
	public static List<Point2D> ConvexHull( List<Point2D> lines, double proximityTolerance ) {
		if( lines.Count == 0 ) return new List<Point2D>();
		// Picks the point with the smallest Y as the start. On ties the earliest index wins
		// because the comparison is strict. Because the start is lowest, every other point lies on
		// or above the initial +X heading.
		int lowest = 0;
		for( int i = 1; i < lines.Count; i++ ) {
			if( lines[i].Y < lines[lowest].Y ) lowest = i;
		}
		return ConvexHull( lines, lowest, proximityTolerance );
	}

	/// <summary>Generate convex envelope from existing points</summary>
	private static List<Point2D> ConvexHull( List<Point2D> lines, int start, double proximityTolerance ) {
		Point2D cur = lines[start];
		// The walk starts heading along +X. Each step keeps the point whose direction from cur has
		// the largest cosine with the current heading, which is the smallest turn, so the hull is
		// traced counterclockwise.
		Point2D axis = new Point2D( 1, 0 );
		double tolerance = proximityTolerance;
		List<Point2D> envelope = new List<Point2D>();
		// Bounded by the point count so a walk that never closes still ends.
		while( envelope.Count < lines.Count ) {
			envelope.Add( cur );
			Point2D next = default( Point2D );
			double angle = double.MinValue;
			foreach( var item in lines ) {
				Point2D diff = item - cur;
				double dist = diff.Length();
				// Points within tolerance of cur, including cur itself, are skipped so they cannot
				// give a zero-length direction.
				if( dist < tolerance ) continue;
				// Example: with cur (0,0) and heading (1,0), (2,0) scores 1 and (1,1) scores about
				// 0.707, so (2,0) is chosen. On equal scores the first in list order is kept
				// because of the <= test.
				double angle2 = ( diff.Dot( axis ) / dist );
				if( angle2 <= angle ) continue;
				next = item;
				angle = angle2;
			}
			// Stops once the chosen point is back at the first hull vertex, or once the first
			// vertex scores at least as well as the chosen turn, which closes the loop.
			if( angle < double.MinValue || next.Distance( envelope[0] ) < tolerance ) {
				break;
			} else if( envelope.Count > 1 && Point2D.Normalize( envelope[0] - cur ).Dot( axis ) >= angle - tolerance ) {
				break;
			}
			// The heading becomes the direction of the edge just taken, so the next cosine
			// measures the turn relative to it.
			axis = Point2D.Normalize( next - cur );
			cur = next;
		}
		return envelope;
	}

	/// <summary>Builds an outline around the segment pairs, following the segments where the convex envelope bridges a gap</summary>
	public static List<Point2D> BuildOffsetOutline( List<Point2D> lines ) {
		if( lines.Count == 0 ) return new List<Point2D>();
		Bounds bounds = new Bounds();
		int start = 0;
		for( int i = 1; i < lines.Count; i++ ) {
			bounds.Extend( lines[i] );
			if( lines[i].Y < lines[start].Y ) start = i;
		}
		// Tolerances scale with the larger bounding box side: a 200-unit extent gives 1.0 for
		// proximity_tolerance and 0.05 for the fine tolerance.
		double proximity_tolerance = Math.Max( bounds.Max.X - bounds.Min.X, bounds.Max.Y - bounds.Min.Y ) * 0.005;
		double proximity_fine_tolerance = proximity_tolerance * 0.05;
		// The hull uses a tiny fixed tolerance so only near-identical points merge. With fewer
		// than three vertices there is no area to trace, so the hull is returned unchanged.
		var hull = ConvexHull( lines, start, 1e-5 );
		if( hull.Count < 3 ) return hull;

		var trimmed_hull = new List<Point2D>();
		// Each iteration emits the outline for the hull edge from hull[i] to hull[i+1], with old
		// as the previous vertex.
		for( int i = 0; i < hull.Count; i++ ) {
			Point2D point = hull[i];
			Point2D old = hull[( i - 1 + hull.Count ) % hull.Count];
			bool original = false;
			// An edge that matches an input segment in either direction already follows the shape,
			// so its start vertex is kept as is.
			for( int j = 0; j < lines.Count; j += 2 ) {
				if( lines[j] == point && lines[j + 1] == hull[( i + 1 ) % hull.Count] || lines[j + 1] == point && lines[j] == hull[( i + 1 ) % hull.Count] ) {
					original = true;
					break;
				}
			}
			if( original ) {
				trimmed_hull.Add( point );
				continue;
			}
			var curP = new List<Point2D>();
			bool foundEnd = false;
			// Otherwise the code walks along segments. Each round casts a ray from old through
			// point, extended by proximity_tolerance to curE, and finds where it meets or touches
			// a segment. It then continues along that segment toward the endpoint with the
			// smallest, most clockwise turn.
			while( curP.Count < lines.Count ) {
				Point2D nextPoint = new Point2D( 0, 0 );
				Point2D nextEnd = nextPoint;
				Point2D aabbMin = old;
				Point2D aabbMax = old;
				Point2D curE = point;
				Point2D curV = point - old;
				Point2D curO = Point2D.Normalize( curV ) * proximity_tolerance;
				curE += curO;
				{
					// This box around old..curE lets segments whose extended box cannot reach the
					// ray be rejected cheaply.
					aabbMin = old;
					aabbMax = old;
					if( curE.X < old.X ) {
						aabbMin.X = curE.X;
					} else {
						aabbMax.X = curE.X;
					}
					if( curE.Y < old.Y ) {
						aabbMin.Y = curE.Y;
					} else {
						aabbMax.Y = curE.Y;
					}
				}
				double bestPoint = double.MaxValue;
				double bestAngle = double.MaxValue;
				for( int j = 0; j < lines.Count; j += 2 ) {
					Point2D ps = lines[j];
					Point2D pe = lines[j + 1];
					double ds = ps.Distance( point );
					double de = pe.Distance( point );
					Point2D p;
					// A segment endpoint within proximity_tolerance of point is taken directly,
					// with the nearer start preferred. Otherwise the segment, lengthened by the
					// tolerance at both ends, is intersected with the ray.
					if( ds < de && ds < proximity_tolerance ) {
						p = ps;
					} else if( de < proximity_tolerance ) {
						p = pe;
					} else {
						Point2D ext = ( Point2D.Normalize( pe - ps ) * proximity_tolerance );
						ps -= ext;
						pe += ext;
						Point2D boxMin = ps;
						Point2D boxMax = ps;
						if( pe.X < ps.X ) {
							boxMin.X = pe.X;
						} else {
							boxMax.X = pe.X;
						}
						if( pe.Y < ps.Y ) {
							boxMin.Y = pe.Y;
						} else {
							boxMax.Y = pe.Y;
						}
						if( boxMax.X < aabbMin.X || boxMax.Y < aabbMin.Y || boxMin.Y > aabbMax.Y || boxMin.X > aabbMax.X ) continue;
						p = GeometryUtils.LineIntersection( old, point, lines[j], lines[j + 1] );
						// Rejects intersections that lie before old, past curE, or outside the
						// segment's span.
						if( Point2D.Dot( curV, p - old ) < 0 || Point2D.Dot( curV, p - curE ) > 0 || Point2D.Dot( pe - ps, p - ps ) < 0 || Point2D.Dot( pe - ps, p - pe ) > 0 ) continue;
					}
					Point2D dir2 = ( p - old );
					double dist2 = dir2.Length();
					// Hits too close to old are ignored unless they are point itself. Hits farther
					// than the best so far by a full tolerance are dropped.
					if( !( dist2 > proximity_fine_tolerance || p == point ) ) continue;
					if( dist2 >= bestPoint + proximity_tolerance ) continue;
					double angle1 = ( float ) ( Math.PI * 2.0 );
					double angle2 = angle1;
					dir2 = ( lines[j] - p );
					double len1 = dir2.Length();
					dir2 = ( lines[j + 1] - p );
					double len2 = dir2.Length();
					double a0 = ( float ) Math.Atan2( curV.Y, curV.X );
					// Computes the signed turn from the ray direction to each endpoint, brought to
					// about [-π, π) and shifted down by 0.01; negative means clockwise. Example: a
					// ray along +X and an endpoint straight up give π/2 − 0.01. An endpoint within
					// fine tolerance of p keeps 2π unless it is the farther of the two.
					if( len1 > proximity_fine_tolerance || len1 > len2 ) angle1 = ( Math.Atan2( lines[j].Y - p.Y, lines[j].X - p.X ) - a0 + Math.PI * 3.0 - 0.01 ) % ( Math.PI * 2.0 ) - Math.PI;
					if( len2 > proximity_fine_tolerance || len2 > len1 ) angle2 = ( Math.Atan2( lines[j + 1].Y - p.Y, lines[j + 1].X - p.X ) - a0 + Math.PI * 3.0 - 0.01 ) % ( Math.PI * 2.0 ) - Math.PI;
					// Skips segments that only turn left when a clockwise candidate already exists
					// or the hit falls short of point. Otherwise it prefers candidates that are
					// nearer or turn less, compared within fine tolerance.
					if( angle1 > proximity_fine_tolerance && angle2 > proximity_fine_tolerance && ( bestAngle < proximity_fine_tolerance || dist2 < curV.Length() ) ) continue;
					if( bestAngle < proximity_fine_tolerance && bestPoint + proximity_fine_tolerance < dist2 ) continue;
					if( angle1 >= bestAngle && angle2 >= bestAngle && dist2 > bestPoint - proximity_fine_tolerance ) continue;
					// nextEnd is the endpoint with the smaller turn, so the next round travels
					// along the segment in that direction.
					bestPoint = System.Math.Min( dist2, bestPoint );
					bestAngle = ( angle1 < angle2 ) ? angle1 : angle2;
					nextPoint = p;
					nextEnd = angle1 < angle2 ? lines[j] : lines[j + 1];
				}
				// With no candidate, bestPoint stays at double.MaxValue. On the first round this
				// keeps the plain hull vertex; in later rounds foundEnd is still true, so the
				// partial walk is kept.
				if( bestPoint >= float.MaxValue ) break;
				foundEnd = true;
				// Reaching the next hull vertex finishes the detour successfully.
				if( curP.Count > 0 && nextPoint.Distance( hull[( i + 1 ) % hull.Count] ) < proximity_fine_tolerance ) break;
				// Revisiting a walked point or touching any other hull vertex abandons the walk,
				// and hull[i] is kept alone.
				for( int j = 0; j < curP.Count; j++ ) {
					if( nextPoint == curP[j] ) {
						foundEnd = false;
						break;
					}
				}
				for( int j = 0; j < hull.Count; j++ ) {
					if( j == i || j == ( i + 1 ) % hull.Count ) continue;
					if( nextPoint.Distance( hull[j] ) < proximity_fine_tolerance ) {
						foundEnd = false;
						break;
					}
				}
				if( foundEnd == false ) break;
				curP.Add( nextPoint );
				// The hit becomes the new ray origin and the chosen endpoint becomes its target.
				old = nextPoint;
				point = nextEnd;
			}
			if( foundEnd ) {
				trimmed_hull.AddRange( curP );
				continue;
			}
			trimmed_hull.Add( hull[i] );
			continue;
		}
		return trimmed_hull;
	}

	/// <summary>Joins point pairs into chains of connected points</summary>
	public static List<List<Point2D>> ChainSegments( List<Point2D> points, double proximityTolerance ) {
		// Fewer than two points form no segment, so the result is an empty list.
		if( points.Count < 2 ) return new List<List<Point2D>>();
		List<List<Point2D>> orphans = new List<List<Point2D>>();
		List<Point2D> cur, chain;
		List<List<Point2D>> paths = new List<List<Point2D>>();

		// Put every pair in directly as a 2-point path.
		for( int i = 0; i < points.Count / 2; i++ ) {
			// An odd trailing point has no partner, and the Count/2 bound ignores it.
			var list = new List<Point2D>();
			list.Add( points[i * 2] );
			list.Add( points[i * 2 + 1] );
			orphans.Add( list );
		}

		// Each round pops the last orphan and compares it with paths, newest first. A merge
		// removes one path and requeues the merged one, so the total count drops by one each time
		// and the loop ends.
		while( orphans.Count > 0 ) {
			cur = orphans[orphans.Count - 1];
			orphans.RemoveAt( orphans.Count - 1 );

			bool removed = true;
			for( int j = paths.Count - 1; j >= 0; j-- ) {
				chain = paths[j];

				// Four endpoint tests decide orientation. When several match, the end of chain is
				// handled first.
				bool cStart = chain[0].Distance( cur[0] ) < proximityTolerance;
				bool cFront = chain[0].Distance( cur[cur.Count - 1] ) < proximityTolerance;
				bool eStart = chain[chain.Count - 1].Distance( cur[0] ) < proximityTolerance;
				bool eFront = chain[chain.Count - 1].Distance( cur[cur.Count - 1] ) < proximityTolerance;

				// Glue segment to the end or the start of a path.
				if( eStart || eFront ) {
					if( eFront ) {
						cur.Reverse();
					}
					// The chain's last point is dropped so the touching pair keeps only cur's
					// first point. Example: chain [A,B] and cur [B',C], with B' near B, become
					// [A,B',C].
					chain.RemoveAt( chain.Count - 1 );
					chain.AddRange( cur );
				} else if( cFront || cStart ) {
					if( cStart ) {
						cur.Reverse();
					}
					// Likewise, cur's last point is dropped before prepending, so the chain's
					// first point stays.
					cur.RemoveAt( cur.Count - 1 );
					chain.InsertRange( 0, cur );
				}

				// If the segment was attached, queue the merged path again.
				if( cStart || eFront || cFront || eStart ) {
					removed = false;
					paths.RemoveAt( j );
					orphans.Add( chain );
					break;
				}
			}

			// Nothing can be attached, so seed a new contour with the existing segment.
			if( removed ) {
				paths.Add( cur );
			}
		}

		foreach( var path in paths ) {
			// A path whose ends meet within tolerance is closed, so its repeated last point is
			// removed. A two-point path with near ends shrinks to one point.
			if( path[0].Distance( path[path.Count - 1] ) < proximityTolerance ) {
				path.RemoveAt( path.Count - 1 );
			}
		}
		return paths;
	}
}
