using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TalbeZa.Core.SharedCommands;
using Xunit;

namespace Calbedex.Tests.WebBridge
{
    /// <summary>
    /// The page's calls, routed by RemoteCallSerializer to the shared command groups by method name,
    /// with the arguments read from the call's JSON by parameter name.
    /// </summary>
    public class SharedCommandsRoutingTests
    {
        internal sealed class PlainConverter : IStringConverter<object>
        {
            public string Serialize(object value) => string.Empty;

            public object Deserialize(object value) => value ?? string.Empty;
        }

        private sealed class Behaviour : WebViewCommandsBehaviour
        {
            public double Height;
            public string GetBuildLabel() => "token";
            public Identifier2? GetOptionalSeed() => new Identifier2(77);
            public void CloseProgram() { }
            public void ReportProgress(double arg) => Height = arg;
            public bool IsLoggedInWrapper() => true;
        }

        internal static RemoteCallSerializer<PluginCommands, object> Route(PluginCommands commands)
        {
            return new RemoteCallSerializer<PluginCommands, object>(commands, new PlainConverter());
        }

        [Fact]
        public void MessageBox_ButtonClickReachesTheHandlerAndTheInfoIsServed()
        {
            var commands = new MessageBoxCommands { MessageBoxInfo = new MessageBoxCommands.MessageBoxComponentInfo { MessageBoxHeaderText = "h" } };
            int clicked = -1;
            commands.OnMessageBoxButtonClickAction = id => clicked = id;
            var route = Route(commands);

            route.Invoke("OnMessageBoxButtonClick", JObject.Parse("{\"buttonID\": 2}"));
            var info = (MessageBoxCommands.MessageBoxComponentInfo)route.Invoke("GetMessageBoxInfo", new JObject());

            Assert.Equal(2, clicked);
            Assert.Equal("h", info.MessageBoxHeaderText);
        }

        [Fact]
        public void ProjectSelector_SelectedProjectArrivesWithItsId()
        {
            WebViewProject picked = null;
            var commands = new ProjectSelectorCommands
            {
                GetProjectsAction = () => new List<WebViewProject> { new WebViewProject { Name = "A", ID = new Identifier2(5) } },
                SelectProjectAction = p => picked = p,
            };
            var route = Route(commands);

            route.Invoke("SelectProject", JObject.Parse("{\"webViewProject\": {\"name\": \"B\", \"hasFreeBIM\": false, \"isFavorited\": true, \"id\": \"42\", \"photoURL\": null, \"isBuild\": false}}"));
            var projects = (List<WebViewProject>)route.Invoke("GetProjects", new JObject());

            Assert.Equal(42L, picked.ID.GetValue());
            Assert.True(picked.IsFavorited);
            Assert.Equal("A", projects.Single().Name);
        }

        [Fact]
        public void WebViewShared_HeightAuthAndProjectGoThroughTheBehaviour()
        {
            var behaviour = new Behaviour();
            var route = Route(new WebViewSharedCommands { WebViewSharedCommandsBehaviour = behaviour });

            route.Invoke("WebViewWindowDialogHeightUpdated", JObject.Parse("{\"heightInPixels\": 320.5}"));

            Assert.Equal(320.5, behaviour.Height);
            Assert.Equal("token", route.Invoke("GetAuth", new JObject()));
            Assert.Equal(new Identifier2(77), (Identifier2?)route.Invoke("GetProjectID", new JObject()));
            Assert.Equal(true, route.Invoke("IsLoggedIn", new JObject()));
        }
    }
}
