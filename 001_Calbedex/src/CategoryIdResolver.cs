/*
 * Assigns each Revit element a sequential key cached by element id, with a category code packed
 * above the low 24 bits.
 */
using Autodesk.Revit.DB;

public sealed class CategoryIdResolver : MaskedCounter
{
	public bool TryGetCategoryId(Element element, out int categoryId, bool detectCategoryType)
	{
		return TryGetMasked(element.Id.ToLong(), out categoryId, detectCategoryType);
	}

	public int GetCategoryKey(Element element, bool detectCategoryType)
	{
		long id = element.Id.ToLong();

		if (!entries.ContainsKey(id))
		{
			int category = 0;
			var elementCategory = element.Category;
			if (elementCategory != null)
			{
				string elementCatName = elementCategory.Name.ToLower();
				if (elementCatName.Contains(StringResolver.Resolve(539531380)))
					category = 1;

				// Checked after the first test, so a name matching both checks gets category 2.
				if (elementCatName.Contains(StringResolver.Resolve(539509379)))
					category = 2;
			}
			// The low 24 bits hold the sequence number and the bits from 24 up hold the category;
			// with nextIndex 5 and category 2 the entry is 5 | 2 << 24 = 33554437.
			entries[id] = nextIndex++ & 0xFFFFFF | category << 24;
		}

		if (detectCategoryType)
			return entries[id];

		// Masking drops the category bits, leaving only the sequence number.
		return entries[id] & 0xFFFFFF;
	}
}
