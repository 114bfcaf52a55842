namespace Calbedex.Plugins.Core.Upload.RPC.Models;
internal class PluginWeb_DisciplineSelection
{
    public string? Discipline;
    public string? SubDiscipline;
    public bool BlankDiscipline;
    public bool BlankSubDiscipline;
    public bool ConstantDiscipline;
    public bool ConstantSubDiscipline;
    public string? ConstantValueDiscipline;
    public string? ConstantValueSubDiscipline;
}
