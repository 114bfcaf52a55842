/*
 * Converts file-type values in both directions between the client enum CadModelClient.FileTypeEnum
 * and SourceFormat, pairing members that share the same name. The two extension methods mirror
 * each other, so any of the eleven listed values sent through one and back comes out unchanged.
 * Any other value throws UnknownEnumMappingException rather than falling back to a default.
 */
using App.Assets.Columns;

internal static class FileTypeExtensions {
	/// <summary>
	/// The switch has no default branch, so control reaches the throw only when the value matches
	/// none of the cases.
	/// </summary>
	public static SourceFormat ToModelFileType(this CadModelClient.FileTypeEnum fileType) {
		switch (fileType) {
			case CadModelClient.FileTypeEnum.Revit: return SourceFormat.Revit;
			case CadModelClient.FileTypeEnum.DWG: return SourceFormat.DWG;
			case CadModelClient.FileTypeEnum.Image: return SourceFormat.Image;
			case CadModelClient.FileTypeEnum.IFC: return SourceFormat.IFC;
			case CadModelClient.FileTypeEnum.Paper: return SourceFormat.Paper;
			case CadModelClient.FileTypeEnum.ArchiCAD: return SourceFormat.ArchiCAD;
			case CadModelClient.FileTypeEnum.Navisworks: return SourceFormat.Navisworks;
			case CadModelClient.FileTypeEnum.Tekla: return SourceFormat.Tekla;
			case CadModelClient.FileTypeEnum.PropertyAddon: return SourceFormat.PropertyAddon;
			case CadModelClient.FileTypeEnum.LandXML: return SourceFormat.LandXML;
			case CadModelClient.FileTypeEnum.CalbedexBIM: return SourceFormat.CalbedexBIM;
		}
		// A value cast from an integer outside the listed members, or a member not listed here,
		// ends here and is handed to the exception.
		throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(fileType);
	}
	/// <summary>
	/// A member added to either enum needs a matching case in both methods, or conversion in that
	/// direction throws.
	/// </summary>
	public static CadModelClient.FileTypeEnum ToApiFileType(this SourceFormat sourceFormat) {
		switch (sourceFormat) {
			case SourceFormat.Revit: return CadModelClient.FileTypeEnum.Revit;
			case SourceFormat.DWG: return CadModelClient.FileTypeEnum.DWG;
			case SourceFormat.Image: return CadModelClient.FileTypeEnum.Image;
			case SourceFormat.IFC: return CadModelClient.FileTypeEnum.IFC;
			case SourceFormat.Paper: return CadModelClient.FileTypeEnum.Paper;
			case SourceFormat.ArchiCAD: return CadModelClient.FileTypeEnum.ArchiCAD;
			case SourceFormat.Navisworks: return CadModelClient.FileTypeEnum.Navisworks;
			case SourceFormat.Tekla: return CadModelClient.FileTypeEnum.Tekla;
			case SourceFormat.PropertyAddon: return CadModelClient.FileTypeEnum.PropertyAddon;
			case SourceFormat.LandXML: return CadModelClient.FileTypeEnum.LandXML;
			case SourceFormat.CalbedexBIM: return CadModelClient.FileTypeEnum.CalbedexBIM;
		}
		throw new Calbedex.Plugins.Core.Client.Shared.Exceptions.UnknownEnumMappingException(sourceFormat);
	}
}
