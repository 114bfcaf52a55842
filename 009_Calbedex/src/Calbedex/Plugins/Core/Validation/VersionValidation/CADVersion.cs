/*
 * Describes one version of a CAD program: its software type, name, major and build versions,
 * language and extra logging header entries. All of these are fixed at construction.
 */
namespace Calbedex.Plugins.Core.Validation.VersionValidation;
using System.Collections.Generic;
using Newtonsoft.Json;

internal class CADVersion {
  public CADVersion(
    BimSoftware programType,
    string name,
    string majorVersion,
    string buildVersion = "",
    string language = "",
    Dictionary<string, string> additionalLoggingHeaderInfo = null
  ) {
    ProgramType = programType;
    MajorVersion = majorVersion;
    Name = name;
    BuildVersion = buildVersion;
    Language = language;
    // A null argument becomes an empty dictionary, so callers can enumerate the entries without a
    // null check; build version and language likewise default to empty strings.
    AdditionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
  }
  public BimSoftware ProgramType { get; }
  public string Name { get; }
  public string MajorVersion { get; }
  public string BuildVersion { get; }
  public string Language { get; }
  public Dictionary<string, string> AdditionalLoggingHeaderInfo { get; }
}
