/*
 * Immutable pair of a message and an export status, both fixed at construction and exposed
 * read-only.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
internal sealed class ExportResult {
private readonly MessageCatalog.IMessage message;private readonly ExportStatus status;
public ExportResult(MessageCatalog.IMessage pie,ExportStatus enCd){
this.message = pie;this.status = enCd;}
public ExportStatus GetStatus() { return this.status; }
public MessageCatalog.IMessage Message { get { return message; }}}
