/*
 * Keeps a local cache folder for each document under the user's LocalApplicationData folder. The
 * constructor creates the root and cache folders. GetLocalFiles lists supported files in the
 * current document's folder and wraps those with complete metadata in CacheEntry objects.
 * GetFileHash stores file hashes in the metadata store so each file is hashed once. The cache
 * folder depends on the viewer panel's current selection and is recomputed on every call, so it
 * can differ between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public sealed class FileCache : IAccountService {
	private readonly IDeliveryConfig deliveryConfig;

	private readonly ISettingsStore settingsStore;

	private readonly IAssetResolver assetResolver;

	private readonly IViewerPanel viewerPanel;

	/// <summary>
	/// IsSupportedFile matches entries against Path.GetExtension, which includes the leading dot
	/// and is compared with case-sensitive string equality.
	/// </summary>
	private readonly List<string> supportedExtensions = new List<string> {
		StringTable.Get(-1170437772)
	};

	public FileCache(IDeliveryConfig config, IViewerPanel panel) {
		viewerPanel = panel;
		deliveryConfig = config;
		settingsStore = new MetadataStore();
		assetResolver = new FileStore();
		// The root folder must exist before the per-document cache folder inside it is checked.
		if (!Directory.Exists(GetRootFolder())) {
			Directory.CreateDirectory(GetRootFolder());
		}

		string cacheFolder = GetCacheFolder();
		if (!Directory.Exists(cacheFolder)) {
			Directory.CreateDirectory(cacheFolder);
		}
	}

	private string GetRootFolder() {
		return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.Get(-1170363561), StringTable.Get(-1170439965), StringTable.Get(-1170439078));
	}

	public static FileCache Create(IDeliveryConfig config, IViewerPanel panel) {
		return new FileCache(config, panel);
	}

	public HostResult<string> GetFileHash(string filePath) {
		// With no stored metadata, a fresh object is filled and saved. A stored non-empty hash is
		// returned without reading the file again.
		FileMetadata metadata = settingsStore.LoadSetting(filePath) ?? new FileMetadata();
		if (!string.IsNullOrEmpty(metadata.Hash)) {
			return metadata.Hash;
		}

		string hash = Hasher.ComputeFileHash(filePath);
		metadata.Hash = hash;
		settingsStore.SaveSetting(filePath, metadata);
		return hash;
	}

	public HostResult<List<CacheEntry>> GetLocalFiles() {
		List<string> filePaths = Directory.GetFiles(GetCacheFolder()).Where(IsSupportedFile).ToList();
		string endpoint = deliveryConfig.GetEndpoint();
		List<CacheEntry> entries = new List<CacheEntry>();
		foreach (string filePath in filePaths) {
			FileMetadata metadata = settingsStore.LoadSetting(filePath);
			// Files with missing or incomplete metadata are logged by name and skipped. Files
			// whose NativeId equals the current endpoint (ordinal comparison) are also left out.
			if (metadata == null || !metadata.IsComplete()) {
				string fileName = Path.GetFileName(filePath);
				DiagnosticLogger.LogError(StringTable.Get(-1170439022) + fileName + StringTable.Get(-1170438920), null);
			} else if (!string.Equals(metadata.NativeId, endpoint, StringComparison.Ordinal)) {
				CacheEntry entry = new CacheEntry(metadata.FileId, metadata.Name, filePath, deliveryConfig);
				entries.Add(entry);
			}
		}

		return entries;
	}

	private string GetCacheFolder() {
		// With no panel or no document, the id is empty, and Path.Combine ignores the empty
		// segment, so files go directly into the shared subfolder.
		string documentId = viewerPanel?.GetSelection().GetDocument()?.Id.ToString() ?? string.Empty;
		return Path.Combine(GetRootFolder(), StringTable.Get(-1170438262), documentId);
	}

	public FileKey RegisterAccount(string path, long size) {
		return assetResolver.Resolve(path, size);
	}

	private CacheItem CreateCacheItem(ItemRequest request) {
		ItemFile item = new ItemFile(request.GetId(), request.GetName(), request.GetSize(), this);
		string extension = Path.GetExtension(item.GetName());
		string cacheFolder = GetCacheFolder();
		FileKey key = item.GetKey();
		// The cached file is named by the item's key plus the original name's extension, for
		// example a key of K and "a.ext" give "K.ext".
		string filePath = Path.Combine(cacheFolder, key.ToString() + extension);
		CacheEntry entry = new CacheEntry(item.GetKey(), item.GetName(), filePath, deliveryConfig);
		return new CacheItem(item, entry, request.GetContext());
	}

	private bool IsSupportedFile(string filePath) {
		return supportedExtensions.Contains(Path.GetExtension(filePath));
	}
}
