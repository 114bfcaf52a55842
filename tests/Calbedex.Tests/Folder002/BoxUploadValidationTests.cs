using System;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using FluentValidation;
using Xunit;
using CadProgram = Calbedex.Plugins.Core.Client.Shared.Models.CadProgram;

namespace Calbedex.Tests.Folder002
{
    // 002's checks of the files and properties of a box upload, run through FluentValidation as the
    // upload runs them.
    public class BoxUploadValidationTests
    {
        private sealed class FileRule : AbstractValidator<CAD_BoxFile>
        {
            public FileRule() { RuleFor(f => f).ValidateBoxFile(); }
        }

        private sealed class PropertyRule : AbstractValidator<CAD_BoxProperty>
        {
            public PropertyRule() { RuleFor(p => p).ValidateBoxProperty(); }
        }

        [Theory]
        [InlineData("1.0", null, null, null, 3)]
        [InlineData("1.0", 0L, 5L, 6L, 1)]
        [InlineData("1.0", 4L, 5L, 6L, 0)]
        [InlineData("NO_VALUE", null, null, null, 0)]
        [InlineData(null, null, null, null, 1)]
        public void AFileWithARevisionNeedsItsFolderMasterAndAreaIds(string version, long? folder, long? master, long? area, int failures)
        {
            var file = new CAD_BoxFile { Name = "plan.rvt", Version = version, FolderID = folder, MasterID = master, AreaFileID = area };
            Assert.Equal(failures, new FileRule().Validate(file).Errors.Count);
        }

        [Fact]
        public void AFileWithoutANameIsRefused()
        {
            var file = new CAD_BoxFile { Version = "NO_VALUE" };
            Assert.Single(new FileRule().Validate(file).Errors);
        }

        [Fact]
        public void APropertyMustComeWithNoValueAssigned()
        {
            Assert.True(new PropertyRule().Validate(new CAD_BoxProperty { PropertyName = "Floor" }).IsValid);
            var filled = new CAD_BoxProperty
            {
                PropertyName = "Floor",
                TextValue = "3",
                DateTimeValue = DateTime.Today,
                DropdownValue = new CAD_Dropdown { SelectedKey = "k" },
            };
            Assert.Equal(3, new PropertyRule().Validate(filled).Errors.Count);
        }

        [Theory]
        [InlineData(CADProgramEnum.Revit, CadProgram.Revit)]
        [InlineData(CADProgramEnum.ArchiCAD, CadProgram.ArchiCad)]
        [InlineData(CADProgramEnum.Tekla, CadProgram.Tekla)]
        public void TheServicesCadProgramsMapBothWays(CADProgramEnum service, CadProgram plugin)
        {
            Assert.Equal(plugin, service.ToCadProgram());
            Assert.Equal(service, plugin.ToCadProgramEnum());
        }

        [Fact]
        public void AProgramWithoutCounterpartIsRefused()
        {
            Assert.Throws<NotImplementedException>(() => ((CADProgramEnum)0).ToCadProgram());
        }
    }
}
