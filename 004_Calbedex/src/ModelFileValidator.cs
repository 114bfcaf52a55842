/*
 * Validates an upload session's files. HasNativeModelFile takes the first file whose asset type is
 * Model and requires a non-empty native CAD name on it. The nested ValidationRules holds a shared
 * instance plus static delegate fields that cache predicates after first use. It also has methods
 * that register the ExportOption and NameFormatOption validators.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;
using FluentValidation.Validators;

internal sealed class ModelFileValidator : ItemSetBase<UploadSession>
{
    private bool HasNativeModelFile(List<PluginWeb_File> files)
    {
        List<PluginWeb_File> list = files;
        // The predicate is built on first call and kept in a static field, so later calls reuse
        // the same delegate.
        Predicate<PluginWeb_File> obj = ValidationRules.ModelFileCache;
        if (obj == null)
        {
            obj = delegate (PluginWeb_File f)
            {
                bool result = f.FileAssetType == ViewKind.Model;
                return result;
            };
            ValidationRules.ModelFileCache = obj;
        }

        // Find returns only the first model file, so a later model file that has a native name
        // does not make the check pass.
        PluginWeb_File pluginWeb_File = list.Find(obj);
        if (pluginWeb_File == null || string.IsNullOrEmpty(pluginWeb_File.NativeCadName))
        {
            return false;
        }

        return true;
    }

    [Serializable]
    private sealed class ValidationRules
    {
        public static readonly ValidationRules Instance = new ValidationRules();

        public static Action<PolymorphicValidator<UploadSession, ExportOption>> JpRules;

        public static Action<PolymorphicValidator<UploadSession, NameFormatOption>> BrfRules;

        public static Predicate<PluginWeb_File> ModelFileFilter;

        public static Func<List<PluginWeb_File>, bool> FileListFilter;

        public static Func<bool, bool> BoolFilter;

        public static Func<UploadCheck, bool> NjFilter;

        public static Predicate<PluginWeb_File> ModelFileCache;

        internal void AddJpValidator(PolymorphicValidator<UploadSession, ExportOption> e)
        {
            e.Add<ExportOption>(new ExportOptionValidator());
        }

        internal void AddBrfValidator(PolymorphicValidator<UploadSession, NameFormatOption> e)
        {
            e.Add<NameFormatOption>(new NameFormatOptionValidator());
        }

        internal bool ContainsModelFile(List<PluginWeb_File> f)
        {
            List<PluginWeb_File> list = f;
            Predicate<PluginWeb_File> predicate = ModelFileFilter;
            if (predicate == null)
            {
                // Bound to the shared Instance, so the cached predicate doesn't depend on which
                // instance first ran this.
                predicate = Instance.IsModelFile;
                ModelFileFilter = predicate;
            }

            // True when any file in the list is a Model.
            return list.Exists(predicate);
        }

        internal bool IsModelFile(PluginWeb_File f)
        {
            bool result = f.FileAssetType == ViewKind.Model;
            return result;
        }

        internal bool PassThroughBool(bool s)
        {
            return s;
        }

        internal bool IsNjReady(UploadCheck c)
        {
            bool result = c.IsReady();
            return result;
        }
    }
}
