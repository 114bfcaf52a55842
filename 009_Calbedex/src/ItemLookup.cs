/*
 * Matches plugin-side data to server records. Resolve first keeps records whose location equals
 * the plugin Guid, then narrows them by a normalized name comparison. It reports NotFound,
 * SingleMatch or MultipleMatches along with both candidate lists. FindItem returns the first
 * structure whose external id equals a given Guid and whose building model id equals the record's
 * GetLength value, and throws when there is none. Both methods check their arguments first and
 * throw on null or blank input.
 */
using Calbedex.Plugins.Core.Shared.Models;
using System.Collections.Generic;
using System.Linq;

internal static class ItemLookup
{
	/// <summary>
	/// Find bim models that match the plugin abstract data based on name and guid.
	/// </summary>
	public static FolderCollection<Title> Resolve<Title>(
		Plugin_AbstractData pluginData,
		IEnumerable<Title> calbedex_Buildings
	)
		where Title : ArticleRecord
	{
		if (pluginData == null)
		{
			throw new System.ArgumentNullException(StringTable.kjf(1874098485));
		}
		if (string.IsNullOrWhiteSpace(pluginData.Guid))
		{
			throw new System.ArgumentException(StringTable.kjf(1874098474), StringTable.kjf(1874098372));
		}
		if (calbedex_Buildings == null)
		{
			throw new System.ArgumentNullException(StringTable.kjf(1874098425));
		}
		// Location must equal the Guid exactly, with ordinal string equality and no normalization.
		List<Title> list = calbedex_Buildings.Where(x => x.GetLocation() == pluginData.Guid).ToList();
		if (!list.Any())
		{
			// With no location match, the result carries no candidate lists.
			return new FolderCollection<Title>(MappingStatus.NotFound);
		}
		List<Title> list2 = list.Where(x => IsNameMatch(pluginData, x)).ToList();
		// Only exactly one name match counts as single. For example, three location matches with
		// zero or two name matches both give MultipleMatches, with the three-item list, the
		// name-match list and a default Title.
		if (list2.Count == 1)
		{
			return new FolderCollection<Title>(MappingStatus.SingleMatch, list, list2, list2[0]);
		}
		return new FolderCollection<Title>(MappingStatus.MultipleMatches, list, list2, default(Title));
	}

	/// <summary>
	/// Find building structure with the Guid matching the one passed in.
	/// </summary>
	public static ICalbedexUser FindItem(ArticleRecord calbedex_Building, string pluginGuid, IEnumerable<ICalbedexUser> buildingStructures)
	{
		if (calbedex_Building == null)
		{
			throw new System.ArgumentNullException(StringTable.kjf(1874098414));
		}
		if (string.IsNullOrWhiteSpace(pluginGuid))
		{
			throw new System.ArgumentException(StringTable.kjf(1874098474), StringTable.kjf(1874098403));
		}
		if (buildingStructures == null)
		{
			throw new System.ArgumentNullException(StringTable.kjf(1874098328));
		}
		// Each element is cast to Attachment as it is enumerated, so a non-Attachment element
		// reached before a match throws InvalidCastException.
		ICalbedexUser structure = (from x in buildingStructures.Cast<Attachment>()
			where x.GetExternalId() == pluginGuid
			select x).FirstOrDefault(x => x.GetBuildingModelId() == calbedex_Building.GetLength());
		if (structure != null)
		{
			return structure;
		}
		// The message carries the record's description and the Guid that was searched for.
		throw new System.InvalidOperationException(StringTable.kjf(1874098317) + calbedex_Building.GetDescription() + StringTable.kjf(1874098342) + pluginGuid + StringTable.kjf(1874098252));
	}

	private static bool IsNameMatch(Plugin_AbstractData pluginData, ArticleRecord building)
	{
		// Both names have a known suffix stripped and are then sanitized, so differences those
		// helpers remove do not block a match.
		string text = AppUtilities.StripKnownSuffix(pluginData.Name);
		string text2 = AppUtilities.StripKnownSuffix(building.GetDescription());
		text = AppUtilities.SanitizeFileName(text);
		text2 = AppUtilities.SanitizeFileName(text2);
		// Plain equality is used unless the data is a ProjectInfo with a non-empty Category.
		if (!((object)pluginData is ProjectInfo projectInfo))
		{
			return text2 == text;
		}
		if (string.IsNullOrEmpty(projectInfo.Category))
		{
			return text2 == text;
		}
		// The record name may equal any variant that BuildKeyVariants builds from the cleaned name
		// and the sanitized category.
		string item = AppUtilities.SanitizeFileName(projectInfo.Category);
		return KeyPairBuilder.BuildKeyVariants(text, item).Contains(text2);
	}
}
