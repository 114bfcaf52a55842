using System.Collections.Generic;
using System.Linq;
using Calbedex.Tests.WebBridge;
using Newtonsoft.Json.Linq;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    /// <summary>
    /// Change project's picker page (ProjectSelectorAdapter): the page lists the session's projects
    /// and hands the one the user picks back to the picker.
    /// </summary>
    public class ProjectPickerTests
    {
        private static JObject Pick(string id) => JObject.Parse("{\"webViewProject\": {\"name\": \"\", \"hasFreeBIM\": false, \"isFavorited\": false, \"id\": \"" + id + "\", \"photoURL\": null, \"isBuild\": false}}");

        [Fact]
        public void ThePageListsTheProjectsAndAPickHandsBackTheProjectWithThatId()
        {
            var tower = new UploadItem(new UploadPayload { FileSize = 42, FileName = "Tower", Parts = new List<ApplicationCode> { ApplicationCode.Field } });
            var depot = new UploadItem(new UploadPayload { FileSize = 7, FileName = "Depot", Parts = new List<ApplicationCode>() });
            depot.SetIsFavorite(true);
            var picks = new List<UploadItem>();

            RenderOptions page = new ProjectSelectorAdapter(picks.Add, new List<UploadItem> { tower, depot }, "https://portal.example/").GetRenderOptions();
            var route = SharedCommandsRoutingTests.Route(page.GetLayers().Single());
            var projects = (List<WebViewProject>)route.Invoke("GetProjects", new JObject());
            route.Invoke("SelectProject", Pick("42"));
            route.Invoke("SelectProject", Pick("99"));

            Assert.Equal("https://portal.example/Projects/Projects/Single/", page.GetDescription());
            Assert.Equal(new[] { "Tower 42 build", "Depot 7 favorite" }, projects.Select(p => p.Name + " " + p.ID.GetValue() + (p.IsBuild ? " build" : "") + (p.IsFavorited ? " favorite" : "")));
            Assert.Equal(new[] { tower, null }, picks);
        }
    }
}
