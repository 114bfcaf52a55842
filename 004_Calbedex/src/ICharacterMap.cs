using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Collab.Delivery;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Config;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Shared.Services;
using Calbedex.Plugins.Core.Upload.RPC.Models;

public interface ICharacterMap
{
	RouteRequest GetFont();

	bool GetIsBold();

	bool GetIsItalic();

	double GetSize();

	double GetWidth(uint glyph);

	BoundingBox2 GetGlyph(uint glyph);

	/// <summary>
	/// Glyphs are addressed by uint, but a char is one UTF-16 unit. GetChar and GetCode therefore
	/// cannot carry a character above U+FFFF, since that needs a surrogate pair.
	/// </summary>
	char GetChar(uint glyph);

	uint GetCode(char character);

	double GetKerning(uint left, uint right);

	double GetAdvance(uint glyph);

	List<List<Point2D3>> GetLines(uint glyph);

	/// <summary>
	/// Under the Try pattern, read name only when the call returns true. An out parameter is still
	/// assigned on false, but that value carries no result.
	/// </summary>
	bool TryGetName(TextElement element, bool useFallback, out string name);

	bool TryGetValue(string key, out string value);

	void FillIndices(uint glyph, int[] indices);

	uint GetGlyphIndex(uint code);

	void Clear();
}
