using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using FluentValidation;
using Newtonsoft.Json;
using Calbedex.Plugins.Core.RPC;
using TalbeZa.Core.SharedCommands;

internal static class IssueCategoryExtensions
{
	internal static ModuleKind ToIssueCategory(this CheckCode code)
	{
		switch (code)
		{
		case CheckCode.Comments:
			return ModuleKind.Comments;
		case CheckCode.Upload:
			return ModuleKind.Upload;
		case CheckCode.ClashDetection:
			return ModuleKind.ClashDetection;
		case CheckCode.ModelSelection:
			return ModuleKind.ModelSelection;
		case CheckCode.ModelValidation:
			return ModuleKind.ModelValidation;
		default:
			return ModuleKind.Unknown;
		}
	}
}

internal sealed class GeoPoint : TypedPayload
{
	private double[] coordinates;

	[JsonProperty("coordinates")]
	public double[] Coordinates
	{
		get
		{
			return coordinates;
		}
		set
		{
			coordinates = value;
		}
	}

	public GeoPoint(double x, double y)
	{
		PayloadType = ResourceStringLoader.LookupString(1372464447);
		Coordinates = new double[2] { x, y };
	}
}

[GeneratedCode("NJsonSchema", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal sealed class SiteRight
{
	private string id;

	private string siteRightId;

	[JsonProperty("id", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	[JsonProperty("siteRightId", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
	public string SiteRightId
	{
		get
		{
			return siteRightId;
		}
		set
		{
			siteRightId = value;
		}
	}

	public string ToJson()
	{
		return JsonConvert.SerializeObject(this, new JsonSerializerSettings());
	}

	public static SiteRight FromJson(string json)
	{
		return JsonConvert.DeserializeObject<SiteRight>(json, new JsonSerializerSettings());
	}
}
