using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// The rules the upload window's jobs rest on: the exporter the session picks per project and
    /// how it reads the exporter's answers on stored records, the model window's columns, the
    /// level check, and the discipline page's commit.
    /// </summary>
    [Collection("StoreProvider")]
    public class UploadRulesTests : IDisposable
    {
        public UploadRulesTests() => Localizer.SetErrorHandler((m, e) => FileLogger.Error(m, e));

        public void Dispose() => StoreProvider.SetStoreFactory(null);

        /// <summary>A session on the building, its exporter chosen for the store's project.</summary>
        private static UploadSession Session()
        {
            var session = new UploadSession();
            session.Initialize(new ConfigSnapshot { FirstStamp = 12, SecondStamp = 11 }, "Main building");
            session.InitializeExporter(new Identifier2(7));
            return session;
        }

        [Theory]
        [InlineData(ApplicationCode.Transfer, typeof(ExportJob))] // uploads through the building selection
        [InlineData(ApplicationCode.Tasks, typeof(ExportJob))]
        [InlineData(ApplicationCode.FM, typeof(FmUploader))]
        [InlineData(ApplicationCode.Catalog, typeof(FmUploader))]
        public void Exporter_FollowsTheProjectsBuildingSelection(ApplicationCode kind, Type exporter)
        {
            new UploadWindowFixture(kind);

            Assert.IsType(exporter, Session().Exporter);
        }

        /// <summary>
        /// The exporter's answer on stored records that carry an upload state. ExportJob logs
        /// through a hidden format string before it answers (null here) and FmUploader asks the FM
        /// RPC service, so the answer is given by a converter standing in for them.
        /// </summary>
        private sealed class Answer : IIdListConverter
        {
            public ResultCode Code;
            public int Asked;
            public ResultCode ConvertIds(List<long> ids)
            {
                Asked++;
                return Code;
            }
            public ExportResult ConvertToResult(List<ItemGroup2> groups) => null;
        }

        [Theory]
        [InlineData(ResultCode.Ok, false)] // ExportJob's Ready, FmUploader's SUCCESS: the records stand
        [InlineData(ResultCode.Retry, true)] // FreeblizationRequired, UPLOAD_COMMITTED_DATA: asked once, then refused
        [InlineData(ResultCode.Error, true)]
        public void StoredRecordsWithAnUploadState_AreAskedAboutOnceAndRefusedUnlessReady(ResultCode code, bool refused)
        {
            var f = new UploadWindowFixture(ApplicationCode.Transfer);
            var record = new UploadRecord3();
            var state = new FileInfoRecord();
            state.SetModelId(5);
            record.SetUncommittedModelInfo(state);
            f.Store.Toolbar.Api.Records.Add(record);
            var answer = new Answer { Code = code };
            UploadSession session = Session();
            session.Exporter = answer;

            // Past the check the records become rows, which here stops at the hidden marker of
            // their geometry selection (UploadConfiguration.ParseItemCount): only a refusal is a KeyBuilder.
            Exception thrown = Record.Exception(() => session.LoadDisciplineRows(f.Store.Toolbar.Api, 12, 11, ImportResult.Load(new StoreAdapter(f.Models))));

            Assert.Equal(refused, thrown is KeyBuilder);
            Assert.Equal(1, answer.Asked);
        }

        [Theory]
        [InlineData(false, false, 0)]
        [InlineData(false, true, 1)] // a locked building's level check reads the level column
        [InlineData(true, false, 1)]
        [InlineData(true, true, 1)]
        public void ModelWindowColumns_HoldTheLevelColumnOnceWhenUploadableOrLocked(bool uploadable, bool locked, int levelColumns)
        {
            List<BoxProperty> columns = new ModelUploadRules(uploadable, locked).ReadItems();

            Assert.Equal(levelColumns, columns.Count(c => c is GpsSyncedDateProperty));
            Assert.Equal(uploadable, columns.Any(c => c is FolderPropertyProvider));
            Assert.IsType<TitleProperty>(columns.Last());
        }

        /// <summary>The upload window's layout, as far as the buttons registered in it.</summary>
        private sealed class Buttons : IColumnConfigurator
        {
            public readonly List<Type> Registered = new List<Type>();
            public void AddCustomColumn(PluginWeb_CustomColumn column) { }
            public void SetPlugin(PluginBase plugin) => Registered.Add(plugin.GetType());
            public void SetColumnsVisible(bool visible) { }
        }

        [Theory]
        [InlineData(false, new[] { typeof(CustomButtonHandler), typeof(CommentsWebPlugin), typeof(UploadPluginFactory) })] // no level-creation button
        [InlineData(true, new[] { typeof(CustomButtonProvider), typeof(CustomButtonHandler), typeof(CommentsWebPlugin), typeof(UploadPluginFactory) })]
        public void UploadWindowButtons_TheLevelMappingButtonOnlyForALockedBuilding(bool locked, Type[] buttons)
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            var host = f.Open();
            host.UploadModel().Initialize(new ConfigSnapshot { FirstStamp = 12, SecondStamp = 11 }, "Main building");
            f.Store.Toolbar.Api.BuildingInfo.SetLevelsAllowed(locked);
            var layout = new Buttons();

            new HandlerConfigurator().Configure(layout, host, new List<BoxProperty>());

            Assert.Equal(buttons, layout.Registered);
        }

        private static TaskRecord Level(string title, double? elevation)
        {
            var level = new TaskRecord();
            level.SetTitle(title);
            level.SetAmount(elevation);
            level.SetCode(Guid.NewGuid().ToString());
            return level;
        }

        [Theory]
        [InlineData("Level 2", 3.0, true, null, 0, true)] // matches a project level by name and elevation
        [InlineData("Level 3", 6.0, false, null, 0, true)] // not created: no check
        [InlineData("Level 3", 6.0, true, null, 0, false)] // to be created, but nothing to create
        [InlineData("Level 3", 6.0, true, "Level 3", 6.0, true)]
        [InlineData("Level 3", 6.0, true, "Level 1", 6.0, false)] // the name is taken
        [InlineData("Level 3", 6.0, true, "Level 3", 3.1, false)] // within 0.2 of Level 2
        public void LevelCheck_ANewLevelNeedsAFreeNameAndElevation(string name, double elevation, bool created, string newName, double newElevation, bool valid)
        {
            var record = new CopiedRecord(new ViewOptions2 { Name = name });
            record.SetElevation(elevation);
            record.SetIsNewLevel(created);
            if (newName != null)
            {
                TaskRecord level = Level(newName, newElevation);
                LevelMappingHelper.SetEntry(level.GetCode(), level);
                record.SetMappedLevelCode(level.GetCode());
            }
            var matcher = new PropertyMatcher(new List<TaskRecord> { Level("Level 1", 0.0), Level("Level 2", 3.0) });

            Assert.Equal(valid, matcher.Validate(record).IsValid);
        }

        [Theory]
        [InlineData(false, "Discipline", true, "Architecture")] // mapped to the model's parameter: its value per drawing
        [InlineData(true, "", false, null)] // a constant with no value is refused, nothing written
        [InlineData(false, "Arch\u0007itecture", false, null)] // a value with a control character is refused
        [InlineData(false, 256, false, null)] // so is a value of more than 255 characters
        public void DisciplineCommit_WritesTheMappedValuesOntoTheDrawings(bool constant, object change, bool committed, string written)
        {
            var f = new UploadWindowFixture(ApplicationCode.Box);
            f.Models.Parameters["Discipline"] = new Dictionary<string, string> { { "d1", "Architecture" } };
            var host = f.Open();
            UploadSession session = host.UploadModel();
            session.TryLoadSnapshot();
            session.Disciplines.SetActiveSelection(new PluginWeb_DisciplineSelection());
            var key = new Identifier2(DisciplineKeys.Discipline);
            session.ApplyLayout(new PluginWeb_UploadLayout { CustomColumns = new[] { key, new Identifier2(FieldKeys.SubDiscipline) }.Select(id => new PluginWeb_CustomColumn { PropertyDefinitionMasterId = id }).ToList() });
            session.BuildCustomProperties(new ValidationRules(false), null, host.FileStore());
            var drawing = new PluginWeb_File { NativeFileGuid = "d1", FileAssetType = ModelType.Drawing };
            drawing.Properties = new List<PluginWeb_Property> { new DisciplineKeys().CreatePropertyDefinition(), new FieldKeys().CreatePropertyDefinition() };
            session.Files.Add(drawing);
            var mapping = new KeyValueRpc_IdString(key, constant ? SolteNex.Language.KeyLabel.PluginConstants.None : "Discipline");
            var changes = new PluginWeb_PropertyChanges { Guid = "d1", Changes = new List<KeyValueRpc_IdObject> { new KeyValueRpc_IdObject { Key = key, Value = change as string ?? new string('a', (int)change) } } };

            bool result = new DisciplineMapper(host).CommitDisciplineMapping(new List<PluginWeb_PropertyChanges> { changes }, new List<KeyValueRpc_IdString> { mapping });

            Assert.Equal(committed, result);
            Assert.Equal(written, drawing.GetPropertyIfExists(key).TextValue);
        }
    }
}
