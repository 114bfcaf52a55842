/*
 * Pairs an export job with a local file reference and a key, and decides which of them results are
 * read from. IsOutdated is true when the local file is missing or its name differs from the job's.
 * ResolveValue starts from the job's document result, replaces it with CreateOutputPath when
 * outdated, and loads the local summary when the result's ogh flag is set. The other getters read
 * the local file directly.
 */
using System.Runtime.CompilerServices;

public sealed class VersionedElementInfo : IProjectContext, ICredentialSource
{
	private readonly ExportJob exportJob;

	private readonly LocalFileReference localFile;

	private readonly long key;

	[SpecialName]
	public ExportJob Current()
	{
		return exportJob;
	}

	[SpecialName]
	public LocalFileReference Previous()
	{
		return localFile;
	}

	[SpecialName]
	public bool IsOutdated()
	{
		if (Previous().FileExists())
		{
			return Previous().FileName() != Current().FileName();
		}
		return true;
	}

	[SpecialName]
	public long Key()
	{
		return key;
	}

	public OperationResult2 ResolveValue()
	{
		OperationResult2 job = new OperationResult2(Current().Document(), true);
		// If the local file exists under the job's current name, CreateOutputPath is skipped and
		// the document result is kept.
		if (IsOutdated())
		{
			job = Current().CreateOutputPath();
		}
		if (job.ogh)
		{
			job = Previous().LoadSummary();
		}
		return job;
	}

	public OperationResult2 GetFallbackValue()
	{
		return Previous().LoadSummary();
	}

	public OperationResult2 GetAlternateValue()
	{
		return Previous().LoadDetails();
	}

	public OperationResult2 GetDefaultValue()
	{
		return Previous().LoadHistory();
	}

	public VersionedElementInfo(ExportJob exportJob, LocalFileReference localFile, long key)
	{
		this.exportJob = exportJob;
		this.localFile = localFile;
		this.key = key;
	}
}
