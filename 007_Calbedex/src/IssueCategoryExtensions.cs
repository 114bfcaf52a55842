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
