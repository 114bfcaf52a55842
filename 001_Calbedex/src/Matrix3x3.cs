/*
 * Holds several small types used by a layout and geometry layer. Matrix3x3 stores a 2D transform
 * as nine row-major floats and applies it to row vectors, so composed matrices act left to right.
 * NodeList keeps a circular doubly linked list around a sentinel head and hands removed nodes back
 * to a ResourceLoader. Segment is a two-point layout element that translates, scales, reports its
 * bounds and converts to and from text and XML. The remaining classes are thin wrappers: a
 * timeout-aware API client, an enum descriptor, an index builder and a collector of edge-loop
 * output.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using System.Xml.Linq;



public sealed class SlotHolder2
{
	/// <summary>
	/// The array always has length three, and each slot starts at the default value of
	/// Coordinate2D.
	/// </summary>
	public Coordinate2D[] Slots = new Coordinate2D[3];

	public SlotHolder2()
	{
	}
}

internal struct Matrix3x3
{
	/// <summary>
	/// The layout is row-major: index = row * 3 + column. Copies of the struct share this array, so
	/// a setter called on one copy is seen by every copy. A default(Matrix3x3) has no array, so
	/// usable instances come only from the constructor, Zero, Identity or FromArray.
	/// </summary>
	private float[] values;

	public Matrix3x3(float m11, float m12, float m13, float m21, float m22, float m23, float m31, float m32, float m33)
	{
		this.values = new float[]
		{
			m11,
			m12,
			m13,
			m21,
			m22,
			m23,
			m31,
			m32,
			m33
		};
	}

	public static Matrix3x3 Zero()
	{
		return new Matrix3x3(0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f, 0f);
	}
	public static Matrix3x3 Identity()
	{
		return new Matrix3x3(1f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 1f);
	}

	public override int GetHashCode()
	{
		int[] array = new int[9];
		array[0] = this.values[0].GetHashCode();
		array[1] = this.values[1].GetHashCode();
		array[2] = this.values[2].GetHashCode();
		array[3] = this.values[3].GetHashCode();
		array[4] = this.values[4].GetHashCode();
		array[5] = this.values[5].GetHashCode();
		array[6] = this.values[6].GetHashCode();
		array[7] = this.values[7].GetHashCode();
		array[8] = this.values[8].GetHashCode();
		return HashCombiner.ComputeHash(array);
	}

	/// <summary>
	/// Equality compares all nine floats exactly. A matrix that holds NaN is therefore not equal to
	/// itself.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is Matrix3x3 && this == (Matrix3x3)obj;
	}
	public static bool operator ==(Matrix3x3 left, Matrix3x3 right)
	{
		int i = 0;
		while (i < 9)
		{
			if (left.values[i] != right.values[i])
				return false;
			i++;
		}
		return true;
	}

	public static bool operator !=(Matrix3x3 left, Matrix3x3 right)
	{
		return !(left == right);
	}

	public float[] ToArray()
	{
		return (float[])this.values.Clone();
	}

	/// <summary>
	/// The input array is cloned, so later changes to the caller's array do not affect the matrix.
	/// </summary>
	public static Matrix3x3 FromArray(float[] values)
	{
		if (values.Length != 9)
		{
			throw new ArgumentException("Need an array with 9 values, the given values are of wrong size.");
		}
		return new Matrix3x3 { values = 
		((float[])values.Clone()) };
	}

	public float GetM11()
	{
		return this.values[0];
	}

	public void SetM11(float value)
	{
		this.values[0] = value;
	}

	public float GetM12()
	{
		return this.values[1];
	}

	public void SetM12(float value)
	{
		this.values[1] = value;
	}

	public float GetM13()
	{
		return this.values[2];
	}

	public void SetM13(float value)
	{
		this.values[2] = value;
	}

	public float GetM21()
	{
		return this.values[3];
	}

	public void SetM21(float value)
	{
		this.values[3] = value;
	}

	public float GetM22()
	{
		return this.values[4];
	}

	public void SetM22(float value)
	{
		this.values[4] = value;
	}

	public float GetM23()
	{
		return this.values[5];
	}

	public void SetM23(float value)
	{
		this.values[5] = value;
	}

	public float GetM31()
	{
		return this.values[6];
	}

	public void SetM31(float value)
	{
		this.values[6] = value;
	}

	public float GetM32()
	{
		return this.values[7];
	}

	public void SetM32(float value)
	{
		this.values[7] = value;
	}

	public float GetM33()
	{
		return this.values[8];
	}

	public void SetM33(float value)
	{
		this.values[8] = value;
	}

	/// <summary>
	/// This is the row-major product left * right: result[j,i] = sum over k of left[j,k] *
	/// right[k,i]. Points are row vectors, so left is applied first. For example, FromScale(2,3) *
	/// FromTranslation(5,7) maps (1,1) to (2+5, 3+7) = (7,10).
	/// </summary>
	public static Matrix3x3 operator *(Matrix3x3 left, Matrix3x3 right)
	{
		Matrix3x3 result = Matrix3x3.Zero();
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < 3; j++)
			{
				for (int k = 0; k < 3; k++)
				{
					result.values[j * 3 + i] += left.values[j * 3 + k] * right.values[i + k * 3];
				}
			}
		}
		return result;
	}

	public static Matrix3x3 FromScale(Float2 scale)
	{
		return new Matrix3x3(scale.X, 0f, 0f, 0f, scale.Y, 0f, 0f, 0f, 1f);
	}

	/// <summary>
	/// The angle is in radians. Under the row-vector convention, (1,0) maps to (cos, sin).
	/// </summary>
	public static Matrix3x3 FromRotation(float angle)
	{
		float cos = (float)Math.Cos((double)angle);
		float sin = (float)Math.Sin((double)angle);
		return new Matrix3x3(cos, sin, 0f, -sin, cos, 0f, 0f, 0f, 1f);
	}

	/// <summary>
	/// The offset sits in the third row because a point [x y 1] picks up the third row as its
	/// additive term.
	/// </summary>
	public static Matrix3x3 FromTranslation(Float2 offset)
	{
		return new Matrix3x3(1f, 0f, 0f, 0f, 1f, 0f, offset.X, offset.Y, 1f);
	}

	/// <summary>
	/// The third column yields the homogeneous w, and x and y are divided by it. For affine
	/// matrices that column is (0,0,1), so w is 1. If the denominator is zero, the double division
	/// gives infinity instead of throwing.
	/// </summary>
	public Float2 TransformPoint(Point2D point)
	{
		double x = this.values[0] * point.X + this.values[3] * point.Y + this.values[6];
		double y = this.values[1] * point.X + this.values[4] * point.Y + this.values[7];
		double w = 1.0 / (this.values[2] * point.X + this.values[5] * point.Y + this.values[8]);
		return new Float2((float)(x * w), (float)(y * w));
	}

	public Float2 TransformPoint(Float2 point)
	{
		float x = this.values[0] * point.X + this.values[3] * point.Y + this.values[6];
		float y = this.values[1] * point.X + this.values[4] * point.Y + this.values[7];
		float w = 1f / (this.values[2] * point.X + this.values[5] * point.Y + this.values[8]);
		return new Float2(x * w, y * w);
	}

	/// <summary>
	/// Only the upper-left 2x2 block is used, so translation and the projective column are ignored.
	/// </summary>
	public Float2 TransformDirection(Float2 direction)
	{
		return new Float2(this.values[0] * direction.X + this.values[3] * direction.Y, this.values[1] * direction.X + this.values[4] * direction.Y);
	}
}

internal sealed partial class NodeList<T0> where T0 : class
{



	public bool IsEmpty()
	{
		// The head is a sentinel, so the list is empty when the head links back to itself.
		return this.head.Next == this.head;
	}

	/// <summary>
	/// Each node's successor is saved before Restore is called on the node. The sentinel is then
	/// released as well and rebuilt, which leaves a fresh empty list.
	/// </summary>
	public void Clear()
	{
		NodeList<T0>.Node node = this.head.Next;
		while (node != this.head)
		{
			NodeList<T0>.Node next = node.Next;
			this.loader.Restore<NodeList<T0>.Node>(ref node);
			node = next;
		}
		this.loader.Restore<NodeList<T0>.Node>(ref this.head);
		this.InitializeHead();
	}

	public NodeList<T0>.Node Find(T0 value)
	{
		return this.FindFrom(this.head, value);
	}

	/// <summary>
	/// The walk stops at the first node whose matcher returns true, or at the first node with a
	/// null Value. It returns that node, so callers must check which case they got.
	/// </summary>
	public NodeList<T0>.Node Search(T0 value)
	{
		NodeList<T0>.Node node = this.head;
		do
		{
			node = node.Next;
		}
		while (node.Value != null && !this.matcher(value, node.Value));
		return node;
	}

	public NodeList<T0>.Node First()
	{
		return this.head.Next;
	}

	/// <summary>
	/// This splices out the node by relinking its neighbours and then gives the node back to the
	/// loader. The node must belong to this list and must not be used afterwards.
	/// </summary>
	public void Remove(NodeList<T0>.Node node)
	{
		node.Next.Previous = node.Previous;
		node.Previous.Next = node.Next;
		this.loader.Restore<NodeList<T0>.Node>(ref node);
	}

	public NodeList(ResourceLoader loader, NodeList<T0>.Matcher matcher)
	{
		this.loader = loader;
		this.matcher = matcher;
		this.InitializeHead();
	}
	private ResourceLoader loader;

	private NodeList<T0>.Matcher matcher;

	private NodeList<T0>.Node head;
	public sealed class Node : IAttachable<NodeList<T0>.Node>
	{








		public T0 GetValue()
		{
			return this.Value;
		}

		public NodeList<T0>.Node GetPrevious()
		{
			return this.Previous;
		}

		public NodeList<T0>.Node GetNext()
		{
			return this.Next;
		}

		/// <summary>
		/// Attach and Detach both clear the value and the links, so a recycled node never carries
		/// stale neighbours.
		/// </summary>
		public void Attach(ResourceLoader loader)
		{
			this.Value = default(T0);
			this.Previous = null;
			this.Next = null;
		}

		public void Detach(ResourceLoader loader)
		{
			this.Value = default(T0);
			this.Previous = null;
			this.Next = null;
		}
		internal T0 Value;

		internal NodeList<T0>.Node Previous;

		internal NodeList<T0>.Node Next;
	}

	public delegate bool Matcher(T0 p0, T0 p1);
}

internal sealed class Segment : LayoutElement
{




    public override string ToString()
	{
		string[] parts = new string[8];
		parts[0] = "CtrlPoints(";
		parts[1] = this.Start.X.ToString();
		parts[2] = ",";
		parts[3] = this.Start.Y.ToString();
		parts[4] = ",";
		parts[5] = this.End.X.ToString();
		parts[6] = ",";
		parts[7] = this.End.Y.ToString();
		return string.Concat(parts);
	}

	/// <summary>
	/// Despite its name, this translates both endpoints by the offset.
	/// </summary>
	public override void AddItem(Point2D offset)
	{
		this.Start += offset;
		this.End += offset;
	}

	public override void SetScale(double factor)
	{
		this.Start *= factor;
		this.End *= factor;
	}

	public override void Initialize(Bounds bounds)
	{
		bounds.Expand(this.Start);
		bounds.Expand(this.End);
	}

	/// <summary>
	/// Both endpoints go through RotatedAround with the given factor and origin.
	/// </summary>
	public override void SetScaleFor(double factor, Point2D origin)
	{
		this.Start = this.Start.RotatedAround(factor, origin);
		this.End = this.End.RotatedAround(factor, origin);
	}

	/// <summary>
	/// One index is added per point, both equal to FirstIndex, so the points and indices lists stay
	/// the same length.
	/// </summary>
	public override void Collect(ref List<Point2D> points, ref List<int> indices, Bounds bounds)
	{
		points.Add(this.Start);
		points.Add(this.End);
		indices.Add(this.FirstIndex);
		indices.Add(this.FirstIndex);
	}

	public override bool IsValid()
	{
		return false;
	}

	/// <summary>
	/// parts[0] is skipped. Coordinates are read with the invariant culture, but the two indices
	/// use int.Parse with the current culture.
	/// </summary>
	public static Segment Parse(string[] parts)
	{
		Segment segment = new Segment(new Point2D(double.Parse(parts[1], Culture.InvariantCulture2), double.Parse(parts[2], Culture.InvariantCulture2)), new Point2D(double.Parse(parts[3], Culture.InvariantCulture2), double.Parse(parts[4], Culture.InvariantCulture2)), int.Parse(parts[5]), int.Parse(parts[6]), default(uint?));
		return segment;
	}

	/// <summary>
	/// XElement skips null content, so Svg appears only when includeSvg is true and Col only when
	/// OptionalId has a value.
	/// </summary>
	public override XElement ToXml(bool includeSvg, int decimalPlaces = 5)
	{
		string format = LayoutElement.Indent(decimalPlaces);
		return new XElement("Node", new object[]
		{
			new XAttribute("P", this.Start.Format(format)),
			new XAttribute("C", this.End.Format(format)),
			new XAttribute("Rvt", this.FirstIndex.ToString()),
			includeSvg ? new XAttribute("Svg", this.LastIndex.ToString()) : null,
			(this.OptionalId == null) ? null : new XAttribute("Col", this.OptionalId.Value)
		});
	}

	/// <summary>
	/// If Rvt is missing or fails TryParse, FirstIndex is 0. LastIndex comes from the caller, not
	/// from the Svg attribute. A malformed Col makes uint.Parse throw.
	/// </summary>
	internal static Segment FromXml(XElement element, int lastIndex)
	{
		int firstIndex = 0;
		if (element.Attribute("Rvt") != null)
		{
			int.TryParse(element.Attribute("Rvt").Value, out firstIndex);
		}
		var segment = new Segment(Point2D.Parse(element.Attribute("P").Value), Point2D.Parse(element.Attribute("C").Value), firstIndex, lastIndex, default(uint?));
		if (element.Attribute("Col") != null)
		{
			segment.OptionalId = new uint?(uint.Parse(element.Attribute("Col").Value));
		}
		return segment;
	}

	public Segment(Point2D start, Point2D end, int firstIndex, int lastIndex, uint? optionalId = null)
	{
		this.Start = start;
		this.End = end;
		this.FirstIndex = firstIndex;
		this.LastIndex = lastIndex;
		this.OptionalId = optionalId;
	}
	public Point2D Start;

	public Point2D End;
}

internal sealed class IndexBuilder
{
	public static int[] BuildIndex(List<List<Vector3>> loops, FontKind kind, Options2 options)
	{
		return IndexSorter.dhi(loops, kind, options);
	}
}

internal sealed class TimeoutRule : ApiClient
{
	/// <summary>
	/// The timeout is applied only when it is given and positive; null, zero or negative values
	/// keep the base client's setting. For example, 90 seconds becomes Timeout = 90000.
	/// </summary>
	public TimeoutRule(string address, TimeSpan? timeout) : base(address)
	{
		if (timeout != null)
		{
			TimeSpan value = timeout.Value;
			if (value.TotalMinutes > 0.0)
			{
				this.Timeout = (int)timeout.Value.TotalMilliseconds;
			}
		}
	}

	/// <summary>
	/// A "SyntaxError" code raises AuthException; every other code yields false.
	/// </summary>
	public override bool IsResponseValid(string code, string message, XElement response, string details)
	{
		if (code == "SyntaxError")
		{
			throw new AuthException(message, response, details);
		}
		return false;
	}
}

internal sealed class EnumDescriptor : ComponentDescriptor
{
	private readonly string name;

	public EnumValue[] Members;

	public EnumDescriptor(Type type, EnumValue[] members) : base(type)
	{
		// First() throws InvalidOperationException if the contract yields no tags.
		this.name = NameSanitizer.CreateContract(type, FormatKind.Simple).GetTags().First();
		this.Members = members;
	}

	public override string Name
	{
		get
		{
			return this.name;
		}
	}

	public override TypeKind CreateInstance()
	{
		return TypeKind.Enum;
	}
}

[Version(1)]
[BinaryTag(0)]
internal sealed class Collector
{
	public Collector()
	{
		this.Entries = new List<ElementKey>();
		this.Labels = new List<LinkedNode>();
	}

	/// <summary>
	/// This empties both lists in place. The readonly fields keep the same list instances, which
	/// Populate then reuses.
	/// </summary>
	public void Reset()
	{
		this.Entries.Clear();
		this.Labels.Clear();
	}

	/// <summary>
	/// Both lists are handed to BuildEdgeLoops, so whatever it writes lands in Entries and Labels.
	/// </summary>
	public void Populate(ItemList2 items, LoopOrientation orientation, bool flag)
	{
		EdgeLoopBuilder.BuildEdgeLoops(items, orientation, flag, this.Entries, this.Labels);
	}
	internal readonly List<ElementKey> Entries;

	internal readonly List<LinkedNode> Labels;
}
