/*
 * Site application types. The DisplayName attributes give spellings that differ from the member
 * names, for example CalbedexQa becomes CalbedexQA, while Unknown and PureBim carry no attribute.
 */
using Calbedex.Plugins.Core.Client.Shared.Attributes;

namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum ViewSiteApplicationType
    {
        Unknown = 0,
        [DisplayName("CalbedexQA")]
        CalbedexQa = 1,
        [DisplayName("CalbedexBV")]
        CalbedexBv = 2,
        [DisplayName("CyvaNix")]
        CyvaNix = 3,
        [DisplayName("CalbedexBP")]
        CalbedexBp = 4,
        [DisplayName("CalbedexFreeBIM")]
        CalbedexFreeBim = 5,
        PureBim = 666
    }
}
