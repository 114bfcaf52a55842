using FluentValidation;

/// <summary>
/// The rule sets of ItemValidator2, from the checks its counterpart in 007 (ItemValidator, on the
/// same descriptor under other names) keeps, as FileCacheEntry fills the descriptor from the
/// package: the payload, and the bounding volume (the package's XML reference data).
/// </summary>
internal sealed partial class ItemValidator2
{
	private void ConfigureEnabledRules()
	{
		RuleFor((UploadDescriptor e) => e.Data).NotNull();
		// Strictly more than 8 bytes, so a payload of exactly 8 bytes fails.
		RuleFor((UploadDescriptor e) => e.Data).Must(data => data.Length > 8);
	}

	private void ConfigureMissingOwnerRules()
	{
		// A bounding volume is checked only where there is one.
		RuleFor((UploadDescriptor e) => e.BoundingVolume).Must(IsRoomFile).When((UploadDescriptor e) => !string.IsNullOrEmpty(e.BoundingVolume));
	}

	/// <summary>
	/// The counterpart's owner checks read members that no 009 type declares; none stands here.
	/// </summary>
	private void ConfigureOwnerRules()
	{
	}
}
