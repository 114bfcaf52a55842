using FluentValidation;
/// <summary>
/// Item set over IDeliveryDetails with no members of its own.
/// </summary>
internal sealed class AdminSetup : AbstractValidator<IDeliveryDetails>
{
}
