/*
 * Registers a ValidatorRule for Record items on a polymorphic validator of RecordCatalog.
 */
using FluentValidation.Validators;

internal sealed class ValidatorSetup : ItemSetBase<RecordCatalog>
{
    private static void RegisterTeValidator(PolymorphicValidator<RecordCatalog, Record> validator)
    {
        validator.Add<Record>(new ValidatorRule());
    }
}
