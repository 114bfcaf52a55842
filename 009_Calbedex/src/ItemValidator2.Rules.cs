using FluentValidation;

/// <summary>
/// The rule sets of ItemValidator2, from the checks its counterpart in 007 (ItemValidator, on the
/// same descriptor under other names) keeps: the payload, the content type and the label, as
/// FileCacheEntry fills them from the package.
/// </summary>
internal sealed partial class ItemValidator2
{
	private void ConfigureEnabledRules()
	{
		RuleFor((UploadDescriptor e) => e.Data).NotNull();
		// Strictly more than 8 bytes, so a payload of exactly 8 bytes fails.
		RuleFor((UploadDescriptor e) => e.Data).Must(data => data.Length > 8);
		RuleFor((UploadDescriptor e) => e.ContentType).NotNull();
	}

	private void ConfigureMissingOwnerRules()
	{
		RuleFor((UploadDescriptor e) => e.Label).NotEmpty();
	}

	/// <summary>
	/// The counterpart's owner checks read members that no 009 type declares; none stands here.
	/// </summary>
	private void ConfigureOwnerRules()
	{
	}
}
