/*
 * Adds a new aia instance as the CadModel2 validator on the polymorphic validator the caller
 * passes in, once per call.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;
using FluentValidation.Results;
using FluentValidation.Validators;

internal sealed class PolymorphicValidatorConfig : ValidatorBase<CadModel2>
{
	internal static void AddValidator(PolymorphicValidator<CadModel2, CadModel2> validator)
	{
		validator.Add<CadModel2>(new aia());
	}
}
