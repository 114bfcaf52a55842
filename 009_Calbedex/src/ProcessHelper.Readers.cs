using System.IO;
using System.Text;

internal partial class ProcessHelper
{
    protected sealed partial class FileDeletingReader
    {
        public FileDeletingReader(string path, Encoding encoding) : base(path, encoding)
        {
        }
    }

    public sealed partial class DirectoryDeletingReader
    {
        public DirectoryDeletingReader(string path, Encoding encoding) : base(path, encoding)
        {
        }
    }
}
