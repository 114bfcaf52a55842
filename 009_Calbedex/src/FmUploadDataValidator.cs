/*
 * Validates upload data before it is sent on. The constructor registers every rule, and whether
 * BIMData is present with a nonzero ModelId decides which ID must be filled in.
 */
using Calbedex.Plugins.Core.RPC;
using FluentValidation;
using System.Linq;

/// <summary>
/// Validering af data sendt til CyvaNix.
/// </summary>
internal sealed class FmUploadDataValidator : ValidatorBase<FmUploadData>
{
    /// <summary>
    /// Konstruktør, der opsætter valideringsreglerne.
    /// </summary>
    public FmUploadDataValidator()
    {
        // Stops checking after the first failing rule, so at most one message is reported.
        ClassLevelCascadeMode = CascadeMode.Stop;

        // Required only without a BIM model: BIMData is null or its ModelId is 0.
        RuleFor(e => e.BuildingModelIds)
            .NotEmpty().When(e => e.BIMData == null || e.BIMData.ModelId == 0)
            .WithMessage(e => "BuildingModelIds skal udfyldes af Catbert");

        RuleFor(e => e.BuildingBaseId)
            .NotEmpty()
            .WithMessage("De-FM: BuildingBaseId skal udfyldes");

        RuleFor(e => e.RoomLevelMappings)
            .NotNull()
            .WithMessage("RoomLevelMappings udfyldes af Catbert");

        // The mirror of the BuildingModelIds rule: with a nonzero BIM ModelId, BaseBuildingModelId
        // must be set instead.
        RuleFor(e => e.BaseBuildingModelId)
            .NotEmpty()
            .When(e => e.BIMData != null && e.BIMData.ModelId != 0)
            .WithMessage("BaseBuildingModelId skal udfyldes af Catbert");

        // The nested rules read BIMData members, so they run only when BIMData exists.
        When(e => e?.BIMData != null, () =>
        {
            // Applies when BuildingModelIds is an empty list; it is skipped when that list is
            // null.
            RuleFor(e => e.BIMData.ModelId)
                .NotNull()
                .When(e => e.BuildingModelIds != null && !e.BuildingModelIds.Any())
                .WithMessage(e => "BIM model skal være valgt på projektets redigeringsside først");

            RuleFor(e => e.BIMData.ModelId)
                .NotEmpty()
                .When(e => e.BaseBuildingModelId != 0)
                .WithMessage("BIM-model skal uploades via CyvaNix på projektets redigeringsside først");

            RuleFor(e => e.BIMData.BuildingId)
                .NotEmpty()
                .WithMessage("De-BIM: Byggnings Model ID skal udfyldes");
        });
    }
}
