/*
 * A project entry for a web view: name, ID and photo URL, plus FreeBIM, favourite and build flags.
 */
namespace TalbeZa.Core.SharedCommands
{
    class WebViewProject
    {
        public string Name;
        public bool HasFreeBIM;
        public bool IsFavorited;
        public Identifier2 ID;
        public string PhotoURL;
        public bool IsBuild;
    }
}
