namespace TalbeZa.Core.SharedCommands {
    public partial class MessageBoxCommands : CommandBase {
        public MessageBoxCommands.MessageBoxComponentInfo MessageBoxInfo;
        
        public System.Action<int> OnMessageBoxButtonClickAction;
        
        public override string CommandsNamespace {
            get {
                return global::StringTable.mly(1859393090);
            }
        }
        public MessageBoxCommands.MessageBoxComponentInfo GetMessageBoxInfo() {
            MessageBoxCommands.MessageBoxComponentInfo info = this.MessageBoxInfo;
            if (info == null) {
                throw new System.Exception(global::StringTable.mly(1859393131));
            }
            return info;
        }
        
        public void OnMessageBoxButtonClick(
                    int buttonID) {
            System.Action<int> action = this.OnMessageBoxButtonClickAction;
            action(buttonID);
        }
        
        public sealed class MessageBoxButtonDefinition {
            public string ButtonLabel;
            public MessageBoxCommands.MessageBoxButtonKind ButtonKind;
            public System.Action ClickAction;
        }
        
        public class MessageBoxComponentButtonInfo {
            public int ButtonID;
            public string ButtonText;
            public MessageBoxCommands.MessageBoxButtonKind ButtonType;
        }
        
        public class MessageBoxComponentInfo {
            public System.Collections.Generic.List<MessageBoxCommands.MessageBoxComponentButtonInfo>
            MessageBoxButtonInfos;
            public string MessageBoxHeaderText;
            public string MessageBoxBodyText;
            public MessageBoxCommands.MessageBoxIconKind
            MessageBoxIconType;
        }
    }
}
namespace TalbeZa.Core.SharedCommands {
    internal class ProjectSelectorCommands : CommandBase {
        public System.Func<System.Collections.Generic.List<WebViewProject>>
                GetProjectsAction;
        
        public System.Action<WebViewProject>
                SelectProjectAction;
        
        public override string CommandsNamespace {
            get {
                return global::StringTable.mly(1859393210);
            }
        }
        public void SelectProject(
                    WebViewProject webViewProject) {
            System.Action<WebViewProject> action = this.SelectProjectAction;
            action(webViewProject);
        }
        public System.Collections.Generic.List<WebViewProject>
        GetProjects(
                ) {
            System.Func<System.Collections.Generic.List<WebViewProject>> getProjects = this.GetProjectsAction;
            return getProjects();
        }
    }
}
namespace TalbeZa.Core.SharedCommands {
    internal class WebViewSharedCommands : CommandBase {
        private IProgressReporter
            webViewSharedCommandsBehaviour;
        
        public override string CommandsNamespace {
            get {
                return global::StringTable.mly(1859393240);
            }
        }
        
        public IProgressReporter
        WebViewSharedCommandsBehaviour {
            get {
                return this.webViewSharedCommandsBehaviour;
            }
            set {
                this.webViewSharedCommandsBehaviour = value;
            }
        }
        public string GetAuth(
                ) {
            return WebViewSharedCommandsBehaviour.GetLabel();
        }
        
        public System.Nullable<EntityId> GetProjectID(
                ) {
            return WebViewSharedCommandsBehaviour.GetSelectedItem();
        }
        
        public void CloseProgram(
                ) {
            WebViewSharedCommandsBehaviour.ClearSelection();
        }
        
        public void WebViewWindowDialogHeightUpdated(
                    double heightInPixels) {
            IProgressReporter behaviour = WebViewSharedCommandsBehaviour;
            behaviour.SetProgress(heightInPixels);
        }
        
        public virtual bool IsLoggedIn(
                ) {
            return WebViewSharedCommandsBehaviour.IsReady();
        }
    }
}
namespace TalbeZa.Properties {
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator",
    "17.6.0.0")]
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase {
        private static TalbeZa.Properties.Settings defaultInstance =
        ((TalbeZa.Properties.Settings)
            (
                System.Configuration.SettingsBase.Synchronized(
                    new TalbeZa.Properties.Settings())));
        public static
        TalbeZa.Properties.Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}
