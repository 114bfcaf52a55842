/*
 * Validates an uploaded plugin file, requiring a file name, a real asset type and, for IFC files,
 * a configuration. Each message is prefixed by the file's NativeFileGuid.
 */
using FluentValidation;
using Calbedex.Plugins.Core.Upload.RPC.Models;


    internal sealed class PluginWebFileValidator : ValidatorBase<PluginWeb_File>
    {

        public PluginWebFileValidator()
        {
            // With Stop, once one rule fails the later rules are skipped, so a null object never
            // reaches the property rules.
            ClassLevelCascadeMode = CascadeMode.Stop;

            RuleFor(e => e).NotNull();

            RuleFor(e => e.FileName).NotNull()
                .NotEmpty().WithMessage(e => e.NativeFileGuid + StringTable.kjf(1874120500) + MessageCatalog.MessageTemplate092.Render());

            RuleFor(e => e.FileAssetType)
                .IsInEnum()
                .NotEqual(ModelType.None).WithMessage(e => e.NativeFileGuid + StringTable.kjf(1874120500) + MessageCatalog.MessageTemplate091.Render());

            // The When clause applies to both NotNull and NotEmpty (FluentValidation's default),
            // so only IFC files need a configuration.
            RuleFor(e => e.IFCConfiguration)
              .NotNull()
              .NotEmpty().When(e => e.FileAssetType == ModelType.IFC).WithMessage(e => e.NativeFileGuid + StringTable.kjf(1874120500) + MessageCatalog.MessageTemplate094.Render());
            
        }
    }
