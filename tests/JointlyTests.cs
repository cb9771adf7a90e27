/*
 * Tests the static Jointly helpers: text-to-number parsing that answers 0 for anything invalid,
 * the Encrypt and Decrypt pair, removal of SQL keywords and markup characters from text and from
 * SqlParamete fields, and conversion of DataTables and DataSets to JSON strings.
 */
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using Xunit;

namespace HttpHelper.Tests
{
    public class JointlyTests
    {
        [Fact]
        public void TextBecomesNumberOrZero()
        {
            Assert.Equal(123, Jointly.TextToInt("123"));
            Assert.Equal(-45, Jointly.TextToInt("-45"));
            Assert.Equal(0, Jointly.TextToInt("12a"));
            Assert.Equal(0, Jointly.TextToInt(""));
            Assert.Equal(0, Jointly.TextToInt(null));
            // 9999999999 is beyond int's maximum of 2,147,483,647, so it gives 0 like any other
            // bad text.
            Assert.Equal(0, Jointly.TextToInt("9999999999"));
            // 1.515515 rounded to 2 decimals gives 1.52.
            Assert.Equal(1.52, Jointly.TextToNum("1.515515", 2));
            Assert.Equal(0, Jointly.TextToNum("1.5x"));
            Assert.Equal(0, Jointly.TextToNum("1.2.3"));
            // Run on a task with a 5000 ms limit, so slow parsing of long invalid text fails the
            // test instead of hanging it.
            var longText = Task.Run(() => Jointly.TextToNum(new string('1', 40) + "x"));
            Assert.True(longText.Wait(5000));
            Assert.Equal(0, longText.Result);
        }

        [Fact]
        public void DecryptGivesBackWhatEncryptHid()
        {
            foreach (string text in new[] { "HttpHelper", "a b c d", "Tokens & Names 123" })
                Assert.Equal(text, Jointly.Decrypt(Jointly.Encrypt(text)));
            // Two-character text, and "ab" with a trailing space, are expected back from Encrypt
            // unchanged.
            Assert.Equal("ab", Jointly.Encrypt("ab"));
            Assert.Equal("ab ", Jointly.Encrypt("ab "));
            // The random part is 3 or 4 digits, so a 3-character text encrypts to 14 or 15 characters.
            for (int i = 0; i < 400; i++)
                Assert.Equal("abc", Jointly.Decrypt(Jointly.Encrypt("abc")));
        }

        [Fact]
        public void SqlBadWordsAreRemovedFromEveryParameter()
        {
            // Each removed word or character leaves the spaces around it, hence the double spaces;
            // a -- between letters, as in a--b, is kept.
            Assert.Equal("a  b  c  d", Jointly.SqlBadWords("a FROM b UNION c -- <d>"));
            Assert.Equal("a--b", Jointly.SqlBadWords("a--b"));
            // Removing UNION from FRUNIONOM leaves FROM, which is expected to go as well, so
            // nothing of that word remains.
            Assert.Equal("a  b  c", Jointly.SqlBadWords("a from b FRUNIONOM c"));
            Assert.Null(Jointly.SqlBadWords(null));

            var parameters = new SqlParamete()
            {
                TableName = "UsersUNION",
                Fields = new[] { "Name--" },
                Values = new[] { "<b>Ann" },
                ShowField = "NameFROM",
                SQLWhere = "Age = 3 --",
                GroupBy = "Name<>",
                OrderBy = "Name/Age"
            };
            // The cleaning is checked on the object as assigned and again on one rebuilt from its
            // JSON.
            var back = parameters.ToModel<SqlParamete>(parameters.ToString());
            foreach (var read in new[] { parameters, back })
            {
                Assert.Equal("Users", read.TableName);
                Assert.Equal(new[] { "Name" }, read.Fields);
                Assert.Equal(new[] { "bAnn" }, read.Values);
                Assert.Equal("Name", read.ShowField);
                // Only the trailing -- is cut from the filter, so the space before it stays.
                Assert.Equal("Age = 3 ", read.SQLWhere);
                Assert.Equal("Name", read.GroupBy);
                Assert.Equal("NameAge", read.OrderBy);
            }
        }

        [Fact]
        public void TablesBecomeJson()
        {
            var people = new DataTable();
            people.Columns.Add("Name");
            people.Columns.Add("Age", typeof(int));
            people.Rows.Add("Ann", 31);
            people.Rows.Add("Ben", 4);
            var empty = new DataTable();
            empty.Columns.Add("Id");
            var set = new DataSet();
            set.Tables.Add(people);
            set.Tables.Add(empty);

            // The first row holds the column names, and every value is written as a string, so the
            // int 31 becomes "31".
            Assert.Equal("[[\"Name\",\"Age\"],[\"Ann\",\"31\"],[\"Ben\",\"4\"]]", Jointly.DataTableToJson(people));
            // DataSetToJson gives a JSON list with one JSON string per table; there the empty
            // table still shows its header, though DataTableToJson alone gives "" for it.
            Assert.Equal(new List<string> { Jointly.DataTableToJson(people), "[[\"Id\"]]" },
                new JavaScriptSerializer().Deserialize<List<string>>(Jointly.DataSetToJson(set)));
            // Only the first row becomes a name-to-value object; Ben's row is left out.
            Assert.Equal("{\"Name\":\"Ann\",\"Age\":\"31\"}", Jointly.DataTableToDictionary(people));
            Assert.Equal("", Jointly.DataTableToJson(empty));
            Assert.Equal("", Jointly.DataTableToDictionary(empty));
        }
    }
}
