/*
 * Holds a project record with its source files, output files and references. The getters return
 * the stored lists themselves, so changes made through them alter this object, and each list stays
 * null until its setter is called.
 */
using System.Collections.Generic;

public sealed class ProjectData
{
    public ModelRecord GetProject() => this.project;
    public void SetProject(ModelRecord value) => this.project = value;

    public List<ExportLinkItem> GetSourceFiles() => this.sourceFiles;
    public void SetSourceFiles(List<ExportLinkItem> value) => this.sourceFiles = value;

    public List<ExportLinkItem> GetOutputFiles() => this.outputFiles;
    public void SetOutputFiles(List<ExportLinkItem> value) => this.outputFiles = value;

    public List<Reference> GetReferences() => this.references;
    public void SetReferences(List<Reference> value) => this.references = value;
    #region Private Fields

    private ModelRecord project;
    private List<ExportLinkItem> sourceFiles;
    private List<ExportLinkItem> outputFiles;
    private List<Reference> references;
    #endregion
}
