/*
 * Registers a PositiveValueFilter for RecordItem entries in a FluentValidation polymorphic
 * validator of ReportDataSource.
 */
using FluentValidation.Validators;

internal sealed class ValidatorConfiguration : ValidatorBase<ReportDataSource>
{
    private static void Configure(PolymorphicValidator<ReportDataSource, RecordItem> validator)
    {
        validator.Add<RecordItem>(new PositiveValueFilter());
    }
}
