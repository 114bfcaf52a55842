using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds one uploaded file's metadata; the values copied in the constructor keep their source
/// values, and the remaining fields stay null or default until the Update methods are called.
/// </summary>
internal abstract class PluginFileBase
{
	private string title;

	private string fileName;

	private string sourceFileName;

	private string nativeFileGuid;

	private int buildingModelId;

	private string buildingModelExternalId;

	private DocumentKind fileAssetType;

	private string remarks;

	private int? fileRevision;

	private Calbedex.Plugins.Core.RPC.BoxCADFile boxCadFile;

	public readonly string NativeCadName;

	/// <summary>
	/// NativeCadName is readonly, so it is fixed here for the object's lifetime; the incoming
	/// FileName is stored as the source file name, while FileName and Title start null.
	/// </summary>
	protected PluginFileBase(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File inputFile)
	{
		NativeCadName = inputFile.NativeCadName;
		SetNativeFileGuid(inputFile.NativeFileGuid);
		SetBuildingModelId((int)(long)inputFile.BuildingModelId);
		BuildingModelExternalId = inputFile.BuildingModelExternalId;
		FileAssetType = (DocumentKind)inputFile.FileAssetType;
		SetSourceFileName(inputFile.FileName);
	}

	public string Title
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.title;
			return result;
		}
		private set
		{
			title = value;
		}
	}

	public string FileName
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.fileName;
			return result;
		}
		private set
		{
			fileName = value;
		}
	}

	public string GetSourceFileName()
	{
		PluginFileBase reference = this;
		string result = reference.sourceFileName;
		return result;
	}

	private void SetSourceFileName(string desiredState)
	{
		sourceFileName = desiredState;
	}

	public string GetNativeFileGuid()
	{
		PluginFileBase reference = this;
		string result = reference.nativeFileGuid;
		return result;
	}

	private void SetNativeFileGuid(string value)
	{
		nativeFileGuid = value;
	}

	public int GetBuildingModelId()
	{
		PluginFileBase reference = this;
		int result = reference.buildingModelId;
		return result;
	}

	/// <summary>
	/// The only public setter among the numeric IDs, so the building model ID can be changed after
	/// construction.
	/// </summary>
	public void SetBuildingModelId(int value)
	{
		buildingModelId = value;
	}

	public string BuildingModelExternalId
	{
		get
		{
			PluginFileBase reference = this;
			string result = reference.buildingModelExternalId;
			return result;
		}
		set
		{
			buildingModelExternalId = value;
		}
	}

	public DocumentKind FileAssetType
	{
		get
		{
			PluginFileBase reference = this;
			DocumentKind result = reference.fileAssetType;
			return result;
		}
		private set
		{
			fileAssetType = value;
		}
	}

	public string GetRemarks()
	{
		PluginFileBase reference = this;
		string result = reference.remarks;
		return result;
	}

	private void SetRemarks(string value)
	{
		remarks = value;
	}

	public int? GetFileRevision()
	{
		PluginFileBase reference = this;
		int? result = reference.fileRevision;
		return result;
	}

	private void SetFileRevision(int? value)
	{
		fileRevision = value;
	}

	public Calbedex.Plugins.Core.RPC.BoxCADFile BoxCadFile
	{
		get
		{
			PluginFileBase reference = this;
			Calbedex.Plugins.Core.RPC.BoxCADFile result = reference.boxCadFile;
			return result;
		}
		private set
		{
			boxCadFile = value;
		}
	}

	public void UpdateRemarks(string desiredState)
	{
		SetRemarks(desiredState);
	}

	/// <summary>
	/// Null is accepted and clears the revision.
	/// </summary>
	public void UpdateFileRevision(int? desiredState)
	{
		SetFileRevision(desiredState);
	}

	public void UpdateTitle(string desiredState)
	{
		Title = desiredState;
	}

	public void UpdateFileName(string desiredState)
	{
		FileName = desiredState;
	}

	public void UpdateBoxCadFile(Calbedex.Plugins.Core.RPC.BoxCADFile desiredState)
	{
		BoxCadFile = desiredState;
	}
}
