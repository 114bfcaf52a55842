/// <summary>
/// Validates IDeliveryDetails using only what ValidatorBase provides, since it declares no members
/// of its own.
/// </summary>
internal sealed class AirValidator : ValidatorBase<IDeliveryDetails>
{
}
