using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>The discipline page's commit refuses a discipline value that is too long or holds a control character.</summary>
    [Collection("StoreProvider")]
    public class DisciplineCommitValidationTests : IDisposable
    {
        public DisciplineCommitValidationTests() => Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));

        public void Dispose() => StoreProvider.SetStoreFactory(null);

        [Theory]
        [InlineData("Arch\u0007itecture", false)]
        [InlineData(256, false)]
        [InlineData(255, true)]
        public void DisciplineCommit_RefusesLongOrControlCharacterValues(object value, bool committed)
        {
            var host = new UploadWindowFixture(ApplicationCode.Box).Open();
            UploadSession session = host.UploadModel();
            session.TryLoadSnapshot();
            session.Disciplines.SetActiveSelection(new PluginWeb_DisciplineSelection());
            var key = new Identifier2(DisciplineKeys.Discipline);
            session.ApplyLayout(new PluginWeb_UploadLayout { CustomColumns = new[] { key, new Identifier2(FieldKeys.SubDiscipline) }.Select(id => new PluginWeb_CustomColumn { PropertyDefinitionMasterId = id }).ToList() });
            session.BuildCustomProperties(new ValidationRules(false), null, host.FileStore());
            string text = value as string ?? new string('a', (int)value);
            var changes = new PluginWeb_PropertyChanges { Guid = "d1", Changes = new List<KeyValueRpc_IdObject> { new KeyValueRpc_IdObject { Key = key, Value = text } } };

            bool result = new DisciplineMapper(host).CommitDisciplineMapping(new List<PluginWeb_PropertyChanges> { changes }, new List<KeyValueRpc_IdString> { new KeyValueRpc_IdString(key, "Discipline") });

            Assert.Equal(committed, result);
        }
    }
}
