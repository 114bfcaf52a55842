using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Validation.VersionValidation
{
	/// <summary>
	/// Holds information about CAD Version.
	/// </summary>
	internal class CADVersion
	{
		/// <summary>
		/// All values are fixed at construction, so one instance can be shared for checks and log
		/// headers.
		/// </summary>
		private readonly CadProgram _programType;
		private readonly string _name;
		private readonly string _majorVersion;
		private readonly string _buildVersion;
		private readonly string _language;
		private readonly Dictionary<string, string> _additionalLoggingHeaderInfo;

		/// <summary>
		/// Hold information about CAD Version
		/// </summary>
		/// <param name="programType"></param>
		/// <param name="name"></param>
		/// <param name="majorVersion"></param>
		/// <param name="buildVersion"></param>
		/// <param name="language"></param>
		/// <param name="additionalLoggingHeaderInfo"></param>
		public CADVersion(CadProgram programType, string name, string majorVersion, string buildVersion = "", string language = "", Dictionary<string, string> additionalLoggingHeaderInfo = null)
		{
			_programType = programType;
			// The version is kept as a string, so any comparison of versions is done by the
			// caller.
			_majorVersion = majorVersion;
			_name = name;
			// The build and language defaults are empty strings, matching the getters' documented
			// "or empty string"; null can still be passed explicitly.
			_buildVersion = buildVersion;
			_language = language;
			// A null argument becomes an empty dictionary, so readers can enumerate it without a
			// null check. The passed dictionary is kept by reference, so later changes by the
			// caller or through the getter show up here.
			_additionalLoggingHeaderInfo = additionalLoggingHeaderInfo ?? new Dictionary<string, string>();
		}

		/// <summary>
		/// The CAD program type
		/// </summary>
		public CadProgram ProgramType => _programType;
		/// <summary>
		/// The name of the CAD program
		/// </summary>
		public string Name => _name;
		/// <summary>
		/// Major CAD Version, usually year.
		/// </summary>
		public string MajorVersion => _majorVersion;
		/// <summary>
		/// Build Version or empty string.
		/// </summary>
		public string BuildVersion => _buildVersion;
		/// <summary>
		/// Software language or empty string.
		/// </summary>
		public string Language => _language;

		/// <summary>
		/// Any additional unspecified data needed for logging header.
		/// </summary>
		public Dictionary<string, string> AdditionalLoggingHeaderInfo => _additionalLoggingHeaderInfo;
	}
}
