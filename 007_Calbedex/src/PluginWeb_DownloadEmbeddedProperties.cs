/*
 * Describes a request to download a file's embedded properties as an XML node. The constructor
 * checks its inputs and keeps the file name, program and project id, and ToXml adds these as
 * attributes to the element that the base class builds.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed class PluginWeb_DownloadEmbeddedProperties : TreeNode
{
    private readonly CadProgram CadProgram;
    private readonly string _ProjectGUID;
    private readonly string FileName;

    public PluginWeb_DownloadEmbeddedProperties(string filePath, CadProgram cadProgram, string projectGUID)
    {
        if (string.IsNullOrWhiteSpace(filePath))
            throw new ArgumentNullException(nameof(filePath), "The argument cannot be null or empty.");

        // An undefined CadProgram value, such as an arbitrary number cast to the enum, is rejected
        // here.
        if (!Enum.IsDefined(typeof(CadProgram), cadProgram))
            throw new ArgumentNullException(nameof(cadProgram), $"The argument cannot be null. Was: {cadProgram}");

        if (projectGUID is null)
            throw new ArgumentNullException(nameof(projectGUID), "The argument cannot be null.");

        // Apart from null, the project id may not be blank or equal to the string form of
        // Guid.Empty.
        if (projectGUID == Guid.Empty.ToString() || projectGUID.Trim() == string.Empty)
            throw new ArgumentException("The argument cannot be empty. Was: " + projectGUID, nameof(projectGUID));

        // Only the file name part of the path is kept, so directories never reach the XML.
        FileName = Path.GetFileName(filePath);
        CadProgram = cadProgram;
        _ProjectGUID = projectGUID;
    }

    public override string Function => PluginWebFunction.DownloadEmbeddedProperties;

    public override XElement ToXml()
    {
        var ret = base.ToXml();
        ret.SetAttributeValue(NameAttribute, FileName);
        ret.SetAttributeValue(CadProgramAttribute, CadProgram);
        ret.SetAttributeValue(ProjectGuidAttribute, _ProjectGUID);
        return ret;
    }
}
