/*
 * Requires a box CAD file's name, its external ID unless it is a model file, and a nonzero folder
 * ID in restricted sessions.
 */
using FluentValidation;
using Calbedex.Plugins.Core.RPC;

internal sealed class BoxCadFileValidator : ValidatorBase<BoxCADFile>
{
	public BoxCadFileValidator()
	{
		// Validation halts at the first failing rule.
		ClassLevelCascadeMode = CascadeMode.Stop;
		RuleFor(file => file.Name).NotNull().NotEmpty();
		RuleFor(file => file.ExternalID).NotNull().NotEmpty().When(file => !file.ModelFile);
		RuleFor(file => file.FolderID).NotEqual((EntityId)0L).When(IsRestrictedSession);
	}

	private bool IsRestrictedSession(BoxCADFile file)
	{
		return SessionManager.IsRestricted();
	}
}
