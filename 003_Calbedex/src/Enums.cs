/*
 * Aliases a display-name attribute as EditionCode so editions can carry a code string; Unknown and
 * the last member carry none.
 */
using EditionCode = Calbedex.Plugins.Core.Client.Shared.Attributes.DisplayNameAttribute;

public enum ProductEdition : int
{
    Unknown = 0,
    [EditionCode("CalbedexQA")]
    CalbedexQa = 1,
    [EditionCode("CalbedexBV")]
    CalbedexBv = 2,
    [EditionCode("CyvaNix")]
    CyvaNix = 3,
    [EditionCode("CalbedexBP")]
    CalbedexBp = 4,
    [EditionCode("CalbedexFreeBIM")]
    CalbedexFreeBim = 5,
    PureBim = 666,
}
