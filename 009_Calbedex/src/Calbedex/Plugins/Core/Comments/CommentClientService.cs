using Calbedex.Plugins.Core.Shared.Resources;
using Calbedex.Plugins.Core.Shared.Services;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
///     Client service Attribute, this define the CommunicationService Name on the Javascript Side
/// </summary>
internal class CommentClientService : BaseClientService
{
    /// <summary>
    /// Name under which this service is registered on the javascript side.
    /// </summary>
    public override string ClientServiceNamespace => ClientCommandsNameSpaces.CommentClientService;
}
