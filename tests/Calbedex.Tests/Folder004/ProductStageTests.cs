using System.Threading;
using Calbedex.Plugins.Core.RPC;
using Xunit;

namespace Calbedex.Tests.Folder004
{
    // 004: a connection's deployment read into a project stage, panel commands mapped to features,
    // and the old key/value pair model carried over to the shared one.
    [Collection("CadSession")]
    public class ProductStageTests
    {
        public ProductStageTests()
        {
            // The fallback logs a warning, which the logger writes on the context the start captured.
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            ThreadHelper.CaptureSyncContext();
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        [Theory]
        [InlineData(null, ProjectStage.Prod)]
        [InlineData("", ProjectStage.Prod)]
        [InlineData("localProd", ProjectStage.LocalProd)]
        [InlineData("HOTFIX", ProjectStage.Hotfix)]
        [InlineData("qa-cluster", ProjectStage.Prod)]
        public void ADeploymentNamesItsStageAndAnUnknownOneFallsBackToProd(string deployment, ProjectStage stage)
        {
            Assert.Equal(stage, new ProductQuery { Deployment = deployment }.ParseProductType());
        }

        [Theory]
        [InlineData(CADModulesEnum.Comments, PluginFeature.Comments)]
        [InlineData(CADModulesEnum.ModelValidation, PluginFeature.ModelValidation)]
        [InlineData((CADModulesEnum)0, PluginFeature.Unknown)]
        public void APanelCommandMapsToItsFeatureAndAnyOtherToUnknown(CADModulesEnum command, PluginFeature feature)
        {
            Assert.Equal(feature, command.ToTab());
        }
    

        [Fact]
        public void AKeyValuePairCrossesBetweenTheOldAndTheSharedModelAndNullStaysNull()
        {
            var shared = new KeyValueStringString { Key = "discipline", Value = "ARC" }.ToKeyValue();
            KeyValueStringString back = shared.ToLegacy();

            Assert.Equal(("discipline", "ARC"), (shared.Key, shared.Value));
            Assert.Equal(("discipline", "ARC"), (back.Key, back.Value));
            Assert.Null(((KeyValueStringString)null).ToKeyValue());
            Assert.Null(((Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString)null).ToLegacy());
        }
    }
}
