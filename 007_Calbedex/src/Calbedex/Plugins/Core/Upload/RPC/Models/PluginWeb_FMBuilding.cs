/*
 * Holds one building's record, copied from an FmBuildingInfo by the static From factory, along
 * with an optional link to a PluginWeb_Building. From copies the plain fields one to one. The
 * building link has to be filled in separately by assigning BimBuilding.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models {
	internal class PluginWeb_FMBuilding {
		private int masterId;

		private RecordId? bimBuildingBaseId;

		private string name;

		private string location;

		private string estate;

		private string address;

		private PluginWeb_Building bimBuilding;

		public int MasterId {
			get {
				return this.masterId;
			}
			set {
				this.masterId = value;
			}
		}

		public RecordId? BimBuildingBaseId {
			get {
				return this.bimBuildingBaseId;
			}
			set {
				this.bimBuildingBaseId = value;
			}
		}

		public string Name {
			get {
				return this.name;
			}
			set {
				this.name = value;
			}
		}

		public string Location {
			get {
				return this.location;
			}
			set {
				this.location = value;
			}
		}

		public string Estate {
			get {
				return this.estate;
			}
			set {
				this.estate = value;
			}
		}

		public string Address {
			get {
				return this.address;
			}
			set {
				this.address = value;
			}
		}

		public PluginWeb_Building BimBuilding {
			get {
				return this.bimBuilding;
			}
			set {
				this.bimBuilding = value;
			}
		}

		/// <summary>
		/// A null BimBuildingBaseId on the source becomes RecordId 0, so the copy always carries a
		/// value: a source holding null and one holding 0 give the same result. BimBuilding is not
		/// set here, so it keeps its default until a caller assigns it.
		/// </summary>
		public static PluginWeb_FMBuilding From(FmBuildingInfo fmBuilding) {
			return new PluginWeb_FMBuilding {
				MasterId = fmBuilding.MasterId,
				BimBuildingBaseId = new RecordId?((RecordId)(fmBuilding.BimBuildingBaseId ?? 0)),
				Name = fmBuilding.Name,
				Location = fmBuilding.Location,
				Estate = fmBuilding.Estate,
				Address = fmBuilding.Address
			};
		}
	}
}
