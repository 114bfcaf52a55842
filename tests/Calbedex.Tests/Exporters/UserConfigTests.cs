using System;
using Calbedex.Plugins.Core.Config;
using Xunit;

namespace Calbedex.Tests.Exporters
{
    public class UserConfigTests
    {
        // PluginsUserConfig.xml lives in a data folder whose name is a hidden string (null here), so
        // the config's first use (which reads and writes the file) fails instead of writing elsewhere.
        [Fact]
        public void FirstUse_FailsWhileTheDataFolderNameIsHidden()
        {
            var ex = Assert.Throws<TypeInitializationException>(() => UserConfig.SetProperty(c => c.UploadWindowWidth, 1234));
            Assert.IsType<ArgumentNullException>(ex.InnerException);
        }
    }
}
