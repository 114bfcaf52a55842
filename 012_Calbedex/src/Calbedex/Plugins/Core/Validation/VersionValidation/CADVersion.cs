/*
 * Describes one program version: its kind, name, major and build version strings, language, and
 * extra key-value pairs for a logging header. All values are fixed at construction and read
 * through getter-only properties. The build version and language default to empty strings.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
  internal class CADVersion
  {
    private readonly ProgramKind programType;
    private readonly string name;
    private readonly string majorVersion;
    private readonly string buildVersion;
    private readonly string language;
    private readonly Dictionary<string, string> additionalLoggingHeaderInfo;

    public CADVersion(
      ProgramKind programType,
      string name,
      string majorVersion,
      string buildVersion = "",
      string language = "",
      Dictionary<string, string> additionalLoggingHeaderInfo = null)
    {
      this.programType = programType;
      this.majorVersion = majorVersion;
      this.name = name;
      this.buildVersion = buildVersion;
      this.language = language;
      // A null dictionary is replaced with an empty one, so AdditionalLoggingHeaderInfo is never
      // null. The dictionary stays mutable, and when one is passed in it is shared with the
      // caller.
      this.additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
    }

    public ProgramKind ProgramType
    {
      get
      {
        return this.programType;
      }
    }

    public string Name
    {
      get
      {
        return this.name;
      }
    }

    public string MajorVersion
    {
      get
      {
        return this.majorVersion;
      }
    }

    public string BuildVersion
    {
      get
      {
        return this.buildVersion;
      }
    }

    public string Language
    {
      get
      {
        return this.language;
      }
    }

    public Dictionary<string, string> AdditionalLoggingHeaderInfo
    {
      get
      {
        return this.additionalLoggingHeaderInfo;
      }
    }
  }
}
