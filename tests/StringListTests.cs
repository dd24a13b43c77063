/*
 * Checks TStringList's editing, name=value lookup, line-based Text and comma-separated CommaText.
 * Entries copies the list into an array via Count and the indexer, so each assertion compares the
 * whole contents. The CommaText theory also writes back what it reads, so every case shows that
 * parsing and formatting round-trip.
 */
using StringList;
using System;
using System.Linq;
using Xunit;

namespace Tests
{
    public class StringListTests
    {
        private static string[] Entries(TStringList aList)
        {
            return Enumerable.Range(0, aList.Count).Select(i => aList[i]).ToArray();
        }

        [Fact]
        public void EditingKeepsTheOrderAsked()
        {
            TStringList lList = new TStringList();
            Assert.Equal(0, lList.Add("a"));
            Assert.Equal(1, lList.AddObject("b", 2));
            lList.Insert(0, "c");
            lList.InsertObject(1, "d", null);
            // Inserts outside the list are skipped: 5 lies past the four entries and -1 is
            // negative.
            lList.Insert(5, "ignored");
            lList.Insert(-1, "ignored");
            Assert.Equal(new[] { "c", "d", "a", "b" }, Entries(lList));

            // Starting from c,d,a,b, Exchange(0,3) gives b,d,a,c. Move(0,2) then takes b out and
            // reinserts it at 2, giving d,a,b,c, and Delete(0) leaves a,b,c.
            lList.Exchange(0, 3);
            lList.Move(0, 2);
            lList.Delete(0);
            Assert.Equal(new[] { "a", "b", "c" }, Entries(lList));
            Assert.Equal("", lList[3]);

            lList.Clear();
            Assert.Equal(0, lList.Count);
        }

        [Fact]
        public void NameValueLookup()
        {
            TStringList lList = new TStringList();
            lList.Add("=x");
            lList.Add("Key=value");
            lList.SetValue("other", "1");
            // Names match without regard to case, so this replaces Key=value with KEY=new, while
            // the unknown name other was appended as other=1.
            lList.SetValue("KEY", "new");

            Assert.Equal(1, lList.IndexOfName("key"));
            Assert.Equal(-1, lList.IndexOfName(""));
            Assert.Equal("KEY", lList.GetName(1));
            Assert.Equal("new", lList.GetValue("key"));
            Assert.Equal("1", lList.ValueFromIndex(2));
            Assert.Equal("", lList.ValueFromIndex(0));

            // Setting an empty value removes the entry.
            lList.SetValue("other", "");
            Assert.Equal(new[] { "=x", "KEY=new" }, Entries(lList));
        }

        [Fact]
        public void TextSplitsAndJoinsLines()
        {
            TStringList lList = new TStringList();
            // The trailing line break adds no entry, while the empty line in between keeps one,
            // and reading Text joins the entries without a final break.
            lList.Text = "a=1" + Environment.NewLine + Environment.NewLine + "b=2" + Environment.NewLine;

            Assert.Equal(new[] { "a=1", "", "b=2" }, Entries(lList));
            Assert.Equal("a=1" + Environment.NewLine + Environment.NewLine + "b=2", lList.Text);
        }

        /// <summary>
        /// Text after a closing quote starts a new entry, leading spaces are dropped, and a NUL
        /// separates entries like a comma.
        /// </summary>
        [Theory]
        [InlineData("a,,b", new[] { "a", "", "b" })]
        [InlineData("a,", new[] { "a", "" })]
        [InlineData(",", new[] { "", "" })]
        [InlineData("\"a\",,b", new[] { "a", "", "b" })]
        [InlineData("\"a\",", new[] { "a", "" })]
        [InlineData("\"a\"b,c", new[] { "a", "b", "c" })]
        [InlineData("a,b,c", new[] { "a", "b", "c" })]
        [InlineData("\"a,b\", \"c d\",\"e\"\"f\"", new[] { "a,b", "c d", "e\"f" })]
        [InlineData("\"\"", new[] { "" })]
        [InlineData("  a b,c", new[] { "a b", "c" })]
        [InlineData("a\0b", new[] { "a", "b" })]
        public void CommaTextKeepsEveryEntry(string aText, string[] aEntries)
        {
            TStringList lList = new TStringList();
            lList.CommaText = aText;
            Assert.Equal(aEntries, Entries(lList));

            lList.CommaText = lList.CommaText;
            Assert.Equal(aEntries, Entries(lList));
        }

        [Fact]
        public void CommaTextQuotesWhatItMust()
        {
            TStringList lList = new TStringList();
            lList.Add("");
            lList.Add("b");
            Assert.Equal(",b", lList.CommaText);

            lList.Add("c d");
            lList.Add("e,\"f");
            Assert.Equal(",b,\"c d\",\"e,\"\"f\"", lList.CommaText);

            // With StrictDelimiter, only the entry holding a comma and quote stays quoted, and a
            // leading space survives reading.
            lList.StrictDelimiter = true;
            Assert.Equal(",b,c d,\"e,\"\"f\"", lList.CommaText);
            lList.CommaText = " a b,c";
            Assert.Equal(new[] { " a b", "c" }, Entries(lList));
        }
    }
}
