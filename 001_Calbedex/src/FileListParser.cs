/*
 * Turns an XML export document into a sheet's entity and layer lists. ParseDocumentText loads the
 * file. If loading throws XmlException, it repairs the text and reparses it, then calls
 * ParseDocument with no filter. ParseDocument makes each Settings child a layer with entities from
 * its descendants, and makes each other child one entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

/// <summary>
/// Class for parsing xml files.
/// </summary>
internal sealed class FileListParser
{
	/// <summary>
	/// Parses each element the filter accepts, or every element when filter is null, and gives all
	/// of them the same layer index. Elements for which LayoutElement.Parse returns null are left
	/// out.
	/// </summary>
	private static List<LayoutElement> ParseElements(List<XElement> elements, int index, Func<string, bool> filter)
	{
		var list = new List<LayoutElement>();
		foreach (XElement element in elements)
		{
			if (filter == null || filter(element.Name.LocalName))
			{
				var exportResultFile = LayoutElement.Parse(element, index);
				if (exportResultFile != null)
				{
					list.Add(exportResultFile);
				}
			}
		}

		return list;
	}

	internal static void ParseDocument(XElement root, ref DrawingLoader.Sheet sheet, out DrawingLoader.filetypes fileType, Dictionary<string, string[]> conversionMapping, Func<string, bool> filter)
	{
		var list = new List<LayoutElement>();
		var list2 = new List<DrawingLoader.LayerInfo>();
		fileType = DrawingLoader.filetypes.unknown;
		if (root == null)
		{
			sheet = null;
			return;
		}
		if (root.Attribute("fileType") != null)
		{
			fileType = (DrawingLoader.filetypes) Enum.Parse(typeof(DrawingLoader.filetypes), root.Attribute("fileType").Value);
		}

		foreach (XElement element in root.Elements())
		{
			if (element.NodeType != XmlNodeType.Element)
			{
				continue;
			}

			if (element.Name == "Settings")
			{
				// The layer index is the layer's position in the list, so the first Settings
				// element gets 0 and the next gets 1. A missing id or exportImageTimeStampAsParam
				// attribute, or a non-boolean value, throws.
				var preserveScale = new DrawingLoader.LayerInfo
				{
					Index = list2.Count,
					LayerName = element.Attribute("id").Value,
					IsOff = bool.Parse(element.Attribute("exportImageTimeStampAsParam").Value)
				};
				list2.Add(preserveScale);
				// Descendants includes nested elements at every depth; the filter is applied to
				// them, not to the Settings element itself.
				var source = element.Descendants().ToList<XElement>();
				list.AddRange(ParseElements(source, preserveScale.Index, filter));
			}
			else
			{
				if (filter == null || filter(element.Name.LocalName))
				{
					var attribute = element.Attribute("projectConfigVersion");
					// Elements outside Settings use their projectConfigVersion attribute as their
					// index, or 0 when it is absent.
					var num = (attribute == null) ? 0 : int.Parse(attribute.Value);
					var exportResultFile = LayoutElement.Parse(element, num);
					if (exportResultFile != null)
					{
						list.Add(exportResultFile);
					}
				}
			}
		}

		sheet.Entities = list;
		sheet.Layers = list2;
	}

	internal static void ParseDocumentText(string path, ref DrawingLoader.Sheet sheet, out DrawingLoader.filetypes fileType, Dictionary<string, string[]> conversionMapping)
	{
		XElement root;
		try
		{
			var loaded = DocumentLoader.LoadXElement(path);
			root = loaded;
		}
		catch (XmlException ex)
		{
			var text = DocumentLoader.ReadAllText(path);
			// Both messages are matched literally. Each match removes one fixed fragment from the
			// whole text before the quote pass runs.
			if (ex.Message.Contains("Token StartTag in state EndStartTag would lead to invalid XML document: RSA ``SecretKeyNode'' at <ConvertPoint x="))
			{
				text = text.Replace("RSA ``SecretKeyNode''", string.Empty);
			}
			if (ex.Message.Contains("End tag 'Contractor' does not match the start tag 'ID'"))
			{
				text = text.Replace("</Contractor>", string.Empty);
			}
			var num = 0;
			var stringBuilder = new StringBuilder();
			int num2;
			// Each pass copies through 5 characters past a double quote, then removes "https" and
			// encoded CR/LF up to the next "://". From a quote with no later "://" on, the rest is
			// copied unchanged.
			while ((num2 = text.IndexOf("\"", num, StringComparison.Ordinal)) != -1)
			{
				var num3 = num2 + 5;
				stringBuilder.Append(text, num, num3 - num);
				var num4 = text.IndexOf("://", num3, StringComparison.Ordinal);
				if (num4 == -1)
				{
					num = num3;
					break;
				}
				var text2 = text.Substring(num3, num4 - num3).Replace("https", string.Empty);
				text2 = text2.Replace("&#xD;", string.Empty);
				text2 = text2.Replace("&#xA;", string.Empty);
				stringBuilder.Append(text2);
				num = num4;
			}

			stringBuilder.Append(text, num, text.Length - num);
			// If the repaired text is still invalid, XElement.Parse throws out of this method,
			// since the try covers only the first load.
			root = XElement.Parse(stringBuilder.ToString());
		}
		ParseDocument(root, ref sheet, out fileType, conversionMapping, null);
	}
}
