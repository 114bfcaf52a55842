/*
 * Builds a flat record from an uploaded file and its upload context. The file's preview gives the
 * start id, the context's first value gives the end id, and the preview's attachments become a
 * list of metadata entries. Each field is filled through its setter.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class ElementRecord
{
	private long? fromId;

	private long? toId;

	private string label;

	private List<MetadataEntry> parts;

	public ElementRecord(UploadContext context, UploadedFileBase file)
	{
		// A null file or preview leaves the id null, and the remaining steps also tolerate null.
		BoxPropertyFilter preview = file?.Preview;
		long? fromValue = ((preview != null) ? ValueConversionExtensions.ToNullableLong(preview.ReviewDate) : null);
		SetFromId(fromValue);
		long? toValue = ((context != null) ? ValueConversionExtensions.ToNullableLong(context.GetFirstValue()) : null);
		SetToId(toValue);
		SetLabel(file?.DisplayName);
		// With no file or no attachments, parts stays null rather than an empty list.
		List<IFileInfo> attachments = file?.Preview?.GetAttachments();
		// Null attachments are skipped, so three attachments with one null yield two entries.
		List<MetadataEntry> entries = attachments?.Where(attachment => attachment != null).Select(attachment =>
		{
			MetadataEntry entry = new MetadataEntry();
			entry.SetNumericId((long)attachment.GetSiteUserId());
			entry.SetLabel(attachment.GetFileName());
			entry.SetTimestamp(attachment.GetModifiedDate());
			entry.SetKeyValue(attachment.GetKeyValue());
			return entry;
		}).ToList();
		SetParts(entries);
	}

	public long? GetFromId()
	{
		return fromId;
	}

	public void SetFromId(long? value)
	{
		fromId = value;
	}

	public long? GetToId()
	{
		return toId;
	}

	public void SetToId(long? value)
	{
		toId = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public List<MetadataEntry> GetParts()
	{
		return parts;
	}

	public void SetParts(List<MetadataEntry> value)
	{
		parts = value;
	}
}
