/*
 * Loads a drawing package and turns its XML parts into drawing elements plus one page marker. The
 * package is either a zip archive, which is unpacked into a fresh temporary folder, or an existing
 * directory. LoadDocument reads a root index file to find a document that lists resources by kind,
 * and each kind has its own reader that fills a shared LoadContext, a StringTable, an ArchiveIndex
 * or a set of PackageFile records. LoadModel runs last, parsing the model XML with everything
 * gathered so far and applying one scale and offset to every element. Afterwards a callback can
 * ask for the working folder to be zipped back over the source, and a temporary folder is then
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

internal sealed partial class MapPackageLoader : DrawingConverter
{
	/// <summary>
	/// When set, this replaces the system temporary path as the parent of extraction folders; when
	/// null, Path.GetTempPath is used.
	/// </summary>
	public static string TempRootOverride;

	public sealed partial class LoadContext
	{
		/// <summary>
		/// DisplayName is set only from the processing child of a scene settings element.
		/// </summary>
		public string DisplayName = null;
		/// <summary>
		/// Stays null unless a properties file supplies it; LoadModel rescales and offsets only
		/// when it is present and non-zero.
		/// </summary>
		public System.Nullable<double> Scale = null;
		/// <summary>
		/// Starts from a string resource; properties and scene settings can overwrite it, the later
		/// resource winning, and LoadDocument copies the final value into the page marker.
		/// </summary>
		public string UnitName = ResourceStringLoader.LookupString(1372481299);
		/// <summary>
		/// LoadModel multiplies this in place by 0.3048 and then projects it onto the two direction
		/// vectors to get the offset.
		/// </summary>
		public Vector32 Origin = new Vector32(0, 0, 0);
		/// <summary>
		/// Keyed by id, values may be SymbolStyle, TextValue, TextureSlot or a plain string, so
		/// readers must type-check entries.
		/// </summary>
		public Dictionary<string, object> Symbols = new Dictionary<string, object>();
		/// <summary>
		/// Read from a required attribute on the scene settings root.
		/// </summary>
		public string Version = null;
		/// <summary>
		/// Filled from the package file list settings; LoadModel compares it against a looked-up
		/// string to decide whether to divide the scale by 25.4.
		/// </summary>
		public string Units = null;
		public bool IsLocked = false;
		/// <summary>
		/// PageWidth and PageHeight are parsed from required model root attributes; PageHeight
		/// feeds the vertical offset.
		/// </summary>
		public double PageWidth;
		public double PageHeight;

		/// <summary>
		/// One instance can be stored under several Symbols keys through the layer map in
		/// LoadSceneSettings, so changing its Text affects all of them.
		/// </summary>
		public sealed class TextValue
		{
			public string Text = null;
		}

		/// <summary>
		/// Created only when a symbol element carries a layer key or at least one flag that
		/// evaluates to true.
		/// </summary>
		public sealed class SymbolStyle
		{
			public string Label = null;
			public Vector2 Anchor = null;
			public string Key = null;
			public bool IsVisible = false;
			public bool IsHidden = false;
			public bool IsReadOnly = false;
		}
	}

	/// <summary>
	/// Maps a group name to key/value pairs, as built by LoadMaterialTable.
	/// </summary>
	public sealed class StringTable
	{
		public Dictionary<string, Dictionary<string, string>> Strings = new Dictionary<string, Dictionary<string, string>>();
	}

	/// <summary>
	/// Entries are keyed by an attribute of each tile element; a repeated key overwrites the
	/// earlier entry.
	/// </summary>
	public sealed class ArchiveIndex
	{
		public Dictionary<string, ArchiveEntry> Entries = new Dictionary<string, ArchiveEntry>();

		public sealed class ArchiveEntry
		{
			public string FilePath = null;
			public string Title = null;
			public byte[] Content = null;
		}
	}

	/// <summary>
	/// 格納パスを取得。
	/// </summary>
	/// <returns></returns>
	private static string GetTempRoot()
	{
		// Falls back to the system temporary path whenever no override is set.
		return TempRootOverride ?? System.IO.Path.GetTempPath();
	}

	/// <summary>
	/// DMデータの読み込み。
	/// </summary>
	/// <param name="sourcePath">読み込みパス</param>
	/// <param name="readInfo">読み込みデータ</param>
	public static void LoadPackage(string sourcePath, ref DrawingPage readInfo, Dictionary<string, string[]> options,
		FontFaceLoader fontLoader, Func<string, List<ElementBase>, bool> onLoaded)
	{
		// Replaced through the out parameter of LoadDocument; the empty list only matters if
		// loading throws first.
		List<PageMarker> markers = new List<PageMarker>();

		List<ElementBase> entities = new List<ElementBase>();
		// Starts as null, so if ResolvePackagePath throws, the finally block passes null to
		// DeletePath, which swallows the resulting error.
		string workPath = null;
		try
		{
			// パスが指定されたzipかディレクトリまでのパスかを判定
			workPath = ResolvePackagePath(sourcePath);
			if (workPath == null)
			{
				readInfo = null;
			}

			// Returns package-file shapes first, followed by model elements.
			entities = LoadDocument(workPath, out markers, options, fontLoader);

			if (onLoaded != null)
			{
				// Writes back only when the callback returns true and the working path differs
				// from the source, meaning a zip was extracted; a directory source is edited in
				// place and never re-zipped.
				if (onLoaded(workPath, entities) && workPath != sourcePath)
				{
					Compress(workPath, sourcePath);
				}
			}
		}
		catch (NotSupportedException exception)
		{
			throw exception;
		}
		catch (Exception)
		{
			throw;
		}
		finally
		{
			// Only an extraction folder is removed; a directory given as the source is left
			// untouched.
			if (workPath != sourcePath)
			{
				DeletePath(workPath);
			}
		}

		readInfo.Entities = entities;
		readInfo.Markers = markers;
	}

	/// <exception cref="FileNotFoundException"></exception>
	protected static string ResolvePackagePath(string path)
	{
		// zipか、直下の相対パスかの判定
		return File.Exists(path) ? ExtractToTemp(path) : Directory.Exists(path) ? path : throw new FileNotFoundException();
	}

	/// <summary>
	/// Handles a folder as well as a single file; every exception is swallowed so cleanup never
	/// replaces the exception being propagated from the try block.
	/// </summary>
	private static void DeletePath(string path)
	{
		try
		{
			if ((File.GetAttributes(path) & FileAttributes.Directory) == FileAttributes.Directory)
			{
				Directory.Delete(path, true);
			}
			else if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// assetsタイプを判定。
	/// </summary>
	private static AssetKind GetAssetKind(string schema)
	{
		// The schema is lowercased before matching; two different strings both map to Model, and
		// anything unmatched becomes Unknown, which LoadDocument's switch skips.
		string key = schema.ToLower();
		if (key == ResourceStringLoader.LookupString(1372481309)) return AssetKind.TileIndex;
		if (key == ResourceStringLoader.LookupString(1372481272)) return AssetKind.SceneSettings;
		if (key == ResourceStringLoader.LookupString(1372481236)) return AssetKind.Model;
		if (key == ResourceStringLoader.LookupString(1372481196)) return AssetKind.Model;
		if (key == ResourceStringLoader.LookupString(1372481157)) return AssetKind.Properties;
		if (key == ResourceStringLoader.LookupString(1372481106)) return AssetKind.MaterialTable;
		if (key == ResourceStringLoader.LookupString(1372481038)) return AssetKind.Reserved5;
		if (key == ResourceStringLoader.LookupString(1372481200)) return AssetKind.Reserved6;
		if (key == ResourceStringLoader.LookupString(1372481082)) return AssetKind.Reserved7;
		if (key == ResourceStringLoader.LookupString(1372481041)) return AssetKind.Reserved8;
		if (key == ResourceStringLoader.LookupString(1372481098)) return AssetKind.Reserved9;
		if (key == ResourceStringLoader.LookupString(1372481123)) return AssetKind.PackageFiles;
		return AssetKind.Unknown;
	}

	/// <summary>
	/// Has two layouts: when the root index file exists, resources are listed by kind; otherwise
	/// two pointer files lead straight to a model.
	/// </summary>
	private static List<ElementBase> LoadDocument(string rootPath, out List<PageMarker> markers, Dictionary<string, string[]> options, FontFaceLoader fontLoader)
	{
		List<ElementBase> entities = new List<ElementBase>();
		// The absence of this root file selects the fallback layout below.
		string rootFile = Path.Combine(rootPath, ResourceStringLoader.LookupString(1372477947));
		if (!File.Exists(rootFile))
		{
			var extensionReader = new XmlTextReader(Path.Combine(rootPath, ResourceStringLoader.LookupString(1372477914)));
			extensionReader.DtdProcessing = DtdProcessing.Ignore;

			XmlTextReader reader = extensionReader;
			// Takes the attribute of the first matching element; slashes at both ends are trimmed
			// so Path.Combine does not treat the value as rooted and drop rootPath.
			reader.ReadToFollowing(ResourceStringLoader.LookupString(1372477880));
			reader.MoveToAttribute(ResourceStringLoader.LookupString(1372563214));
			var packagesPath = Path.Combine(rootPath, reader.Value.Trim('/', '\\'));
			reader.Close();

			var packagesReader = new XmlTextReader(packagesPath);
			packagesReader.DtdProcessing = DtdProcessing.Ignore;

			reader = packagesReader;
			reader.ReadToFollowing(ResourceStringLoader.LookupString(1372477840));
			reader.MoveToAttribute(ResourceStringLoader.LookupString(1372563214));
			var documentPath = Path.Combine(rootPath, reader.Value.Trim('/', '\\'));
			reader.Close();
			// In the fallback layout the model gets an empty context and no material, tile or
			// package tables, and the marker is named after the package folder rather than
			// UnitName.
			var loaded = LoadModel(documentPath, new LoadContext(), null, null, null, fontLoader, options, rootPath);

			List<PageMarker> singleMarker = new List<PageMarker>(1);
			singleMarker.Add((new PageMarker()
			{
				Index = 0,
				IsHidden = false,
				cos = Path.GetFileName(rootPath)
			}));
			markers = singleMarker;

			return loaded;
		}

		var rootReader = new XmlTextReader(rootFile) { DtdProcessing = DtdProcessing.Ignore };
		rootReader.ReadToFollowing(ResourceStringLoader.LookupString(1372477830));
		rootReader.MoveToAttribute(ResourceStringLoader.LookupString(1372563214));
		// Separators become backslashes and one leading backslash is dropped, because a rooted
		// second argument would make Path.Combine discard rootPath; for example, "/doc/main.xml"
		// becomes "doc\main.xml".
		string resourcePath = rootReader.Value.Replace('/', '\\');
		if (resourcePath[0] == '\\')
		{
			resourcePath = resourcePath.Substring(1);
		}
		rootReader.Close();

		var documentFile = Path.Combine(rootPath, resourcePath);
		var documentReader = new XmlTextReader(documentFile);
		documentReader.DtdProcessing = DtdProcessing.Ignore;
		// XDocument.Load opens the file by itself, so documentReader is only opened and closed.
		var document = XDocument.Load(documentFile);
		documentReader.Close();

		string modelPath = null;
		StringTable materials = null;
		LoadContext context = new LoadContext();
		ArchiveIndex tiles = null;
		Dictionary<string, PackageFile> packageFiles = new Dictionary<string, PackageFile>();

		// Every element lookup below is qualified with the root's namespace.
		XNamespace ns = document.Root.Name.Namespace;
		// Finds the first library whose attribute equals a looked-up value, takes its first
		// container, and treats every descendant of that container as a resource entry.
		foreach (var resource in document.Descendants(ns + ResourceStringLoader.LookupString(1372477822))
			.FirstOrDefault(library => library.Attribute(ResourceStringLoader.LookupString(1372562692)).Value == ResourceStringLoader.LookupString(1372481360))
			.Descendants(ns + ResourceStringLoader.LookupString(1372477800)).FirstOrDefault()
			.Descendants())
		{
			AssetKind kind = GetAssetKind(resource.Attribute(ResourceStringLoader.LookupString(1372481331)).Value);
			// The resource path attribute is expected to begin with a separator; its first
			// character is cut off before combining with rootPath.
			string resourceFile = Path.Combine(rootPath, resource.Attribute(ResourceStringLoader.LookupString(1372481318)).Value.Replace('/', '\\').Substring(1));
			// Resources are handled in document order, but a model only records its path here.
			// That means the model is loaded after the context, materials, tiles and package files
			// are complete, whatever their order in the list.
			switch (kind)
			{
				case AssetKind.SceneSettings:
					LoadSceneSettings(resourceFile, context);
					break;
				case AssetKind.MaterialTable:
					materials = LoadMaterialTable(resourceFile);
					break;
				case AssetKind.Model:
					modelPath = resourceFile;
					break;
				case AssetKind.TileIndex:
					tiles = LoadTileIndex(resourceFile);
					break;
				case AssetKind.Properties:
					LoadProperties(resourceFile, context);
					break;
				case AssetKind.PackageFiles:
					foreach (var file in LoadPackageFiles(resourceFile, rootPath, context))
					{
						// Dictionary.Add throws when two package-file resources yield the same
						// entry name.
						packageFiles.Add(file.Key, file.Value);
					}

					break;
			}
		}

		// Every package file also becomes a ShapeRecord, described by its entry name.
		foreach (var file in packageFiles.Values)
		{
			entities.Add(new ShapeRecord(file.Id, file.Data) { Description = file.FileName });
		}

		if (modelPath != null)
		{
			entities.AddRange(LoadModel(modelPath, context, materials, tiles, packageFiles, fontLoader, options, rootPath));
		}

		// A single visible marker at index 0, named with the context's final UnitName.
		List<PageMarker> pageMarkers = new List<PageMarker>(1);
		pageMarkers.Add(new PageMarker()
		{
			Index = 0,
			IsHidden = false,
			cos = context.UnitName
		});
		markers = pageMarkers;
		return entities;
	}

	/// <summary>
	/// Follows only the package-file resources of the indexed layout and returns their shapes
	/// without loading the model; the context exists only because LoadPackageFiles writes Units
	/// into it.
	/// </summary>
	public static List<ShapeRecord> LoadPackageShapes(string sourcePath)
	{
		string rootPath = sourcePath;
		rootPath = ResolvePackagePath(rootPath);

		string resourcePath;
		using (var reader = new XmlTextReader(Path.Combine(rootPath, ResourceStringLoader.LookupString(1372477947))) { DtdProcessing = DtdProcessing.Ignore })
		{
			reader.ReadToFollowing(ResourceStringLoader.LookupString(1372477830));
			reader.MoveToAttribute(ResourceStringLoader.LookupString(1372563214));
			resourcePath = reader.Value.Replace('/', '\\');
			if (resourcePath[0] == '\\')
			{
				resourcePath = resourcePath.Substring(1);
			}
		}

		var documentFile = Path.Combine(rootPath, resourcePath);
		using (var documentReader = new XmlTextReader(documentFile) { DtdProcessing = DtdProcessing.Ignore })
		{
			var document = XDocument.Load(documentFile);

			LoadContext context = new LoadContext();
			XNamespace ns = document.Root.Name.Namespace;
			return document.Descendants(ns + ResourceStringLoader.LookupString(1372477822))
				.FirstOrDefault(library => library.Attribute(ResourceStringLoader.LookupString(1372562692)).Value == ResourceStringLoader.LookupString(1372481360))
				.Descendants(ns + ResourceStringLoader.LookupString(1372477800)).FirstOrDefault()
				.Descendants()
				.Where(resource => GetAssetKind(resource.Attribute(ResourceStringLoader.LookupString(1372481331)).Value) == AssetKind.PackageFiles)
				.Select(resource => Path.Combine(rootPath, resource.Attribute(ResourceStringLoader.LookupString(1372481318)).Value.Replace('/', '\\').Substring(1)))
				.SelectMany(resourceFile => LoadPackageFiles(resourceFile, rootPath, context).Values)
				.Select((file) =>
				{
					ShapeRecord shape = new ShapeRecord(file.Id, file.Data);
					shape.Description = file.FileName;
					return shape;
				}).ToList();
		}
	}

	/// <summary>
	/// Every tile element must be a leaf, since StripNamespace keeps attributes only on elements
	/// without children.
	/// </summary>
	private static ArchiveIndex LoadTileIndex(string path)
	{
		ArchiveIndex index = new ArchiveIndex();
		foreach (var tile in StripNamespace(XDocument.Load(path).Root).Elements(ResourceStringLoader.LookupString(1372477782)))
		{
			ArchiveIndex.ArchiveEntry entry = new ArchiveIndex.ArchiveEntry();
			// The key attribute is found by local name, so a prefixed attribute still matches.
			index.Entries[tile.Attributes().FirstOrDefault(attribute => attribute.Name.LocalName == ResourceStringLoader.LookupString(1372481336)).Value] = entry;

			// The file path is resolved relative to the folder holding the index file, not the
			// package root.
			entry.FilePath = Path.Combine(Path.GetDirectoryName(path), tile.Attribute(ResourceStringLoader.LookupString(1372477765)).Value);
			entry.Title = tile.Attribute(ResourceStringLoader.LookupString(1372477755)).Value;
		}
		return index;
	}

	/// <summary>
	/// Modelの付加情報を読み込む。
	/// </summary>
	private static void LoadProperties(string path, LoadContext context)
	{
		// A missing properties file leaves the context unchanged.
		if (File.Exists(path))
		{
			foreach (var line in File.ReadAllLines(path))
			{
				// Lines without '=' or starting with '=' are skipped; the value is everything
				// after the first '=', so "a=b=c" gives key "a" and value "b=c".
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					string key = line.Substring(0, separator);
					string value = line.Substring(separator + 1);
					if (key == ResourceStringLoader.LookupString(1372483785))
					{
						context.UnitName = value;
					}
					else if (key == ResourceStringLoader.LookupString(1372477739))
					{
						// Parsed with the invariant culture; a malformed number throws and aborts
						// the whole load.
						context.Scale = double.Parse(value, CultureInfo.InvariantCulture);
					}
					else if (key == ResourceStringLoader.LookupString(1372483806))
					{
						context.Origin = Vector32.Parse(value);
					}
				}
			}
		}
	}

	/// <summary>
	/// Predeclares each prefix, mapped to a looked-up base string followed by the prefix, so
	/// documents that use the prefix without declaring it still parse.
	/// </summary>
	private static XDocument LoadWithNamespaces(string path, string[] prefixes)
	{
		XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
		foreach (string prefix in prefixes)
		{
			namespaceManager.AddNamespace(prefix, ResourceStringLoader.LookupString(1372477719) + prefix);
		}

		using (Stream stream = File.OpenRead(path))
		{
			XmlParserContext parserContext = new XmlParserContext(null, namespaceManager, null, XmlSpace.Default);
			using (XmlReader reader = XmlReader.Create(stream, null, parserContext))
			{
				return XDocument.Load(reader);
			}
		}
	}

	/// <summary>
	/// Builds the PackageFile map keyed by entry name and, as a side effect, reads Units into the
	/// context.
	/// </summary>
	private static Dictionary<string, PackageFile> LoadPackageFiles(string path, string rootPath, LoadContext context)
	{
		Dictionary<string, PackageFile> files = new Dictionary<string, PackageFile>();
		XDocument document = LoadWithNamespaces(path, new string[] { ResourceStringLoader.LookupString(1372477697) });
		foreach (XElement element in StripNamespace(document.Root).Element(ResourceStringLoader.LookupString(1372477708)).Elements(ResourceStringLoader.LookupString(1372477692)))
		{
			// The name comes from a dedicated attribute, or else from the file name of the href;
			// elements with neither are skipped.
			string fileName = string.Empty;
			if (element.Attribute(ResourceStringLoader.LookupString(1372477649)) != null)
			{
				fileName = element.Attribute(ResourceStringLoader.LookupString(1372477649)).Value;
			}
			else
			{
				if (element.Attribute(ResourceStringLoader.LookupString(1372481318)) == null)
				{
					continue;
				}
				fileName = Path.GetFileName(element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value);
			}

			// The id defaults to the file name and is overridden by the first of two attributes
			// that is present.
			string id = fileName;
			if (element.Attribute(ResourceStringLoader.LookupString(1372477661)) != null)
			{
				id = element.Attribute(ResourceStringLoader.LookupString(1372477661)).Value;
			}
			else if (element.Attribute(ResourceStringLoader.LookupString(1372477619)) != null)
			{
				id = element.Attribute(ResourceStringLoader.LookupString(1372477619)).Value;
			}

			// href is read unconditionally here, so an element with a name attribute but no href
			// throws.
			string href = element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value;
			string basePath = href.Substring(1);
			string extension = Path.GetExtension(href.Substring(1));
			// For example, href "/data/a.bin" gives basePath "data/a" and extension ".bin"; each
			// suffix below is then tried as "data/a" + suffix + ".bin".
			basePath = basePath.Substring(0, basePath.Length - extension.Length);
			List<string> suffixes = new List<string>();
			suffixes.Add(string.Empty);
			suffixes.Add(ResourceStringLoader.LookupString(1372482925));
			suffixes.Add(ResourceStringLoader.LookupString(1372482911));
			suffixes.Add(ResourceStringLoader.LookupString(1372482891));
			foreach (string suffix in suffixes)
			{
				string relativePath = basePath + suffix + extension;
				string entryName = Path.GetFileName(relativePath);
				string entryPath = Path.Combine(Path.GetDirectoryName(href), entryName);
				// A candidate is read only when its full path lies inside rootPath; the trailing
				// separator keeps "C:\root2" from matching "C:\root", and the comparison ignores
				// case.
				string rootBase = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				if (Path.GetFullPath(Path.Combine(rootPath, relativePath)).StartsWith(rootBase, StringComparison.OrdinalIgnoreCase) && File.Exists(Path.Combine(rootPath, relativePath)))
				{
					byte[] data = File.ReadAllBytes(Path.Combine(rootPath, relativePath));
					// For one href extension, the first 32 bytes are XORed in place with a 16-byte
					// key taken from the GUID in the href's file name. That GUID must parse and
					// the data must hold at least 32 bytes, or this step throws.
					if (Path.GetExtension(element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value) == ResourceStringLoader.LookupString(1372477607))
					{
						string guidText = string.Empty;
						if (element.Attribute(ResourceStringLoader.LookupString(1372481318)) != null)
						{
							guidText = Path.GetFileNameWithoutExtension(element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value);
						}
						Guid guid = new Guid(guidText);
						// The GUID text in the looked-up format is read two hex characters per
						// byte for 16 bytes, so the format must produce at least 32 leading hex
						// digits.
						string hex = guid.ToString(ResourceStringLoader.LookupString(1372485705));
						byte[] key = new byte[16];
						for (int i = 0; i < key.Length; i++)
						{
							key[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
						}
						for (int i = 0; i < 32; i++)
						{
							// The key is walked backwards and wraps: i = 0 uses key[15], i = 15
							// uses key[0], and i = 16 uses key[15] again.
							int keyIndex = key.Length - i % key.Length - 1;
							data[i] ^= key[keyIndex];
						}
						// The transformed bytes are also written to a file next to the source,
						// whose name is built from the href's folder and file name plus looked-up
						// pieces.
						Uri outputUri = new Uri(rootPath + Path.GetDirectoryName(element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value) + ResourceStringLoader.LookupString(1372536304) + Path.GetFileNameWithoutExtension(element.Attribute(ResourceStringLoader.LookupString(1372481318)).Value) + ResourceStringLoader.LookupString(1372483036));
						using (BinaryWriter writer = new BinaryWriter(File.OpenWrite(outputUri.LocalPath)))
						{
							writer.Write(data);
							writer.Close();
						}
					}
					// Keyed by entry name, so a later suffix variant with the same file name
					// replaces an earlier one; FullPath is the href's folder joined with that
					// name.
					files[entryName] = new PackageFile() { FileName = entryName, Id = id, Data = data, FullPath = entryPath };
				}
			}
		}

		// Units is read from a settings element, which must be a leaf for its attributes to
		// survive StripNamespace.
		XElement settings = StripNamespace(document.Root).Element(ResourceStringLoader.LookupString(1372477586));
		if (settings != null && settings.Attribute(ResourceStringLoader.LookupString(1372477598)) != null)
		{
			context.Units = settings.Attribute(ResourceStringLoader.LookupString(1372477598)).Value;
		}
		return files;
	}

	/// <summary>
	/// アセットごとの集約情報を読み込む。
	/// </summary>
	private static void LoadSceneSettings(string path, LoadContext context)
	{
		// Makes one pass over the root's children, carrying id, material and flags from element to
		// element, so an element's meaning depends on the ones before it.
		Dictionary<string, object> layers = new Dictionary<string, object>();
		var document = XDocument.Load(path);
		context.Version = document.Root.Attribute(ResourceStringLoader.LookupString(1372477578)).Value;

		string material = string.Empty;
		string id = string.Empty;
		bool visible = false;
		bool hidden = false;
		bool readOnly = false;
		foreach (var element in document.Root.Elements())
		{
			var name = element.Name.LocalName;
			if (name == ResourceStringLoader.LookupString(1372477561))
			{
				if (element.Attribute(ResourceStringLoader.LookupString(1372535611)) != null)
				{
					context.UnitName = element.Attribute(ResourceStringLoader.LookupString(1372535611)).Value;
				}
			}
			else if (name == ResourceStringLoader.LookupString(1372477544))
			{
				var processing = element.Element(ResourceStringLoader.LookupString(1372562945));
				if (processing != null && processing.Attribute(ResourceStringLoader.LookupString(1372477471)) != null)
				{
					context.DisplayName = processing.Attribute(ResourceStringLoader.LookupString(1372477471)).Value;
				}
				id = element.Attribute(ResourceStringLoader.LookupString(1372477451)).Value;
				string key = null;
				// When several layer children exist, the last one's key is kept.
				foreach (var layer in element.Elements(ResourceStringLoader.LookupString(1372478453)))
				{
					key = layer.Attribute(ResourceStringLoader.LookupString(1372533177)).Value;
				}
				// Flags are reset for each symbol element; an absent flag attribute stays false,
				// and a flag is true only when its value equals one looked-up literal.
				visible = false;
				hidden = false;
				readOnly = false;
				var flags = element.Element(ResourceStringLoader.LookupString(1372478443));
				if (flags != null)
				{
					XAttribute attribute = flags.Attribute(ResourceStringLoader.LookupString(1372478416));
					visible = attribute == null ? visible : attribute.Value == ResourceStringLoader.LookupString(1372567533);
					attribute = flags.Attribute(ResourceStringLoader.LookupString(1372478429));
					hidden = attribute == null ? hidden : attribute.Value == ResourceStringLoader.LookupString(1372567533);
					attribute = flags.Attribute(ResourceStringLoader.LookupString(1372478408));
					readOnly = attribute == null ? readOnly : attribute.Value == ResourceStringLoader.LookupString(1372567533);
				}
				// When nothing is set, no entry is written, and any earlier entry under this id
				// stays.
				if (key != null || readOnly || visible || hidden)
				{
					context.Symbols[id] = new LoadContext.SymbolStyle()
					{
						Key = key,
						IsVisible = visible,
						IsHidden = hidden,
						IsReadOnly = readOnly
					};
				}
			}
			else if (name == ResourceStringLoader.LookupString(1372477532))
			{
				// A label is applied only when the id already maps to a SymbolStyle.
				if (element.Attribute(ResourceStringLoader.LookupString(1372478392)) != null)
				{
					id = element.Attribute(ResourceStringLoader.LookupString(1372477451)).Value;
					if (context.Symbols.TryGetValue(id, out object entry) && (entry is LoadContext.SymbolStyle))
					{
						(entry as LoadContext.SymbolStyle).Label = element.Attribute(ResourceStringLoader.LookupString(1372478392)).Value;
					}
				}
			}
			else if (name == ResourceStringLoader.LookupString(1372477513))
			{
				id = element.Attribute(ResourceStringLoader.LookupString(1372477451)).Value;
				// Overwrites any earlier entry for this id with an empty slot object.
				context.Symbols[id] = new LoadContext.TextureSlot();
			}
			else if (name == ResourceStringLoader.LookupString(1372477499))
			{
				id = element.Attribute(ResourceStringLoader.LookupString(1372477451)).Value;
				// An existing entry wins; otherwise a TextValue holding the current material is
				// stored, which is the empty string before any material element has been seen.
				if (context.Symbols.ContainsKey(id))
				{
					continue;
				}

				context.Symbols[id] = new LoadContext.TextValue() { Text = material };
			}
			else if (name == ResourceStringLoader.LookupString(1372477481))
			{
				// Uses the id left by the preceding element. A named layer records a shared
				// TextValue, a later element with only the layer attribute reuses that instance
				// (an unknown layer name throws KeyNotFoundException), and with neither attribute
				// the raw material string is stored.
				if (element.Attribute(ResourceStringLoader.LookupString(1372535611)) != null)
				{
					material = element.Attribute(ResourceStringLoader.LookupString(1372535611)).Value;
					LoadContext.TextValue value = new LoadContext.TextValue();
					value.Text = material;
					context.Symbols[id] = value;
					if (element.Attribute(ResourceStringLoader.LookupString(1372535584)) != null)
					{
						layers[element.Attribute(ResourceStringLoader.LookupString(1372535584)).Value] = value;
					}
				}
				else if (element.Attribute(ResourceStringLoader.LookupString(1372535584)) != null)
				{
					context.Symbols[id] = layers[element.Attribute(ResourceStringLoader.LookupString(1372535584)).Value];
				}
				else
				{
					context.Symbols[id] = material;
				}
			}
		}
	}

	/// <summary>
	/// Streams the file; each group element starts a new table and first stores the previous one
	/// under the previous name.
	/// </summary>
	private static StringTable LoadMaterialTable(string path)
	{
		XmlTextReader reader = new XmlTextReader(path) { DtdProcessing = DtdProcessing.Ignore };
		StringTable result = new StringTable();

		Dictionary<string, string> table = null;
		string layerName = string.Empty;
		while (reader.Read())
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.Name;
				if (name == ResourceStringLoader.LookupString(1372478383))
				{
					if (table != null)
					{
						result.Strings[layerName] = table;
					}
					table = new Dictionary<string, string>();
					reader.MoveToAttribute(ResourceStringLoader.LookupString(1372478360));
					layerName = reader.Value;
				}
				else if (name == ResourceStringLoader.LookupString(1372464474))
				{
					// Entries seen before any group go into a table that is stored under the empty
					// name.
					if (table == null)
					{
						table = new Dictionary<string, string>();
					}
					reader.MoveToAttribute(ResourceStringLoader.LookupString(1372533673));
					string key = reader.Value;
					reader.MoveToAttribute(ResourceStringLoader.LookupString(1372536040));
					string value = reader.Value;
					table[key] = value;
				}
			}
		}
		reader.Close();
		// Stores the last open table, which the loop itself never reaches.
		if (table != null)
		{
			result.Strings[layerName] = table;
		}
		return result;
	}

	/// <summary>
	/// 名前空間を取り除く。
	/// </summary>
	private static XElement StripNamespace(XElement element)
	{
		// Rebuilds the tree with local names. An element with children keeps only those children,
		// losing its own attributes and text, while a leaf keeps its text and its attributes under
		// their original names.
		if (element.HasElements)
		{
			return new XElement(element.Name.LocalName, element.Elements().Select(StripNamespace));
		}
		else
		{
			XElement stripped = new XElement(element.Name.LocalName);
			stripped.Value = element.Value;
			stripped.Add(element.Attributes());
			return stripped;
		}
	}

	private static List<ElementBase> LoadModel(string path, LoadContext context, StringTable materials, ArchiveIndex tiles,
		Dictionary<string, PackageFile> packageFiles, FontFaceLoader fontLoader, Dictionary<string, string[]> options, string rootPath)
	{
		// Defaults apply unless options override them; option keys are uppercased before
		// comparing, and only the first value of each option is used.
		bool geographic = false;
		double baseSize = 1d;
		Vector32 directionX = new Vector32(0d, 0d, 1d);
		Vector32 directionY = new Vector32(-1d, 0d, 0d);
		foreach (var option in options)
		{
			string key = option.Key.ToUpper();
			if (key == ResourceStringLoader.LookupString(1372478347))
			{
				// The mere presence of this option enables geographic conversion.
				geographic = true;
			}
			else if (key == ResourceStringLoader.LookupString(1372485984))
			{
				baseSize = double.Parse(option.Value[0], CultureInfo.InvariantCulture);
			}
			else if (key == ResourceStringLoader.LookupString(1372485968))
			{
				directionX = Vector32.Parse(option.Value[0]);
			}
			else if (key == ResourceStringLoader.LookupString(1372485981))
			{
				directionY = Vector32.Parse(option.Value[0]);
			}
		}

		List<ElementBase> entities = new List<ElementBase>();
		// When the path contains a looked-up marker, everything from the first '?' onward is
		// dropped; character checking is disabled so the parser tolerates invalid characters.
		XmlReader reader = XmlReader.Create(
			path.Contains(ResourceStringLoader.LookupString(1372478317)) ? path.Substring(0, path.IndexOf('?')) : path,
			new XmlReaderSettings() { CheckCharacters = false });
		XDocument document = XDocument.Load(reader, LoadOptions.None);
		reader.Close();

		context.PageWidth = double.Parse(document.Root.Attribute(ResourceStringLoader.LookupString(1372478293)).Value, CultureInfo.InvariantCulture);
		context.PageHeight = double.Parse(document.Root.Attribute(ResourceStringLoader.LookupString(1372478273)).Value, CultureInfo.InvariantCulture);

		foreach (var element in document.Root.Elements())
		{
			// Each top-level element is expanded into nodes, labels are linked, and only then is
			// each node converted into elements.
			var nodes = SketchPrimitives.mup(element,
				new SketchPrimitives.ShapeSource(ResourceStringLoader.LookupString(1372478284), null, null), context, materials, tiles, packageFiles, fontLoader, rootPath, null);

			LinkLabels(nodes, fontLoader);

			foreach (var node in nodes)
			{
				List<ElementBase> converted = node.mwo(0, geographic);
				entities.AddRange(converted);
			}
		}

		// This default scale is used, with a zero offset, whenever the context has no usable
		// Scale.
		double scale = 0.0002645833333333333;
		var offset = Vector2.Zero();

		if (context.Scale.HasValue && context.Scale.Value != 0)
		{
			// For example, baseSize 1 and Scale 2 give 0.00672039495185704 / 2 =
			// 0.00336019747592852, which is further divided by 25.4 when Units equals the second
			// looked-up string.
			scale = baseSize / context.Scale.Value * 0.00672039495185704;
			string units = context.Units;
			if (units != ResourceStringLoader.LookupString(1372478242) && units == ResourceStringLoader.LookupString(1372478249))
			{
				scale /= 25.4;
			}

			context.Origin *= 0.3048;
			directionX = directionX.Normalize();
			directionY = directionY.Normalize();
			// The offset is the origin's urz projected on the normalized X direction and, negated,
			// on the Y direction. For example, PageHeight 1000, scale 0.001 and a Y dot of 2 give
			// offset.Y = 1 - 2 = -1.
			offset.X = Vector32.Dot(context.Origin.urz, directionX);
			offset.Y = -Vector32.Dot(context.Origin.urz, directionY);
			offset.Y = context.PageHeight * scale + offset.Y;
		}

		// Each entity is scaled first and then shifted, so the offset is in scaled units.
		foreach (var entity in entities)
		{
			entity.SetScale(scale);
			entity.AddPoint(offset);
		}

		return entities;
	}

	/// <summary>
	/// Only a region that directly follows a flagged line takes that line's label and font bytes;
	/// any other node in between clears the pending line.
	/// </summary>
	private static void LinkLabels(List<SketchPrimitives.ShapeNode> nodes, FontFaceLoader fontLoader)
	{
		SketchPrimitives.LineSketch line = null;
		PathLabel label = null;
		foreach (var node in nodes)
		{
			if (line != null)
			{
				if (node is SketchPrimitives.RegionSketch region)
				{
					ApplyLabel(region, label, line.mvd, fontLoader);
				}
			}

			if (node is SketchPrimitives.LineSketch candidate && candidate.mvc)
			{
				line = candidate;
				// The first element converted from the line is cast to PathLabel, and a different
				// type throws.
				label = (PathLabel)node.mwo(0, false)[0];
			}
			else
			{
				line = null;
			}
		}
	}

	private static void ApplyLabel(SketchPrimitives.RegionSketch region, PathLabel label, byte[] fontData, FontFaceLoader fontLoader)
	{
		// Builds a face from the line's font bytes so the label's rendered width can be measured.
		FontFace face = (FontFace)fontLoader.CreateFace(fontData, LoadFlags.Default);

		float width = (float)label.BuildGeometry(face, false, true, true).Size().X;

		float angle = label.Angle;
		if (region.mvp.Count > 0)
		{
			if (region.mvp[0].Count >= 2)
			{
				var start = region.mvp[0][0];
				// Moves the second point of the first ring along the label angle by the measured
				// width; with angle 0 and width 50, the start (10, 5) gives (60, 5).
				region.mvp[0][1] = new Vector2(start.X + Math.Cos(angle) * width, start.Y + Math.Sin(angle) * width);
			}
		}

		// The region's size becomes the label size divided by 20, and it takes the label's depth.
		region.mvs = label.Size / 20f;
		region.mvq = label.depth;
	}

	/// <summary>
	/// 圧縮。
	/// </summary>
	private static void Compress(string sourcePath, string destPath)
	{
		// When the destination is an existing directory, nothing is written; otherwise any file
		// there is deleted and the folder is zipped without its base folder name.
		if (Directory.Exists(destPath))
		{
			return;
		}

		DeletePath(destPath);
		ZipFile.CreateFromDirectory(sourcePath, destPath, CompressionLevel.Optimal, false);
	}

	/// <summary>
	/// 解凍。
	/// </summary>
	private static string ExtractToTemp(string sourcePath)
	{
		// 格納用にディレクトリを作成
		string tempRoot = GetTempRoot();

		// Tempのチェック
		string folderName = new DirectoryInfo(tempRoot).Name;
		Guid parsed;
		// When the temp root's last folder name parses as a GUID, its parent is used instead, cut
		// at the first occurrence of that name in the path.
		string baseDirectory = Guid.TryParse(folderName, out parsed) ? tempRoot.Remove(tempRoot.IndexOf(folderName)) : tempRoot;

		// ディレクトリが存在しない場合は作成する
		Guid guid;
		string shortName;
		string targetDirectory;
		do
		{
			// Repeats until it finds an unused name: the GUID's Base64 text, with three looked-up
			// strings removed, keeps its last 6 characters.
			guid = Guid.NewGuid();
			shortName = Convert.ToBase64String(guid.ToByteArray()).Replace(ResourceStringLoader.LookupString(1372469455), string.Empty).Replace(ResourceStringLoader.LookupString(1372469431), string.Empty).Replace(ResourceStringLoader.LookupString(1372536304), string.Empty);
			shortName = shortName.Substring(shortName.Length - 6);
			targetDirectory = Path.Combine(baseDirectory, shortName);
		} while (Directory.Exists(targetDirectory));
		Directory.CreateDirectory(targetDirectory);

		// zipファイルをUnzip
		ExtractArchive(sourcePath, targetDirectory, true);

		return targetDirectory;
	}

	/// <summary>
	/// 指定のパスでzipファイルを解凍。
	/// </summary>
	private static void ExtractArchive(string sourceArchive, string destinationDirectory, bool overwrite)
	{
		// In overwrite mode each entry's full path is checked to stay inside the destination, and
		// an IOException is thrown otherwise.
		if (overwrite)
		{
			string destinationRoot = Path.GetFullPath(destinationDirectory);
			if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
			{
				destinationRoot += Path.DirectorySeparatorChar;
			}

			using (ZipArchive archive = ZipFile.OpenRead(sourceArchive))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					string targetPath = Path.GetFullPath(Path.Combine(destinationDirectory, entry.FullName));
					if (!targetPath.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
					{
						throw new IOException();
					}
					// Missing folders are created for every entry, including folder entries, which
					// have an empty Name and produce no file.
					string targetFolder = Path.GetDirectoryName(targetPath);
					if (!Directory.Exists(targetFolder))
					{
						Directory.CreateDirectory(targetFolder);
					}

					// ファイルのみ取り出し
					if (entry.Name != string.Empty)
					{
						ZipFileExtensions.ExtractToFile(entry, targetPath, true);
					}
				}
			}
		}
		else
		{
			// Without overwrite, the framework's own extraction is used, and it throws if a file
			// already exists.
			ZipFile.ExtractToDirectory(sourceArchive, destinationDirectory);
		}
	}

	/// <summary>
	/// Describes one file found by LoadPackageFiles, holding its bytes as read, after the XOR step
	/// when that step applies.
	/// </summary>
	public sealed class PackageFile
	{
		public string FileName = null;
		/// <summary>
		/// id
		/// </summary>
		public string Id = null;
		/// <summary>
		/// バイナリ情報。
		/// </summary>
		public byte[] Data = null;
		/// <summary>
		/// FullPath is relative, joined from the href's folder and the entry name, not an absolute
		/// path.
		/// </summary>
		public string FullPath = null;
	}
}
