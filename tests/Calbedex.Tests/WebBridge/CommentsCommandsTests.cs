using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments;
using Calbedex.Plugins.Core.Comments.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// The comments and clash pages' calls, routed to their command groups and forwarded to the
    /// Revit side (the location picker, the clash tool).
    /// </summary>
    public class CommentsCommandsTests
    {
        private sealed class Picker : ILocationPicker
        {
            public string File;
            public BoxCommentLocationModel Model;
            public void SelectFile(string path) => File = path;
            public void SelectModel(BoxCommentLocationModel model) => Model = model;
            public BoxCommentLocationModel GetModel() => Model;
            public string GetScreenShot() => null;
            public bool CanCreate() => false;
        }

        private sealed class ClashTool : ClashCommand
        {
            public string Calls = "";
            public void OpenClashWindowToSelectClash() => Calls += "select;";
            public List<ClashTests> GetClashTes() => new List<ClashTests>();
            public void OpenClashWindowToImportClash(string clashId, string clashName) => Calls += "import " + clashId + " " + clashName + ";";
            public ClashTestModel GetClashTestMetaData(string clashID) => null;
            public List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex)
            {
                Calls += "batch " + clashID + " " + startIndex + "-" + endIndex + ";";
                return new List<ClashResultModel>();
            }
        }

        [Fact]
        public void CommentPage_FileReachesThePickerAndItsLocationIsServed()
        {
            var picker = new Picker { Model = new BoxCommentLocationModel { Guid = "g-1" } };
            var route = SharedCommandsRoutingTests.Route(new CommentServiceCommands(picker, null));

            route.Invoke("SelectFile", JObject.Parse("{\"drawingId\": \"d-7\"}"));

            Assert.Equal("d-7", picker.File);
            Assert.Equal("g-1", ((BoxCommentLocationModel)route.Invoke("GetModel", new JObject())).Guid);
        }

        [Fact]
        public void ClashPage_CallsReachTheClashToolWithTheirArguments()
        {
            var tool = new ClashTool();
            var route = SharedCommandsRoutingTests.Route(new ClashServiceCommands(tool, null));

            route.Invoke("SelectClashTest", new JObject());
            route.Invoke("OpenImportClashWindow", JObject.Parse("{\"clashId\": \"c1\", \"clashName\": \"Walls\"}"));
            route.Invoke("GetBatchClashResult", JObject.Parse("{\"clashID\": \"c1\", \"startIndex\": 5, \"endIndex\": 9}"));

            Assert.Equal("select;import c1 Walls;batch c1 5-9;", tool.Calls);
        }
    }
}
