/*
 * Describes a CAD program's version by program type, name, major version, optional build and
 * language, and extra logging header entries. All values are set once in the constructor, kept in
 * readonly fields and exposed only through getters.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Validation.VersionValidation;

internal class CADVersion
{
    private readonly CadProgram _programType;

    private readonly string _name;

    private readonly string _majorVersion;

    private readonly string _buildVersion;

    private readonly string _language;

    private readonly Dictionary<string, string> _additionalLoggingHeaderInfo;

    /// <summary>
    /// Build and language default to empty strings. A null header dictionary is replaced by a new
    /// empty one, so AdditionalLoggingHeaderInfo is never null.
    /// </summary>
    public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", string language = "", Dictionary<string, string>? additionalLoggingHeaderInfo = null)
    {
        _programType = programType;
        _majorVersion = majorVersion;
        _name = name;
        _buildVersion = buildVersion;
        _language = language;
        _additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
    }

    public CadProgram ProgramType => _programType;

    public string Name => _name;

    public string MajorVersion => _majorVersion;

    public string BuildVersion => _buildVersion;

    public string Language => _language;

    public Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;
}
