using System.Collections.Generic;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The upload window's check of the project's upload settings (NodeLookup) before it loads.
    /// </summary>
    public class UploadSettingsCheckTests
    {
        [Theory]
        [InlineData(7L, "dwg", "rvt", true)]
        [InlineData(8L, "dwg", "rvt", false)]
        [InlineData(7L, null, "rvt", false)]
        [InlineData(7L, "dwg", null, false)]
        public void SettingsPassOnlyForTheProjectWithBothExtensionLists(long source, string drawing, string model, bool valid)
        {
            var settings = new ClientOptions2
            {
                Source = (Identifier2)source,
                Includes = drawing == null ? new List<string>() : new List<string> { drawing },
                Excludes = model == null ? new List<string>() : new List<string> { model },
            };

            Assert.Equal(valid, new NodeLookup((Identifier2)7L).Validate(settings).IsValid);
        }
    }
}
