using FluentValidation;
/// <summary>
/// Validator of a delivery's details (IDeliveryInfo) with no rules of its own.
/// </summary>
internal sealed class AdminSetup : AbstractValidator<IDeliveryInfo>
{
}
