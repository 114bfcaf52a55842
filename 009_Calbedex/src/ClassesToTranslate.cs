/*
 * Holds an attribute that records a Type, a FluentValidation validator for uploaded file records,
 * and a contract validator that checks an upload context against a count ceiling. IsWithinCapacity
 * counts uploads whose DrawingExternalId is not yet a key in the grouping's dictionary and fails
 * when that count plus dve() exceeds dvc(). Small nested classes hold the state that delegates
 * capture when per-type validators are registered.
 */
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
    /// <summary>
    /// Set once in the constructor and returned unchanged by BoundType.
    /// </summary>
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


internal sealed class PluginFileValidator : AbstractValidator<PluginWeb_File>
{
    public PluginFileValidator()
    {
        RuleFor(file => file.FileName).NotEmpty();
        RuleFor(file => file.BoxData).NotNull();
        // The When guard keeps this rule from reading FolderId through a null BoxData, so that
        // case reports only the NotNull failure above.
        RuleFor(file => file.BoxData.FolderId).NotNull().When(file => file.BoxData != null);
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
        // With no filter, the error is logged and validation fails instead of treating the upload
        // as within capacity.
        if (capacity.target.GetFilter() == null)
        {
            FileLogger.Error(StringTable.kjf(1874069328), null);
            return false;
        }
        // A dvc() of zero or less skips the check. Example: dvc()=10 and dve()=7 pass with 3 new
        // entries (10) but fail with 4 (11).
        if (capacity.target.GetFilter().dvc() > 0)
        {
            int newCount = capacity.target.Grouping.usp.Count(capacity.IsNewEntry);
            int existingCount = capacity.target.GetFilter().dve();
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
            // The dictionary is fetched again for each upload, and an upload counts as new only
            // when its DrawingExternalId is absent from it.
            Dictionary<string, string> existing = target.Grouping.kio();
            return !existing.ContainsKey(upload.DrawingExternalId);
        }
    }

    private sealed class ValidatorBuilder
    {
        /// <summary>
        /// Both registration methods pass these same two values, so entry and default validators
        /// share one rule and strictness.
        /// </summary>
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
            // Renders a message from the same dvc() value that IsWithinCapacity compares against.
            return MessageCatalog.CreateFromIntA(context.GetFilter().dvc()).Render();
        }
    }
}
