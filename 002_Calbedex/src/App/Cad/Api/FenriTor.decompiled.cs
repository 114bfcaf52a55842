/*
 * Holds the state of one model upload job and turns part of it into an XML payload and back.
 * Initialize binds the job to a Revit Document and the calling thread, and GetDocument later hands
 * that document out only on that same thread. BuildXmlPayload writes the two reference entries,
 * the reference and link id lists, user details, version, Attributes and generation under one root
 * element. ParseXmlResponse reads the same layout back, but fills Metadata rather than Attributes.
 * The other helpers derive credentials, a request key and a level lookup from the public fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Client.Bim.Models;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Upload.Models;

namespace App.Cad.Api
{
	public sealed class ModelUploadJob
	{
		public sealed class ReferenceEntry
		{
			public string Name;

			public string Code;

			public string Revision;

			/// <summary>
			/// Joins Name, Code and Revision with the same resolved separator between each pair;
			/// string.Concat treats null fields as empty, so an unset entry yields just the two
			/// separators.
			/// </summary>
			public override string ToString()
			{
				ReferenceEntry entry = this;
				object[] array = new string[5];
				string obj = entry.Name;
				array[0] = obj;
				array[1] = StringResolver.ResolveString(-1736898759);
				string text = entry.Code;
				array[2] = text;
				array[3] = StringResolver.ResolveString(-1736898759);
				string text2 = entry.Revision;
				array[4] = text2;
				return string.Concat(array);
			}
		}

		public sealed class LevelEntry
		{
			public long LevelId;

			public string LevelName;

			public string LevelCode;

			public string ShortName;

			public LevelUserType UserType;

			public double? Elevation;
		}

		public sealed class ChangeRecord
		{
			public enum ChangeKind
			{
				New,
				Update,
				Delete,
				Invalid
			}

			public long RecordId;

			public long? ParentId;

			public ChangeKind Kind;

			public string RecordName;

			public string RecordTitle;

			public string Author;

			public string Comment;

			public string Hash;
		}

		public string Endpoint = StringResolver.ResolveString(-1736880244);

		private Document _document;

		/// <summary>
		/// Stays null until Initialize runs, so GetDocument throws on every thread before then.
		/// </summary>
		private Thread _ownerThread;

		public ExportContext Context;

		public Vector3 Host;

		public string ServerUrl;

		public string ProjectName;

		public bool CanRead;

		public bool CanWrite;

		public string ProjectId;

		public int RetryCount;

		public int TimeoutSeconds;

		public BoxCADSettings CadSettings;

		public int FileCount;

		public int UploadedCount;

		public int FailedCount;

		public int TotalCount;

		public ModelGeneration Generation;

		public bool IsCompleted;

		public int ChunkSize;

		public string ModelName;

		public bool IsPublished;

		public string Revision;

		public List<ModelUploadJob> ChildJobs = new List<ModelUploadJob>();

		public List<string> Warnings;

		public string Title;

		public string Description;

		public string Template;

		public bool IsDirty = true;

		public bool HasChanges = true;

		public bool ShouldRefresh = true;

		public bool AutoSave = true;

		/// <summary>
		/// Both entries are serialized and parsed as a fixed pair; ParseXmlResponse replaces both
		/// objects, so references to the old ones held elsewhere stop tracking these fields.
		/// </summary>
		public ReferenceEntry PrimaryReference = new ReferenceEntry();

		public ReferenceEntry SecondaryReference = new ReferenceEntry();

		public string Discipline;

		public bool IsValid;

		public bool IsCancelled;

		public bool IsSynced = true;

		public bool IsLocked = true;

		public bool IsReady = true;

		public bool IsActive = true;

		public List<Tuple<string, string>> Parameters = new List<Tuple<string, string>>();

		public List<Tuple<string, string>> Tags = new List<Tuple<string, string>>();

		public StatusIdentifier? StartLevel;

		public StatusIdentifier? EndLevel;

		public string Phase;

		public List<ChangeRecord> Changes = new List<ChangeRecord>();

		public List<ChangeRecord> PendingChanges = new List<ChangeRecord>();

		public List<BoxCADFile> Files = new List<BoxCADFile>();

		public bool IsMerged;

		public Dictionary<string, string> Properties = new Dictionary<string, string>();

		public int Version = 0;

		public List<string> ReferenceIds = new List<string>();

		public List<string> LinkIds = new List<string>();

		public List<LevelEntry> Levels = new List<LevelEntry>();

		public bool IsPrivate;

		public long? FileSize;

		public string Checksum;

		public bool IsEnabledFlag = true;

		public string UserName = string.Empty;

		public string UserEmail = string.Empty;

		public Dictionary<string, string> Metadata = new Dictionary<string, string>();

		public Dictionary<string, string> Attributes = new Dictionary<string, string>();

		public bool IsEnabled;

		/// <summary>
		/// Call this on the thread that will later use GetDocument; the access flags are computed
		/// once here and nothing shown refreshes them.
		/// </summary>
		public void Initialize(Document document)
		{
			_ownerThread = Thread.CurrentThread;
			_document = document;
			CanRead = RevitHelper.HasAccess(_document, false, true);
			CanWrite = RevitHelper.HasAccess(_document, true, false);
		}

		public Document GetDocument()
		{
			Thread currentThread = Thread.CurrentThread;
			ModelUploadJob job = this;
			// Comparing thread objects ties the document to the thread that ran Initialize; any
			// other caller gets an InvalidOperationException instead of the document.
			if (currentThread != job._ownerThread)
			{
				throw new InvalidOperationException(StringResolver.ResolveString(-1736880255));
			}
			return job._document;
		}

		public UploadService CreateCredentials()
		{
			// Context and its Settings must be set before this call, since the token is read from
			// there.
			return new UploadService(ProjectId, Context.Settings.Token);
		}

		public RequestInfo CreateRequestInfo()
		{
			// Template must be non-null; every occurrence of the first resolved string is replaced
			// by the second, and the key is built from ProjectId and Discipline.
			string text = Template.Replace(StringResolver.ResolveString(-1736880181), StringResolver.ResolveString(-1736880173));
			return new RequestInfo(RequestInfo.BuildKey(ProjectId, Discipline), text);
		}

		public Dictionary<long, string> GetLevelNames()
		{
			Dictionary<long, string> dictionary = new Dictionary<long, string>();
			// Indexer assignment lets a later entry with the same LevelId overwrite an earlier
			// one, so levels 7/"A" then 7/"B" give a map with 7 → "B".
			foreach (LevelEntry level in this.Levels)
			{
				dictionary[level.LevelId] = level.LevelName;
			}
			return dictionary;
		}

		public string BuildXmlPayload(string tag)
		{
			XElement xElement = new XElement(StringResolver.ResolveString(-1736894087));
			ReferenceEntry[] array = new ReferenceEntry[2] { PrimaryReference, SecondaryReference };
			string[] array2 = new string[2]
			{
				StringResolver.ResolveString(-1736880384),
				StringResolver.ResolveString(-1736894370)
			};
			// Both entries share one attribute layout and differ only by element name;
			// SetAttributeValue with a null value adds no attribute, which ParseXmlResponse reads
			// back as null.
			for (int i = 0; i < 2; i++)
			{
				XElement xElement2 = new XElement(array2[i]);
				xElement2.SetAttributeValue((XName)StringResolver.ResolveString(-1736894347), (object)array[i].Code);
				xElement2.SetAttributeValue((XName)StringResolver.ResolveString(-1736851247), (object)array[i].Name);
				xElement2.SetAttributeValue((XName)StringResolver.ResolveString(-1736851422), (object)array[i].Revision);
				xElement.Add(xElement2);
			}
			// Reference and link ids use the same attribute name and differ only by element name,
			// so each list round-trips separately.
			foreach (string level in this.ReferenceIds)
			{
				XElement xElement3 = new XElement(StringResolver.ResolveString(-1736880364));
				xElement3.SetAttributeValue((XName)StringResolver.ResolveString(-1736851858), (object)level);
				xElement.Add(xElement3);
			}
			foreach (string rich in this.LinkIds)
			{
				XElement xElement4 = new XElement(StringResolver.ResolveString(-1736880284));
				xElement4.SetAttributeValue((XName)StringResolver.ResolveString(-1736851858), (object)rich);
				xElement.Add(xElement4);
			}
			XElement xElement5 = new XElement(StringResolver.ResolveString(-1736880267));
			xElement5.SetAttributeValue((XName)StringResolver.ResolveString(-1736880311), (object)this.UserName);
			xElement5.SetAttributeValue((XName)StringResolver.ResolveString(-1736850982), (object)this.UserEmail);
			xElement.Add(xElement5);
			xElement.SetAttributeValue((XName)StringResolver.ResolveString(-1736894227), (object)this.Version.ToString());
			foreach (KeyValuePair<string, string> attribute in this.Attributes)
			{
				XElement xElement6 = new XElement(StringResolver.ResolveString(-1736898669));
				xElement6.SetAttributeValue((XName)StringResolver.ResolveString(-1736851858), (object)attribute.Key);
				xElement6.SetAttributeValue((XName)StringResolver.ResolveString(-1736898562), (object)attribute.Value);
				xElement.Add(xElement6);
			}
			// A null tag leaves the attribute off entirely rather than writing an empty value.
			if (tag != null)
			{
				xElement.SetAttributeValue((XName)StringResolver.ResolveString(-1736898633), (object)tag);
			}
			XElement xElement7 = new XElement(StringResolver.ResolveString(-1736898683));
			xElement7.SetAttributeValue((XName)StringResolver.ResolveString(-1736894365), (object)Generation);
			xElement.Add(xElement7);
			return xElement.ToString();
		}

		public void ParseXmlResponse(string text)
		{
			// State is cleared before the null and marker checks, so null text or text without the
			// marker leaves empty id lists and blank references, while Metadata, user fields,
			// Version and Generation keep their old values.
			this.LinkIds.Clear();
			this.ReferenceIds.Clear();
			PrimaryReference = new ReferenceEntry();
			SecondaryReference = new ReferenceEntry();
			if (text == null)
			{
				return;
			}
			int num = text.IndexOf(StringResolver.ResolveString(-1736893362));
			if (num < 0)
			{
				return;
			}
			try
			{
				// Text before the marker is dropped so a prefix ahead of the XML does not break
				// parsing; for example, a marker at index 12 discards the first 12 characters.
				text = text.Substring(num);
				XDocument xDocument = XDocument.Parse(text);
				// An element lacking the id attribute makes Value throw; the catch logs it and
				// leaves whatever was already filled in place.
				foreach (XElement item in xDocument.Root.Elements(StringResolver.ResolveString(-1736880364)))
				{
					this.ReferenceIds.Add(item.Attribute(StringResolver.ResolveString(-1736851858)).Value);
				}
				foreach (XElement item2 in xDocument.Root.Elements(StringResolver.ResolveString(-1736880284)))
				{
					this.LinkIds.Add(item2.Attribute(StringResolver.ResolveString(-1736851858)).Value);
				}
				// The array holds the fresh objects assigned above, so writing through it updates
				// PrimaryReference and SecondaryReference.
				ReferenceEntry[] array = new ReferenceEntry[2] { PrimaryReference, SecondaryReference };
				string[] array2 = new string[2]
				{
					StringResolver.ResolveString(-1736880384),
					StringResolver.ResolveString(-1736894370)
				};
				int num2 = 0;
				while (num2 < 2)
				{
					XElement val = xDocument.Root.Element((XName)array2[num2]);
					XAttribute val2 = ((val != null) ? val.Attribute((XName)StringResolver.ResolveString(-1736894347)) : null);
					XAttribute val3 = ((val != null) ? val.Attribute((XName)StringResolver.ResolveString(-1736851247)) : null);
					XAttribute val4 = ((val != null) ? val.Attribute((XName)StringResolver.ResolveString(-1736851422)) : null);
					array[num2].Code = ((val2 == null) ? null : val2.Value);
					array[num2].Name = ((val3 == null) ? null : val3.Value);
					array[num2].Revision = ((val4 == null) ? null : val4.Value);
					num2++;
				}
				XElement val5 = xDocument.Root.Element((XName)StringResolver.ResolveString(-1736880267));
				if (val5 != null)
				{
					XAttribute val6 = val5.Attribute((XName)StringResolver.ResolveString(-1736880311));
					XAttribute val7 = val5.Attribute((XName)StringResolver.ResolveString(-1736850982));
					// Missing attributes become string.Empty, matching the field defaults, while
					// an absent user element keeps the previous values.
					UserName = ((val6 == null) ? string.Empty : val6.Value);
					UserEmail = ((val7 == null) ? string.Empty : val7.Value);
				}
				XAttribute val8 = xDocument.Root.Attribute((XName)StringResolver.ResolveString(-1736894227));
				Version = 0;
				if (val8 != null)
				{
					// int.TryParse leaves Version at 0 on unparsable text, so a bad value and a
					// missing one give the same result.
					int.TryParse(val8.Value, out Version);
				}
				Metadata.Clear();
				foreach (XElement item3 in xDocument.Root.Elements(StringResolver.ResolveString(-1736898669)))
				{
					// A repeated key keeps the first value seen instead of throwing; Metadata is
					// cleared only just above, so a failure earlier in the block leaves its
					// previous entries.
					if (!Metadata.ContainsKey(item3.Attribute(StringResolver.ResolveString(-1736851858)).Value))
					{
						Metadata.Add(item3.Attribute(StringResolver.ResolveString(-1736851858)).Value, item3.Attribute(StringResolver.ResolveString(-1736898562)).Value);
					}
				}
				XAttribute val9 = xDocument.Root.Element((XName)StringResolver.ResolveString(-1736898683))?.Attribute((XName)StringResolver.ResolveString(-1736894365));
				// Enum.Parse throws on a name that is not a ModelGeneration member, landing in the
				// catch after all other fields are updated; an absent element gives
				// ModelGeneration.None.
				Generation = ((val9 == null) ? ModelGeneration.None : ((ModelGeneration)Enum.Parse(typeof(ModelGeneration), val9.Value)));
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so callers get no signal that a parse failed or
				// stopped partway.
				Logger.Error(StringResolver.ResolveString(-1736880290), ex);
			}
		}
	}
}
