/*
 * Base for handlers that each manage one upload property, matched to a file's properties by
 * property definition id. Subclasses supply the title, defaults and value logic. ApplyToAll seeds
 * a new property on each file, while TryApplyCheckBoxStateOnFileRevision updates an existing one
 * and recomputes its editable and required state. After a successful apply, changes fan out
 * through the upload model to the other handlers whose definition ids were registered here as
 * dependencies, each receiving OnPropagated.
 */
using System.Collections.Generic;
using System.Linq;

using Calbedex.Plugins.Core.Upload.Dialog.Properties;
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal abstract class FileHandlerBase
{
	private bool flag;

	/// <summary>
	/// Property definition ids of the handlers to notify on change. RegisterDependency keeps this
	/// list free of duplicates, and an empty list makes PropagateChanges do nothing.
	/// </summary>
	private readonly List<EntityId> dependencies = new List<EntityId>();

	public abstract string GetTitle();

	public abstract EntityId GetPropertyDefinitionId();

	public abstract PropertyValueKind GetCategory();

	public abstract List<ViewKind> GetAssetTypes();

	public abstract int GetSortOrder();

	public abstract int GetRequiredCount();

	public abstract bool AllowsMultiple();

	public abstract PluginWeb_Property CreateProperty();

	public abstract void ApplyToFiles(ExecutionContext context, List<PluginWeb_File> newFileRevisions);

	protected abstract bool ApplyValue(ExecutionContext context, PluginWeb_File fileRevision, PluginWeb_Property option, object contextType, ref string errorFeedback);

	public abstract bool CanApply(ExecutionContext context, List<PluginWeb_File> newFileRevisions);

	public abstract string GetFileIdentity(PluginWeb_File fileRevision);

	public abstract bool CanEditFiles(ExecutionContext context);

	public abstract bool GetEditableDefaultStateByFileName(ExecutionContext context, PluginWeb_File newFileRevision, out string reason);

	public abstract bool GetRequiredDefaultStateByFolderRequirements(List<PluginWeb_Folder> projectFolders, PluginWeb_File newFileRevision);

	public virtual bool RequiresReload()
	{
		return false;
	}

	protected bool GetFlag()
	{
		return flag;
	}

	protected void SetFlag(bool value)
	{
		flag = value;
	}

	public virtual bool HasCustomOrder()
	{
		return false;
	}

	public virtual string GetValueMissingForPropertySettingExplanation()
	{
		return string.Empty;
	}

	/// <summary>
	/// Fails with a message naming the file and this handler's title when the file is null or has
	/// no property with this definition id; otherwise the work goes to ApplyValue.
	/// </summary>
	public bool TryApplyCheckBoxStateOnFileRevision(ExecutionContext context, PluginWeb_File fileRevision, object contextType, ref string errorFeedback)
	{
		PluginWeb_Property pluginWeb_Property = FindProperty(fileRevision);
		if (pluginWeb_Property == null)
		{
			errorFeedback = string.Concat(new string[]
			{
				StringTable.qlt(-1170396705), fileRevision?.NativeCadName, StringTable.qlt(-1170378828), GetTitle(), StringTable.qlt(-1170378880)
			});
			return false;
		}

		bool applied = ApplyValue(context, fileRevision, pluginWeb_Property, contextType, ref errorFeedback);
		// Editable and required states are recomputed and dependents notified only on success, so
		// a failed apply leaves both the property and the dependents untouched.
		if (applied)
		{
			string reason;
			pluginWeb_Property.IsEditable = GetEditableDefaultStateByFileName(context, fileRevision, out reason);
			pluginWeb_Property.EditableReason = reason;
			// A null context or upload model passes null folders to the subclass.
			pluginWeb_Property.IsRequired = GetRequiredDefaultStateByFolderRequirements(context?.UploadModel()?.GetFolders(), fileRevision);
			PropagateChanges(context, fileRevision, contextType);
		}

		return applied;
	}

	public virtual bool IsVisible()
	{
		return true;
	}

	public virtual List<CustomPropertyId> GetCustomPropertyIds()
	{
		return new List<CustomPropertyId>();
	}

	protected virtual void OnPropagated(ExecutionContext context, FileHandlerBase invokingHandler, PluginWeb_File pluginWebFile, object contextType)
	{
	}

	public virtual void SetRequiredState(PluginWeb_File pluginWebFile, PluginWeb_Property option)
	{
	}

	public void RegisterDependency(EntityId priorityPropertyToAdd)
	{
		if (!dependencies.Contains(priorityPropertyToAdd))
		{
			dependencies.Add(priorityPropertyToAdd);
		}
	}

	public virtual List<PluginWeb_File> FilterFiles(List<PluginWeb_File> newFileRevisions)
	{
		// Keeps the files whose FileAssetType appears in GetAssetTypes, which is called once per
		// file.
		return newFileRevisions.Where(IsMatchingAssetType).ToList();
	}

	public void ApplyToAll(ExecutionContext context, List<PluginWeb_File> fileRevisions)
	{
		fileRevisions.ForEach(delegate (PluginWeb_File file)
		{
			// Each file gets its own property instance, with defaults computed for that file
			// before it is merged into the file's property list.
			PluginWeb_Property property = CreateProperty();
			string reason;
			property.IsEditable = GetEditableDefaultStateByFileName(context, file, out reason);
			property.EditableReason = reason;
			property.IsRequired = GetRequiredDefaultStateByFolderRequirements(context?.UploadModel()?.GetFolders(), file);
			PropertyHelper.AddOrMerge(file.Properties, property);
		});
	}

	public virtual bool ValidateRequired(PluginWeb_File fileRevision, PluginWeb_Property option, out string error)
	{
		// A property that is not required always passes. A required one fails only when
		// GetFileIdentity returns null or empty.
		if (option.IsRequired && string.IsNullOrEmpty(GetFileIdentity(fileRevision)))
		{
			error = ErrorFactory.ErrorWithStringArgC(GetTitle()).Render();
			return false;
		}

		error = string.Empty;
		return true;
	}

	protected PluginWeb_Property FindProperty(PluginWeb_File pluginWebFile)
	{
		if (pluginWebFile == null)
		{
			return null;
		}

		// Returns the first property whose definition id matches, or null when none does.
		return pluginWebFile.Properties.Find(MatchesPropertyDefinition);
	}

	internal bool HasDependencies()
	{
		return dependencies.Count > 0;
	}

	internal void PropagateChanges(ExecutionContext context, List<PluginWeb_File> newFileRevisions)
	{
		foreach (PluginWeb_File newFileRevision in newFileRevisions)
		{
			// The batch form passes each file's identity as the context object that dependents
			// receive.
			PropagateChanges(context, newFileRevision, GetFileIdentity(newFileRevision));
		}
	}

	protected void PropagateChanges(ExecutionContext context, PluginWeb_File fileRevision, object contextType)
	{
		// Because this return comes first, the context is checked for null only when some
		// dependency exists.
		if (dependencies.Count <= 0)
		{
			return;
		}

		ArgumentGuard.NotNull(context, StringTable.qlt(-1170378784), StringTable.qlt(-1170378763));
		foreach (FileHandlerBase item in context.UploadModel().FindAllCustomProperties(IsDependency))
		{
			// Skips this handler so that it does not notify itself when its own id is among its
			// dependencies.
			if (item == this)
			{
				continue;
			}

			DiagnosticLogger.LogTrace(GetTitle() + StringTable.qlt(-1170379216) + item.GetTitle() + StringTable.qlt(-1170379234) + fileRevision.NativeCadName, null);
			item.OnPropagated(context, this, fileRevision, contextType);
		}
	}

	public virtual IEnumerable<PluginWeb_File> RequiredConfigurationCrossedCheck(ExecutionContext context, List<PluginWeb_File> newFileRevisions)
	{
		return Enumerable.Empty<PluginWeb_File>();
	}

	private bool IsMatchingAssetType(PluginWeb_File f)
	{
		return GetAssetTypes().Contains(f.FileAssetType);
	}

	private bool MatchesPropertyDefinition(PluginWeb_Property p)
	{
		// Both ids are compared as long values.
		return (long)p.PropertyDefinitionMasterID == (long)GetPropertyDefinitionId();
	}

	private bool IsDependency(FileHandlerBase handler)
	{
		return dependencies.Contains(handler.GetPropertyDefinitionId());
	}
}
