/*
 * Describes one metadata property of a file: its definition, its type, the DummyString and
 * DummyDateTime values, and any dropdown choices.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
	public class BoxCADProperty
	{
		public int PropertyDefinitionMasterID { get; set; }
		public PropertyTypeEnum PropertyType { get; set; }
		public string DummyString { get; set; }
		public DateTime? DummyDateTime { get; set; }
		public List<string> DropdownValues { get; set; }

		public string PropertyName { get; set; }
	}
}
