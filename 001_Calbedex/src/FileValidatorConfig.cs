/// <summary>
/// Validator for CadFile whose nested initializer registers a PluginDataValidator on a polymorphic
/// validator.
/// </summary>
internal sealed class FileValidatorConfig : ValidatorBase<CadFile> {
    [System.Serializable]
    private sealed class ValidatorInitializer {
        public static System.Action<FluentValidation.Validators.PolymorphicValidator<CadFile, CadFile>> Configure;
        public static readonly FileValidatorConfig.ValidatorInitializer Instance = new FileValidatorConfig.ValidatorInitializer();
        /// <summary>
        /// Registers the validator for the CadFile type itself, with an empty rule-set list.
        /// </summary>
        internal void RegisterValidators(FluentValidation.Validators.PolymorphicValidator<CadFile, CadFile> validator) {
            validator.Add<CadFile>(new PluginDataValidator(), System.Array.Empty<string>());
        }
    }
}
