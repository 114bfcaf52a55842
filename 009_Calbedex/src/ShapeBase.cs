/*
 * Defines the shared contract for shape elements, leaving geometry edits, tessellation, XML output
 * and validation to subclasses. Each shape computes its bounding box lazily once and merges it
 * into a caller's box until the box is cleared or replaced. TypeNames and ParseElement use the
 * same string keys, so a shape's element name maps back to the factory that reads it. The
 * JoinItems helpers build separator-delimited text from lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;


public abstract class ShapeBase
{
	private protected BoundingBox? context;
	public int Row;
	public int Column;
	public uint? Version;

	public abstract void WriteElement( Vector2 position );
	public abstract void WriteNumber( double value );
	public abstract void RotateAround( double value, Vector2 position );
	public abstract void InitializeContext( BoundingBox box );
	public abstract void Tessellate( ref List<Vector2> points, ref List<int> indices, BoundingBox box );
	public abstract XElement ToXElement( bool flag, int indent );
	public abstract bool IsValid();

	/// <summary>
	/// Each of the 13 entries uses the same string id that ParseElement matches for that type.
	/// </summary>
	public static readonly Dictionary<Type, string> TypeNames = new() {
		{ typeof( ArcEntity ), StringTable.kjf( 1874177445 ) },
		{ typeof( EllipticArc ), StringTable.kjf( 1874177371 ) },
		{ typeof( CoordinateValue ), StringTable.kjf( 1874177353 ) },
		{ typeof( LineSegment ), StringTable.kjf( 1874173259 ) },
		{ typeof( TriplePointEntry ), StringTable.kjf( 1874177402 ) },
		{ typeof( ElementGroup ), StringTable.kjf( 1874177388 ) },
		{ typeof( Glyph ), StringTable.kjf( 1874177689 ) },
		{ typeof( MarkerElement ), StringTable.kjf( 1874177309 ) },
		{ typeof( Mesh2 ), StringTable.kjf( 1874177298 ) },
		{ typeof( EmbeddedFile ), StringTable.kjf( 1874177648 ) },
		{ typeof( BezierCurve ), StringTable.kjf( 1874177287 ) },
		{ typeof( LinkAnnotation ), StringTable.kjf( 1874177333 ) },
		{ typeof( DrawingGroup ), StringTable.kjf( 1874177313 ) }
	};

	public void ApplyContext( BoundingBox box )
	{
		// The first call creates an empty box and lets the subclass fill it; later calls reuse
		// that box.
		if ( context == null )
		{
			context = new BoundingBox();
			InitializeContext( context );
		}
		// Merges the cached bounds into the caller's box, so one box can gather the bounds of many
		// shapes.
		box.Expand( context );
	}

	public void SetContext( BoundingBox box )
	{
		// Stores the given box itself, so later ApplyContext calls expand from it without calling
		// InitializeContext.
		context = box;
	}

	public void ClearContext()
	{
		context = null;
	}

	public static string? GetTypeName( ShapeBase e )
	{
		// Walks up the base chain, so a subclass of a mapped type gets that type's name. The walk
		// stops before ShapeBase and yields null when nothing matches.
		for ( Type? o = e.GetType(); o != null && o != typeof( ShapeBase ); o = o.BaseType )
		{

			if ( TypeNames.TryGetValue( o, out string? @as ) )
				return @as;

		}
		return null;
	}

	/// <summary>
	/// Dispatches on the local name to each type's factory, passing index only to the factories
	/// that take it; unknown names yield null.
	/// </summary>
	public static ShapeBase? ParseElement( XElement element, int index )
	{
		if ( element.NodeType != XmlNodeType.Element )
			return null;

		string name = element.Name.LocalName;

		if ( name == StringTable.kjf( 1874177445 ) )
			return ArcEntity.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177371 ) )
			return EllipticArc.FromXElement( element, index );
		if ( name == StringTable.kjf( 1874177353 ) )
			return CoordinateValue.FromXml( element );
		if ( name == StringTable.kjf( 1874173259 ) )
			return LineSegment.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177402 ) )
			return TriplePointEntry.FromXml( element );
		if ( name == StringTable.kjf( 1874177388 ) )
			return ElementGroup.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177689 ) )
			return Glyph.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177309 ) )
			return MarkerElement.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177298 ) )
			return Mesh2.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177648 ) )
			return EmbeddedFile.FromXml( element );
		if ( name == StringTable.kjf( 1874177287 ) )
			return BezierCurve.FromXml( element, index );
		if ( name == StringTable.kjf( 1874177333 ) )
			return LinkAnnotation.FromXml( element );
		if ( name == StringTable.kjf( 1874177313 ) )
			return DrawingGroup.FromXml( element );

		return null;
	}

	public static string JoinItems<T>( List<T> items )
	{
		StringBuilder builder = new StringBuilder();
		bool first = true;
		foreach ( T item in items )
		{
			// The separator goes only between items. For example, [1, 2, 3] gives 1, separator, 2,
			// separator, 3, and an empty list gives an empty string.
			if ( !first )
				builder.Append( StringTable.kjf( 1874082313 ) );
			first = false;
			builder.Append( item.ToString() );
		}
		return builder.ToString();
	}

	public static string JoinItems( List<Vector2> points, int indent )
	{
		StringBuilder builder = new StringBuilder();
		bool first = true;
		string format = IndentString( indent );
		foreach ( Vector2 point in points )
		{
			if ( !first )
				builder.Append( StringTable.kjf( 1874082313 ) );
			first = false;
			builder.Append( point.Format( format ) );
		}
		return builder.ToString();
	}

	internal static string IndentString( int count )
	{
		// Returns the fixed prefix followed by count '#' characters, so count 3 appends ###. A
		// negative count throws ArgumentOutOfRangeException.
		return StringTable.kjf( 1874177227 ) + new string( '#', count );
	}
}
