/*
 * Lists the types a level can be given; zero is Invalid, which any unset field holds.
 */
namespace Calbedex.Plugins.Core.Client.Bim.Models
{
    public enum LevelUserType
    {
        Invalid = 0,
        Unknown = 1,
        Normal = 2,
        InsertedStorey = 3,
        TopStorey = 4,
        Mezzanin = 5,
        CrawlSpace = 6,
        Parterre = 7
    }
}
