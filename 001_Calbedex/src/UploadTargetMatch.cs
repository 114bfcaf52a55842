using System;
using System.Collections.Generic;
using System.Linq;
using Calbedex.Plugins.Core.RPC;
using Calbedex.Plugins.Core.Shared.Models;
using Calbedex.Plugins.Core.Upload.RPC.Commands;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using FluentValidation;

internal sealed class UploadTargetMatch {
    private readonly ReportEntryBase target;
    private readonly bool isMatch;
    private readonly string sourceName;
    public UploadTargetMatch(Plugin_AbstractData data, ReportEntryBase target, string sourceName) {
        this.target = target;
        isMatch = Matches(data, target);
        this.sourceName = sourceName;
    }
    public ReportEntryBase GetTarget() {
        return target;
    }
    public bool IsMatch() {
        return isMatch;
    }
    public string GetSourceName() {
        return sourceName;
    }
    private static bool Matches(Plugin_AbstractData data, ReportEntryBase target) {
        // Both sides are stripped of a known suffix and sanitized the same way, so a title and a
        // drawing name can match despite an extension or characters that are illegal in file
        // names.
        string name = AppUtilities.StripKnownSuffix(data.Name);
        name = AppUtilities.SanitizeFileName(name);
        string title = AppUtilities.StripKnownSuffix(target.Title);
        title = AppUtilities.SanitizeFileName(title);
        DrawingFile drawingFile = data as DrawingFile;
        if (drawingFile == null) {
            return title == name;
        }
        // When a drawing has a category, the title only has to equal one of the labels built from
        // the name and category pair; with no category this falls back to the same exact
        // comparison used for non-drawing data.
        if (!string.IsNullOrEmpty(drawingFile.Category)) {
            return LabelFormatter.BuildPairs(name, drawingFile.Category).Contains(title);
        }
        return title == name;
    }
}
