/*
 * Builds a BaseDocumentWriter from the shape and the upload files; the subscription data and
 * folder id are ignored.
 */
using System.Collections.Generic;

internal sealed class ModelFactory : Renderer
{
	public DocumentBuilder CreateBuilder(TextReplacer cropShape, List<ProjectDetails> uploadFiles, List<ItemInfo> userSubscriptionData, int actualProjectFolderId)
	{
		return new BaseDocumentWriter(cropShape, uploadFiles);
	}
}
