using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;
using FluentValidation.Validators;
using Newtonsoft.Json.Linq;


[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
[TypeBinding(typeof(Attribute))]
public sealed class TypeBindingAttribute : Attribute
{
    private readonly Type _boundType;

    public TypeBindingAttribute([MarkerAttribute3] Type boundType)
    {
        _boundType = boundType;
    }

    [MarkerAttribute3]
    public Type BoundType
    {
        get { return _boundType; }
    }
}

internal sealed class ElementSelectionHandler : IValueSetter
{
    public void SetValue(string data)
    {
        SelectionFilter filter = new SelectionFilter();
        JObject json = JObject.Parse(data);
        Document document = ApplicationHost.uiApplication.ActiveUIDocument.Document;
        filter.targetValue = json[StringTable.kjf(1874167958)].Value<string>();
        long id = 0L;
        // A numeric value is treated as an element id and checked for existence; anything else
        // falls through to an IFC GUID search over instance elements.
        if (long.TryParse(filter.targetValue, out id))
        {
            if (document.GetElement(ElementIdExtensions.ToElementId(id)) == null)
            {
                TaskDialog.Show(StringTable.kjf(1874167941), string.Format(StringTable.kjf(1874167981), id), TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                // Only instance, view-independent elements are searched, so the IFC_TYPE_GUID
                // branch of MatchesNameParameter is not reached from this call.
                Element element = collector.WhereElementIsNotElementType().WhereElementIsViewIndependent().FirstOrDefault(filter.MatchesNameParameter);
                if (element != null)
                {
                    id = ElementIdExtensions.ToLong(element.Id);
                }
                else
                {
                    TaskDialog.Show(StringTable.kjf(1874167941), string.Format(StringTable.kjf(1874167931), filter.targetValue), TaskDialogCommonButtons.Ok);
                    return;
                }
            }
        }
        // Both branches end with a single valid id here; an unknown id or GUID shows a dialog and
        // returns before the selection changes.
        List<ElementId> ids = new List<ElementId>() { ElementIdExtensions.ToElementId(id) };
        ApplicationHost.uiApplication.ActiveUIDocument.Selection.SetElementIds(ids);
        // Selection is set before ShowElements so the view zooms to what is now selected.
        ApplicationHost.uiApplication.ActiveUIDocument.ShowElements(ids);
    }

    private sealed class SelectionFilter
    {
        public string targetValue;

        internal bool MatchesNameParameter(Element element)
        {
            // Type elements carry their GUID in IFC_TYPE_GUID and instances in IFC_GUID; a missing
            // parameter yields null, which never equals a parsed target string.
            BuiltInParameter parameterId = element is ElementType ? BuiltInParameter.IFC_TYPE_GUID : BuiltInParameter.IFC_GUID;
            Parameter parameter = element.get_Parameter(parameterId);
            string value = parameter == null ? null : parameter.AsString();
            return value == targetValue;
        }
    }
}


internal sealed class PluginFileValidator : AbstractValidator<PluginWeb_File>
{
    public PluginFileValidator()
    {
        // A file needs a non-empty name and a folder id; BoxData itself must be non-null for the
        // folder rule to be evaluated.
        RuleFor(file => file.FileName).NotEmpty();
        RuleFor(file => file.BoxData.FolderId).NotNull();
    }
}




internal sealed class FixedLabelProvider : FileReference2
{
    public override string GetXmlName()
    {
        return StringTable.kjf(1874088975);
    }

    public override string GetFileElementName()
    {
        return StringTable.kjf(1874088975);
    }
}

internal sealed class ContractValidator : ValidatorBase<UploadContext>
{
    private bool HasModels(UploadContext context)
    {
        return context.GetHasModels();
    }

    private bool HasDrawings(UploadContext context)
    {
        return context.GetHasDrawings();
    }

    private bool IsWithinCapacity(UploadContext context)
    {
        CapacityContext capacity = new CapacityContext();
        capacity.target = context;
        // A missing filter is logged as an error and treated as over capacity rather than
        // unlimited.
        if (capacity.target.GetFilter() == null)
        {
            FileLogger.Error(StringTable.kjf(1874069328), null);
            return false;
        }
        // A limit of zero or less skips the capacity check entirely, so any number of entries is
        // accepted.
        if (capacity.target.GetFilter().dvc() > 0)
        {
            // Only uploads whose DrawingExternalId is not already in the grouping map count as
            // new; re-uploads of existing drawings do not consume capacity.
            int newCount = capacity.target.Grouping.usp.Count(capacity.IsNewEntry);
            int existingCount = capacity.target.GetFilter().dve();
            // Example: limit 10, 8 existing, 3 new gives 11 > 10, so the context fails; 2 new
            // gives exactly 10 and passes.
            if (existingCount + newCount > capacity.target.GetFilter().dvc())
            {
                FileLogger.Warn(string.Format(StringTable.kjf(1874069284), newCount, existingCount, capacity.target.GetFilter().dvc()), null);
                return false;
            }
        }
        return true;
    }

    private sealed class CapacityContext
    {
        public UploadContext target;

        internal bool IsNewEntry(PluginFileUpload upload)
        {
            // The map is fetched again for every upload checked, so IsNewEntry reflects its state
            // at each call.
            Dictionary<string, string> existing = target.Grouping.kio();
            return !existing.ContainsKey(upload.DrawingExternalId);
        }
    }

    private sealed class ValidatorBuilder
    {
        public IDisplayOptions rule;
        public bool strict;

        internal void AddEntryValidator(PolymorphicValidator<UploadContext, PluginFileUpload> validator)
        {
            validator.Add<PluginFileUpload>(new ValidatorRegistry(rule, strict));
        }

        internal void AddDefaultValidator(PolymorphicValidator<UploadContext, PluginWebFileModel> validator)
        {
            validator.Add<PluginWebFileModel>(new EntityValidator(rule, strict));
        }
    }

    [Serializable]
    private sealed class DelegateCache
    {
        public static Action<PolymorphicValidator<UploadContext, PluginFileEntry>> ConfigureBasic;
        public static Func<UploadContext, string> SelectLabel;
        public static readonly DelegateCache Instance = new DelegateCache();

        internal void AddBasicValidator(PolymorphicValidator<UploadContext, PluginFileEntry> validator)
        {
            validator.Add<PluginFileEntry>(new ResultRegistry());
        }

        internal string GetLabel(UploadContext context)
        {
            return MessageCatalog.CreateFromIntA(context.GetFilter().dvc()).Render();
        }
    }
}
