using System;
using System.Collections.Generic;
using System.Xml.Linq;

/// <summary>
/// Represents a stroke element, serializable as text or XML.
/// </summary>
internal class SerializedEntity : ElementBase
	{
		#region Fields

		public string Id;
		public Vector2 Location;
		public Vector32 Origin;
		public Vector32 Destination;
		public bool IsEnabled;

		#endregion

		#region Constructor

		public SerializedEntity(string boxInUid, Vector2 startPoint, bool selected, Vector32 topHeightsRes, Vector32 bottomHeightsRes, int typeHashCode)
		{
			Id = boxInUid;
			Location = startPoint;
			IsEnabled = selected;
			Origin = topHeightsRes;
			Destination = bottomHeightsRes;
			// The type hash is stored in the inherited depth field; FromXml passes 0 here.
			depth = typeHashCode;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Return a string related to this
		/// </summary>
		/// <returns></returns>
		public virtual string GetTypeTag() => ResourceStringLoader.LookupString(1372478205);

		public override string ToString()
		{
			string separator = ResourceStringLoader.LookupString(1372535064);
			string coordinateSeparator = ResourceStringLoader.LookupString(1372572720);
			// Field order here is tag, Id, Location X and Y, enabled as 1 or 0, Origin XYZ,
			// Destination XYZ; FromStrings reads the same slots, s[0] through s[10].
			return GetTypeTag() + separator + Id + separator + Location.X.ToString(Cultures.Numbers) + separator + Location.Y.ToString(Cultures.Numbers) + separator + (IsEnabled ? 1 : 0) + separator + Origin.X.ToString(Cultures.Numbers) + coordinateSeparator + Origin.Y.ToString(Cultures.Numbers) + coordinateSeparator + Origin.Z.ToString(Cultures.Numbers) + separator + Destination.X.ToString(Cultures.Numbers) + coordinateSeparator + Destination.Y.ToString(Cultures.Numbers) + coordinateSeparator + Destination.Z.ToString(Cultures.Numbers);
		}

		/// <summary>
		/// Shifts this element, at relative to 2d plane.
		/// </summary>
		/// <param name="valueToAdd"></param>
		public override void AddPoint(Vector2 valueToAdd)
		{
			Origin.uro += valueToAdd;
			Destination.uro += valueToAdd;
		}

		/// <summary>
		/// Scales this element, at relative to 2d plane.
		/// </summary>
		/// <param name="elementScale"></param>
		public override void SetScale(double elementScale)
		{
			Origin *= elementScale;
			Destination *= elementScale;
			Location *= elementScale;
		}

		/// <summary>
		/// Rotates this element, at relative to 2d plane, expecting radians from double.
		/// </summary>
		/// <param name="radians"></param>
		/// <param name="horizRot">the point to apply the rotation around</param>
		public override void RotateAround(double radians, Vector2 horizRot)
		{
			Vector2 oldH = Origin.uro;
			Vector2 oldB = Destination.uro;
			// Both ends turn about the same centre; Location does not rotate.
			Origin.uro = oldH.RotatedAround(radians, horizRot);
			Destination.uro = oldB.RotatedAround(radians, horizRot);
		}

		public override void InitStyle(BoundingBox2 write)
		{
			write.Expand(Origin.uro);
		}

		public override void Collect(ref List<Vector2> allPoints, ref List<int> pointToObjCorresp, BoundingBox2 bounds)
		{
		}

		/// <summary>
		/// Reports no content, which fits Collect adding no points.
		/// </summary>
		public override bool HasContent() => false;

		#endregion

		/// <summary>
		/// Parses and sets accordingly all parameters from a string array.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static SerializedEntity FromStrings(string[] s)
		{
			// Hashes the raw text of five fields, so the same numbers written differently, such as
			// "1.0" and "1", give different types. The 0xF0F0F0 mask keeps only the high nibble of
			// the low three bytes.
			int typeInt = HashCalculator.ComputeHash(s[2] + s[3] + s[5] + s[6] + s[8]) & 0xF0F0F0;
			return new SerializedEntity
			(
				boxInUid: s[1],
				startPoint: new Vector2((double)float.Parse(s[2], Cultures.Numbers), (double)float.Parse(s[3], Cultures.Numbers)),
				selected: (int.Parse(s[4]) > 0),
				topHeightsRes: new Vector32(double.Parse(s[5], Cultures.Numbers), double.Parse(s[6], Cultures.Numbers), double.Parse(s[7], Cultures.Numbers)),
				bottomHeightsRes: new Vector32(double.Parse(s[8], Cultures.Numbers), double.Parse(s[9], Cultures.Numbers), double.Parse(s[10], Cultures.Numbers)),
				typeHashCode: typeInt
			);
		}

		/// <summary>
		/// Generates an Xml element from this.
		/// </summary>
		/// <param name="creationInfos">Add the creation info parameters</param>
		/// <param name="tabHierarchy"></param>
		/// <returns></returns>
		public override XElement ToXml(bool creationInfos, int tabHierarchy = 5)
		{
			string tabIndent = ElementBase.HashPrefix(tabHierarchy);
			return new XElement(ResourceStringLoader.LookupString(1372479438), new object[]
			{
				new XAttribute(ResourceStringLoader.LookupString(1372479423), Id),
				new XAttribute(ResourceStringLoader.LookupString(1372562797), Origin.ToFormattedString(tabIndent)),
				new XAttribute(ResourceStringLoader.LookupString(1372479402), Destination.ToFormattedString(tabIndent)),
				new XAttribute(ResourceStringLoader.LookupString(1372557544), Location.Format(tabIndent)),
				new XAttribute(ResourceStringLoader.LookupString(1372479381), IsEnabled.ToString()),
				creationInfos ? new XAttribute(ResourceStringLoader.LookupString(1372481478), index.ToString()) : null
			});
		}

		/// <summary>
		/// Creates a <seealso cref="SerializedEntity"/> from its XML representation.
		/// </summary>
		/// <param name="elemSource"></param>
		/// <returns></returns>
		/// <exception cref="ArgumentException"></exception>
		internal static SerializedEntity FromXml(XElement elemSource)
		{
			// Every attribute must be present: a missing one makes Attribute return null and
			// .Value throws before the type check runs.
			SerializedEntity result = new SerializedEntity(elemSource.Attribute(ResourceStringLoader.LookupString(1372479423)).Value, Vector2.Parse(elemSource.Attribute(ResourceStringLoader.LookupString(1372557544)).Value), bool.Parse(elemSource.Attribute(ResourceStringLoader.LookupString(1372479381)).Value), Vector32.Parse(elemSource.Attribute(ResourceStringLoader.LookupString(1372562797)).Value), Vector32.Parse(elemSource.Attribute(ResourceStringLoader.LookupString(1372479402)).Value), 0);
			string value = elemSource.Attribute(ResourceStringLoader.LookupString(1372479438)).Value;
			// Only two tag values are accepted; anything else falls through to the
			// ArgumentException below.
			if (!(value == ResourceStringLoader.LookupString(1372479367)))
			{
				if (value == ResourceStringLoader.LookupString(1372478682))
				{
					return new LineElement(result);
				}
			}
			else
			{
				return new ModelTypeInfo(result);
			}
			throw new ArgumentException(ResourceStringLoader.LookupString(1372479346) + elemSource.Attribute(ResourceStringLoader.LookupString(1372479438)).Value + ResourceStringLoader.LookupString(1372531557));
		}
	}
