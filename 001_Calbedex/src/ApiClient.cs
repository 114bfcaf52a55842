/*
 * Sends client events to the server as XML requests through the inherited ExecuteXml. Each public
 * method starts from CreateRequest with a fixed EventType, chains the given values on as
 * attributes (plus a byte payload under the "file" parameter for uploads), and then executes the
 * request. The only state is the protected Timeout2 value, which every request built here
 * receives.
 */
using System.Net.Http;
using Calbedex.Plugins.Core.Client.Shared.Events;
using Calbedex.Plugins.Core.Client.Shared.Helpers;
using Newtonsoft.Json;

internal class ApiClient : XmlApiClient
{
    /// <summary>
    /// Passed as the second RequestBuilder argument for every request; being protected and mutable,
    /// a subclass can change it for all later calls.
    /// </summary>
    protected int Timeout2 = 1;

    /// <summary>
    /// The base gets the caller's suffix and a fixed false; no other setup happens here.
    /// </summary>
    public ApiClient(string appSuffix) : base(appSuffix, false)
    {
    }

    /// <summary>
    /// Single construction point, so every event type shares the same builder settings; callers
    /// then chain WithAttribute or WithParameter on the result.
    /// </summary>
    protected RequestBuilder CreateRequest(string eventType)
    {
        var eventName = eventType;
        var logType = Timeout2;
        var uploadJson = new RequestBuilder(eventName, logType);
        return uploadJson;
    }

    public void PostForm(string eventType, string message)
    {
        // Plain text event with no payload: eventType goes under the path key and message under
        // the name key, exactly as the attributes are chained.
        var mesg = CreateRequest(Calbedex.Plugins.Core.Client.Shared.Events.EventType.TextMessage)
            .WithAttribute(ArgumentKeys.EventPath_ArgKey, eventType)
            .WithAttribute(ArgumentKeys.EventName_ArgKey, message);
        ExecuteXml(mesg);
    }

    public void UploadFile(byte[] crashFile, string name, string path, string extension)
    {
        // File attachment event: the raw bytes go out as the "file" parameter, and name, path and
        // extension become attributes.
        var mesg = CreateRequest(Calbedex.Plugins.Core.Client.Shared.Events.EventType.FileAttachment)
            .WithParameter("file", crashFile)
            .WithAttribute(ArgumentKeys.EventName_ArgKey, name)
            .WithAttribute(ArgumentKeys.EventPath_ArgKey, path)
            .WithAttribute(ArgumentKeys.EventExtension_ArgKey, extension);

        ExecuteXml(mesg);
    }

    public void UploadFileWithRange(byte[] screenShot, string name, string path, long height, long width)
    {
        // Viewport screenshot event, carrying the screen height and width as long attributes but
        // no extension.
        var mesg = CreateRequest(Calbedex.Plugins.Core.Client.Shared.Events.EventType.ViewportScreenshot)
            .WithParameter("file", screenShot)
            .WithAttribute(ArgumentKeys.EventName_ArgKey, name)
            .WithAttribute(ArgumentKeys.EventPath_ArgKey, path)
            .WithAttribute(ArgumentKeys.EventScreenHeight_ArgKey, height)
            .WithAttribute(ArgumentKeys.EventScreenWidth_ArgKey, width);

        ExecuteXml(mesg);
    }

    public void UploadFileWithMetadata(byte[] screenShot, string name, string path, long height, long width,
        string extension)
    {
        // Same fields as UploadFileWithRange plus an extension attribute, sent under the client
        // screenshot event type.
        var mesg = CreateRequest(Calbedex.Plugins.Core.Client.Shared.Events.EventType.ViewClientScreenshot)
            .WithParameter("file", screenShot)
            .WithAttribute(ArgumentKeys.EventName_ArgKey, name)
            .WithAttribute(ArgumentKeys.EventPath_ArgKey, path)
            .WithAttribute(ArgumentKeys.EventScreenHeight_ArgKey, height)
            .WithAttribute(ArgumentKeys.EventScreenWidth_ArgKey, width)
            .WithAttribute(ArgumentKeys.EventExtension_ArgKey, extension);

        ExecuteXml(mesg);
    }
}
