/*
 * Holds one upload's file entries, attachments and references as three separately set lists. None
 * of the lists is initialized, so each getter returns null until its setter has run, and the lists
 * are stored and returned by reference.
 */
using System.Collections.Generic;

public sealed class UploadBatch
{
	private List<FileEntry2> entries;

	private List<Attachment> attachments;

	private List<Attachment> references;

	public List<FileEntry2> GetEntries()
	{
		return entries;
	}

	public void SetEntries(List<FileEntry2> value)
	{
		entries = value;
	}

	public List<Attachment> GetAttachments()
	{
		return attachments;
	}

	public void SetAttachments(List<Attachment> value)
	{
		attachments = value;
	}

	public List<Attachment> GetReferences()
	{
		return references;
	}

	public void SetReferences(List<Attachment> value)
	{
		references = value;
	}
}
