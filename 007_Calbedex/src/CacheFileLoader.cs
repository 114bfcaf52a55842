/*
 * Builds a CadItem from a DataRecord by reading a source file's bytes into it and then deleting
 * that file, and also records a cache path and a rebuild flag. The constructor does all the work
 * once; callers then read the results through the getters, and SetConfig can replace the item.
 */
using System;
using System.IO;
using System.Linq;

sealed class CacheFileLoader
{
	private readonly string cachePath;
	private CadItem cadItem;
	private readonly bool needsRebuild;

	public CacheFileLoader(DataRecord configuration)
	{
		cachePath = Path.Combine(configuration.uzy, configuration.dje_zSKNKM4F5_dortatix);
		SetConfig(LoadConfig(configuration));
		// A rebuild is needed when any entry is embedded or GetUseLegacyLayout reports true.
		needsRebuild = configuration.dje_zE23GB76C_dortatix.Any(e => e.IsEmbedded) || configuration.GetUseLegacyLayout();
	}

	public string GetCachePath() => cachePath;

	public CadItem GetConfig() => cadItem;

	public void SetConfig(CadItem configuration) => cadItem = configuration;

	public bool NeedsRebuild() => needsRebuild;

	private CadItem LoadConfig(DataRecord config)
	{
		byte[] raw;
		try
		{
			raw = File.ReadAllBytes(config.dje_zZL3VYAT8_dortatix);
			// Integer division gives whole KiB for the log; for example, 2047 bytes logs as 1.
			var fileSize = raw.Length / 1024;
			Logger.LogDebug(ResourceStringLoader.LookupString(1372564175) + fileSize.ToString() + ResourceStringLoader.LookupString(1372564131), null);
		}
		catch(Exception ex)
		{
			Logger.LogError(ResourceStringLoader.LookupString(1372564137) + config.uzy + ResourceStringLoader.LookupString(1372527539), ex);
			// Rethrowing aborts construction, so a loader never exists without its CadItem.
			throw;
		}
		try
		{
			// Deletion failures are ignored. The file is already gone before the embedded-count
			// check below can throw, since its bytes are held in raw.
			File.Delete(config.dje_zZL3VYAT8_dortatix);
		}
		catch (Exception)
		{
		}

		if (config.dje_zE23GB76C_dortatix.Count(e => e.IsEmbedded) > 1)
		{
			throw new SiteConfigException(ResourceStringLoader.LookupString(1372564110) + config.dje_zE2JVMHCL3EUDT42_dortatix);
		}

		var model = new CadItem
		{
			BoundingVolume = config.BoundingVolume,
			Data = raw,
			FileExternalId = config.dje_zE2JVMHCL3EUDT42_dortatix,
			GeometrySelection = config.GeometrySelection,
			Owner = config.Project,
			PolygonCount = config.PolygonCount,
			ElementCount = config.ElementCount,
			Width = config.RoomCount
		};

		model.SetEnabled(config.GetUseCompactXml());

		return model;
	}
}
