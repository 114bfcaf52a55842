/*
 * Carries one file's id, name, checksum, discipline and last update time as freely settable
 * properties.
 */
using System;

internal sealed class FileRecord3
{
    public string FileId { get; set; }

    public string Filename { get; set; }

    public string CheckSum { get; set; }

    public long DisciplineId { get; set; }

    public string DisciplineName { get; set; }

    public DateTime LastUpdatedDate { get; set; }
}
