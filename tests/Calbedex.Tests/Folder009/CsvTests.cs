using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Calbedex.Tests.Folder009
{
    // Separated-value rows written by CsvRowWriter and read back by CsvRecordReader.
    public class CsvTests
    {
        private static List<List<string>> ReadAll(string text, EmptyLineMode mode)
        {
            var rows = new List<List<string>>();
            using var reader = new CsvRecordReader(new StringReader(text), mode);
            var fields = new List<string> { "stale", "stale", "stale", "stale" };
            while (reader.ReadFields(fields))
                rows.Add(new List<string>(fields));
            return rows;
        }

        [Fact]
        public void RowsWithDelimitersQuotesAndLineBreaksComeBackAsWritten()
        {
            var rows = new List<List<string>>
            {
                new List<string> { "plain", "a,b", "say \"hi\"", "" },
                new List<string> { "two\nlines", "x" },
            };
            var text = new StringWriter();
            using (var writer = new CsvRowWriter(text))
                foreach (var row in rows)
                    writer.WriteRow(row);

            var read = ReadAll(text.ToString().Replace("\r\n", "\n"), EmptyLineMode.Skip);

            Assert.Equal(rows[0], read[0]);
            Assert.Equal(new[] { "two" + System.Environment.NewLine + "lines", "x" }, read[1]);
            Assert.Equal(2, read.Count);
        }

        [Theory]
        [InlineData((int)EmptyLineMode.Skip, new[] { "a", "b" })]
        [InlineData((int)EmptyLineMode.EmptyRecord, new[] { "a", "", "b" })]
        [InlineData((int)EmptyLineMode.SingleField, new[] { "a", "", "b" })]
        [InlineData((int)EmptyLineMode.EndOfInput, new[] { "a" })]
        public void AnEmptyLineIsReadAsItsModeSays(int modeValue, string[] expected)
        {
            var mode = (EmptyLineMode)modeValue;
            var rows = ReadAll("a\n\nb\n", mode);

            Assert.Equal(expected, rows.ConvertAll(r => string.Join("|", r)).ToArray());
            if (mode == EmptyLineMode.SingleField)
                Assert.Single(rows[1]);
            if (mode == EmptyLineMode.EmptyRecord)
                Assert.Empty(rows[1]);
        }

        [Theory]
        [InlineData("a,,b,", new[] { "a", "", "b", "" })]
        [InlineData("\"q\"tail,z", new[] { "qtail", "z" })]
        [InlineData("\"open,end", new[] { "open,end" })]
        public void FieldsSplitAtTheDelimiterAndQuotesGroupThem(string line, string[] expected)
        {
            Assert.Equal(expected, ReadAll(line, EmptyLineMode.Skip)[0]);
        }
    }
}
