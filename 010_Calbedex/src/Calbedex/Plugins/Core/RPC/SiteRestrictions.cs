/*
 * Holds polygon and drawing counts in max/used pairs plus three flags, all as mutable properties
 * with no validation. LevelsAllowed is the only member marked optional with DataMember(IsRequired
 * = false), and when it is absent it stays false.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
	public class SiteRestrictions
	{
		/// <summary>
		/// Nothing keeps a used count at or below its max, so Max 100 and Used 120 are stored as
		/// given and a remaining value computed as Max minus Used can be negative (100 - 120 =
		/// -20).
		/// </summary>
		private int maxBuildingPolygons;

		private int usedBuildingPolygons;

		private int maxDrawings;

		private int usedDrawings;

		private bool hasElements;

		private bool surroundings;

		private bool levelsAllowed;

		public int MaxBuildingPolygons
		{
			get
			{
				return this.maxBuildingPolygons;
			}
			set
			{
				this.maxBuildingPolygons = value;
			}
		}

		public int UsedBuildingPolygons
		{
			get
			{
				return this.usedBuildingPolygons;
			}
			set
			{
				this.usedBuildingPolygons = value;
			}
		}

		public int MaxDrawings
		{
			get
			{
				return this.maxDrawings;
			}
			set
			{
				this.maxDrawings = value;
			}
		}

		public int UsedDrawings
		{
			get
			{
				return this.usedDrawings;
			}
			set
			{
				this.usedDrawings = value;
			}
		}

		public bool HasElements
		{
			get
			{
				return this.hasElements;
			}
			set
			{
				this.hasElements = value;
			}
		}

		public bool Surroundings
		{
			get
			{
				return this.surroundings;
			}
			set
			{
				this.surroundings = value;
			}
		}

		[DataMember(IsRequired = false)]
		public bool LevelsAllowed
		{
			get
			{
				return this.levelsAllowed;
			}
			set
			{
				this.levelsAllowed = value;
			}
		}
	}
}
