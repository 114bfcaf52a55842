/// <summary>
/// What CsvRecordReader does at an empty line.
/// </summary>
internal enum EmptyLineMode
{
	SingleField,
	EmptyRecord,
	EndOfInput,
	Skip
}
