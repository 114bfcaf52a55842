/*
 * Holds part of SheetExporter. DelegateCache is a set of one-line accessors over records, files,
 * assemblies and Revit geometry. RevitCadConnection is a CAD connection fixed to Revit, with a
 * timeout given in minutes. FmMetaData and its two mapping classes are plain data holders for room
 * and level mappings and import flags.
 */
using App.Cad.Api;

public sealed partial class SheetExporter
{
	private sealed partial class DelegateCache
	{
		internal string GetElementName(ModelUploadJob.ChangeRecord record)
		{
			return record.Author;
		}

		internal bool IsNewStateChecked(ModelUploadJob.ChangeRecord record)
		{
			return record.Kind == ModelUploadJob.ChangeRecord.ChangeKind.New;
		}

		/// <summary>
		/// Returns exactly the same test as IsNewStateChecked.
		/// </summary>
		internal bool IsNewStateCompared(ModelUploadJob.ChangeRecord record)
		{
			return record.Kind == ModelUploadJob.ChangeRecord.ChangeKind.New;
		}

		internal Calbedex.Plugins.Core.RPC.Environment GetEnvironment()
		{
			// Goes through the static SheetExporter.ApiClient, so that client must be set before
			// this is called.
			return SheetExporter.ApiClient.GetEnvironment();
		}

		internal bool IsRecordActive(ElementRecord record)
		{
			return record.IsEnabled;
		}

		internal bool IsModelFile(Calbedex.Plugins.Core.RPC.BoxCADFile file)
		{
			return file.ModelFile;
		}

		internal long GetFileSize(CadFileRecord file)
		{
			// Reads the file's size from disk on every call. FileInfo.Length throws
			// FileNotFoundException if nothing exists at ArchivePath.
			return new System.IO.FileInfo(file.ArchivePath).Length;
		}

		internal bool IsRecordEnabled(ElementRecord record)
		{
			return record.IsEnabled;
		}

		internal string DescribeAssembly(System.Reflection.Assembly assembly)
		{
			string[] nameParts = assembly.FullName.Split(new char[] { ',' });
			string name = nameParts[0] + StringResolver.ResolveString(-1736837719) + nameParts[1];
			// The IsDynamic checks matter: Location is not supported on dynamic assemblies, and
			// the file version is read only when a non-empty location exists.
			return name + StringResolver.ResolveString(-1736875304) + (assembly.IsDynamic ? string.Empty : assembly.Location) + StringResolver.ResolveString(-1736837719) + (assembly.IsDynamic || string.IsNullOrEmpty(assembly.Location) ? string.Empty : StringResolver.ResolveString(-1736875473) + System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion);
		}

		/// <summary>
		/// IsRecordActive, IsRecordEnabled, IsRecordSelected and IsRecordVisible all return the
		/// same IsEnabled flag.
		/// </summary>
		internal bool IsRecordSelected(ElementRecord record)
		{
			return record.IsEnabled;
		}

		internal bool IsRecordVisible(ElementRecord record)
		{
			return record.IsEnabled;
		}

		internal Autodesk.Revit.DB.XYZ GetLineOrigin(Autodesk.Revit.DB.Line line)
		{
			return line.Origin;
		}

		internal double GetX(Autodesk.Revit.DB.XYZ point)
		{
			return point.X;
		}

		internal double GetY(Autodesk.Revit.DB.XYZ point)
		{
			return point.Y;
		}

		internal double GetZ(Autodesk.Revit.DB.XYZ point)
		{
			return point.Z;
		}

		internal double GetLevelElevation(Autodesk.Revit.DB.Level level)
		{
			return level.Elevation;
		}
	}

	private sealed class RevitCadConnection : CadProgramConnectionBase
	{
		public RevitCadConnection(string projectName, int projectId, string serviceUrl, int timeoutMinutes)
			: base(projectName, (EntityId)(long)projectId, serviceUrl, Calbedex.Plugins.Core.RPC.CADProgramEnum.Revit)
		{
			// For example, 5 minutes becomes 5 * 60 * 1000 = 300000 ms. Above 35791 minutes the
			// int product overflows and wraps, unless the build checks arithmetic.
			TimeoutMilliseconds = timeoutMinutes * 60 * 1000;
		}
	}

	public class FmMetaData
	{
		/// <summary>
		/// Both lists start empty, so a new instance never holds null lists.
		/// </summary>
		public System.Collections.Generic.List<RevitFmRoomMapping> RoomMappings = new System.Collections.Generic.List<RevitFmRoomMapping>();

		public System.Collections.Generic.List<RoomLevelMapping> RoomLevelMappings = new System.Collections.Generic.List<RoomLevelMapping>();

		public bool SubmitChanges;

		public bool UpdateAreas;

		public bool ManualFmImport;

		public int BuildingBaseId;
	}

	public class RevitFmRoomMapping
	{
		public string CyvaNixMatchName;

		public string RevitParameterName;
	}

	public class RoomLevelMapping
	{
		public string RoomUniqueId;

		public string LevelUniqueId;
	}
}
