using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The web clients' settings (ClientOptions), the viewer host's environment choice
    /// (EnvironmentLauncher) and the small containers (Either, the pooling store ServiceContainer over ObjectPool, ItemCollection).
    /// </summary>
    public class ClientOptionsAndUtilitiesTests
    {
        private static ClientOptions Options(string baseUrl = "https://api.example.test", string token = "t",
            int batchSize = 10, int retryCount = 3, Action<string, Exception> log = null)
            => ClientOptions.Create(baseUrl, token, null, log, null, TimeSpan.Zero, batchSize, retryCount);

        [Fact]
        public void CreateKeepsOnlyTheGivenTokensAndDefaultsTheTimeout()
        {
            var options = ClientOptions.Create("https://api.example.test", "access", "", null, null, default, 5, 0);

            Assert.Equal(TimeSpan.FromSeconds(30), options.GetTimeout());
            Assert.Equal(new[] { CredentialType.NordeBexAuth }, options.GetCredentials().Keys.ToArray());
            options.Validate();
        }

        private static ClientOptions Bad(string fault)
        {
            switch (fault)
            {
                case "no base url": return Options(baseUrl: "");
                case "negative retries": return Options(retryCount: -1);
                case "no batch": return Options(batchSize: 0);
            }
            var options = Options();
            // An empty token is refused too, with a message formatted from a hidden string (absent here).
            options.SetCredentials(null);
            return options;
        }

        [Theory]
        [InlineData("no base url")]
        [InlineData("negative retries")]
        [InlineData("no batch")]
        [InlineData("no credentials")]
        public void ValidateRefusesBadSettingsAndLogsFirst(string fault)
        {
            var options = Bad(fault);
            Exception logged = null;
            options.SetErrorLogger((m, e) => logged = e);

            var thrown = Assert.Throws<AppException>(() => options.Validate());
            Assert.Same(thrown, logged);
        }

        [Theory]
        [InlineData(DeploymentEnvironment.Prod, "Prod")]
        [InlineData(DeploymentEnvironment.Stage, "Prod")]
        [InlineData(DeploymentEnvironment.Dev, "Dev")]
        [InlineData(DeploymentEnvironment.DevSds, "Dev")]
        [InlineData(DeploymentEnvironment.LocalProd, "Local")]
        [InlineData(DeploymentEnvironment.None, "Local")]
        public void TheViewerHostMapsEachDeploymentToAnEditorTarget(DeploymentEnvironment environment, string target)
        {
            Assert.Equal(target, EnvironmentLauncher.MapEnvironment(environment).ToString());
        }

        [Fact]
        public void AnUnknownTargetHasNoLabel()
        {
            Assert.Throws<ArgumentException>(() => EnvironmentLauncher.GetEnvironmentLabel((EnvironmentLauncher.EnvironmentTarget)9));
            Assert.Throws<ArgumentException>(() => EnvironmentLauncher.GetEnvironmentDescription((EnvironmentLauncher.EnvironmentTarget)9));
        }

        [Fact]
        public void EitherPassesAnErrorThroughBindAndRefusesTheWrongSide()
        {
            var failed = Either<int, string>.Right("bad").Bind(v => Either<string, string>.Left(v.ToString()));

            Assert.True(failed.IsRight());
            Assert.Equal("bad", failed.GetRight());
            Assert.Throws<InvalidOperationException>(() => failed.GetLeft());
            Assert.Equal("42", Either<int, string>.Left(42).Bind(v => Either<string, string>.Left(v.ToString())).GetLeft());
        }

        private sealed class Pooled : IRegistrable<Pooled>
        {
            public ComponentStore Store;
            public void Attach(ComponentStore store) => Store = store;
            public void Detach(ComponentStore store) => Store = null;
        }

        [Fact]
        public void TheStoreLendsPooledObjectsAndTakesThemBack()
        {
            var store = new ServiceContainer();
            store.Subscribe<Pooled>(new ObjectPool<Pooled>());

            var first = store.GetValue<Pooled>();
            Assert.Same(store, first.Store);
            var returned = first;
            store.SetValue(ref returned);

            // The caller's reference is cleared, the object detached and lent out again.
            Assert.Null(returned);
            Assert.Null(first.Store);
            Assert.Same(first, store.GetValue<Pooled>());
            Assert.NotSame(first, store.GetValue<Pooled>());
        }

        [Fact]
        public void TheStoreRefusesATypeWithNoPool()
        {
            Assert.Throws<InvalidOperationException>(() => new ServiceContainer().GetValue<Pooled>());
        }

        [Fact]
        public void AnItemCollectionKeepsOrderFromOneItemToMany()
        {
            var items = new ItemCollection<string>();
            Assert.Empty(items);

            items = items.Add("a");
            Assert.Equal(new[] { "a" }, items.ToArray());
            items = items.Add("b").Add("c").RemoveAt(0);

            Assert.Equal(new[] { "b", "c" }, items.ToArray());
            Assert.Equal(2, items.Count());
            Assert.Throws<ArgumentOutOfRangeException>(() => new ItemCollection<string>("x").RemoveAt(1));
        }
    }
}
