using System;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using Xunit;

namespace Calbedex.Tests.Start
{
    /// <summary>The version session the start sets up first (CadSession.Initialize with the host's version).</summary>
    [Collection("CadSession")]
    public class VersionSessionTests
    {
        private static CADVersion Host(BimSoftware software) => new CADVersion(software, "Autodesk Revit 2021", "2021", "20210224_1515(x64)", "English_USA", null);

        [Fact]
        public void TheStartRecordsTheHostAndThePluginVersionForTheSession()
        {
            CadSession.Initialize(Host(BimSoftware.Revit), new PluginVersion("6.7.1"));

            Assert.True(CadSession.IsInitialized());
            Assert.Equal(BimSoftware.Revit, CadSession.GetProgramType());
            Assert.Equal("2021", CadSession.GetMajorVersion());
            Assert.Equal("20210224_1515(x64)", CadSession.GetBuildVersion());
            Assert.Equal("English_USA", CadSession.GetLanguage());
            Assert.Equal(6, CadSession.GetPluginVersion().Major);
            Assert.Empty(CadSession.GetAdditionalLoggingHeaders());
        }

        [Theory]
        [InlineData(BimSoftware.Revit, "Alpha")]
        [InlineData(BimSoftware.Navisworks, "Beta")]
        [InlineData(BimSoftware.Tekla, "Gamma")]
        [InlineData(BimSoftware.ArchiCad, "Epsilon")]
        public void EachKnownHostIsServedByItsOwnServer(BimSoftware software, string server)
        {
            CadSession.Initialize(Host(software), new PluginVersion("6.7.1"));

            Assert.Same(typeof(ServerTarget).GetField(server).GetValue(null), CadSession.GetCadProduct());
        }

        [Fact]
        public void EveryStartGetsANewSessionId()
        {
            CadSession.Initialize(Host(BimSoftware.Revit), new PluginVersion("6.7.1"));
            string first = CadSession.GetSessionId();
            CadSession.Initialize(Host(BimSoftware.Revit), new PluginVersion("6.7.1"));

            Assert.NotEqual(first, CadSession.GetSessionId());
        }

        [Fact]
        public void AnUnknownHostIsRefusedAfterItsVersionIsStored()
        {
            CADVersion unknown = Host(BimSoftware.Unknown);

            Assert.ThrowsAny<ArgumentException>(() => CadSession.Initialize(unknown, new PluginVersion("6.7.1")));
            Assert.Same(unknown, CadSession.GetCadVersion());
        }
    }
}
