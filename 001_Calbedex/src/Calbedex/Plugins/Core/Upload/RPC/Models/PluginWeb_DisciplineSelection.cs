/*
 * Holds discipline and subdiscipline choices; each has a value, a blank flag, a constant flag and
 * a constant value string.
 */
namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    class PluginWeb_DisciplineSelection
    {
        public string Discipline;
        public string SubDiscipline;
        public bool BlankDiscipline;
        public bool BlankSubDiscipline;
        public bool ConstantDiscipline;
        public bool ConstantSubDiscipline;
        public string ConstantValueDiscipline;
        public string ConstantValueSubDiscipline;
    }
}
