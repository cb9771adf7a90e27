/*
 * Static helpers that parse loosely typed values, encode text into digits and decode it back,
 * strip listed tokens from strings, and turn DataTable or DataSet contents into JSON with
 * JavaScriptSerializer. Decrypt reverses the layout Encrypt builds and uses TextToInt to read its
 * length digits. SqlParamete runs SqlBadWords on every value it stores. The table methods emit
 * arrays of string arrays with column names as the first row, or a name-to-value object for the
 * first row only.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace HttpHelper
{
    public class Jointly
    {
        /// <summary>
        /// Íì÷¡ÞõÓ¥Ú¥ˆÙ˜¡Ú¥ôÎ¡¤Þ¡¤
        /// </summary>
        /// <param name="obj">Íì÷¡Þõ¤Û¡¤Þ¢ˋ¤Ã-2147483648 ¿Ìû¡¾Íì 2147483647 ¿Ìû¡¾Íì íì÷¡Þõ¤Û¡¤Þ¢ˋ¤Ã0</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int TextToInt(object obj)
        {
            // Accepts only an optional minus sign and 1 to 10 digits. "-42" gives -42, while "12a"
            // or " 5" gives 0, and "9999999999" matches but fails TryParse, also giving 0. Null
            // and empty give 0.
            if (obj != null)
            {
                string str = obj.ToString();
                if (str != "" && Regex.IsMatch(str, "^[-]?[0-9]{1,10}$"))
                {
                    Match match = Regex.Match(str, "[-]?[0-9]{1,10}"); 
                    int num;
                    if (int.TryParse(match.Value, out num)) return num;
                } 
            }
            return 0;
        }
        /// <summary>
        /// Íì÷¡ÞõÓ¥Ú¥ˆÙ˜¡éõ¢ˋÏõ¡Ú¥ôÎ¡¤Þ¡¤
        /// </summary>
        /// <param name="obj">Íì÷¡ÞõÓ¥¡Ûù Íì÷õÞð¯¿ 1.515515 íì÷¡Þõ¤Û¡¤Þ¢ˋ¤Ã0</param>
        /// <param name="len">¢´õÿ¤ð¢Ã­,í§ ¬ÿÛ¤µ¿Þÿımlenð¢ˋ¤Ãůð¢ˋÏõ¡Þ§ðÒð¡¤Ä¢Ã­õǿ¡Ò congoenÍì÷¯ðÜ¡ÚÌ§¿õ 1.5 | 1.51 | 1.515 |  1.5155 | 1.51552</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double TextToNum(object obj, int len = 0)
        {
            if (obj != null)
            {
                string str = obj.ToString();
                // Only unsigned digits with an optional fraction pass, so a sign, spaces or a lone
                // dot give 0. Example: "1.5155" with len 2 gives 1.52, and len 0 leaves it
                // unrounded.
                if (str != "" && Regex.IsMatch(str, @"^[0-9]*([.][0-9]+)?$"))
                {
                    Match match = Regex.Match(str, "([0-9]*[.]?[0-9])+");
                    double num = double.Parse(match.Value);
                    if (len > 0) num = Math.Round(num, len);
                    return num;
                }
            }
            return 0;
        }


        /// <summary>
        /// Í¢¤ð¢Ã­Ä¤¡ÚÌ§
        /// </summary>

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String Encrypt(String str)
        {
            // Only text longer than 2 characters after trimming is encoded; shorter input is
            // returned as given, untrimmed.
            if (str.Trim().Length>2)
            {
                str = str.Trim();
                char[] chars = str.ToCharArray();
                string[] strInt = new string[chars.Length];

                for (int i = 0; i < chars.Length; i++)
                {
                    if (chars[i] < 256)
                    {
                        // Each character becomes three digits: 400 plus its code, rotated so the
                        // last digit comes first. Example: 'A' (65) gives 465, written as 546.
                        strInt[i] = (400 + chars[i]).ToString();
                        strInt[i] = strInt[i].Substring(2) + strInt[i][0] + strInt[i][1];
                    }
                    else MessageBox.Show("Í¢¤õÍì÷ýÁ¼±¡ÛÏú¡Ò¢¤õÍì÷¯ßÞËÇ¡ðÒ¡¤");
                }
                // String.Join writes null entries as nothing, so characters at or above 256, which
                // leave their slot null, drop out of the result.
                str = String.Join("", strInt);

                Random ran = new Random();
                // The layout is a digit for forLen (1 to 7), a digit for the length of ranNum (3
                // or 4), the first forLen digits, ranNum, then the rest. At least 3 characters
                // give at least 9 digits, so forLen always fits. Example: "ABC" gives 546646746,
                // and with forLen 2 and ranNum 1234 the output is 245412346646746.
                int forLen = ran.Next(1, 8);
                string ranNum = ran.Next(100, 10000).ToString();

                str = forLen.ToString() + ranNum.Length + str.Substring(0, forLen) + ranNum + str.Substring(forLen);
            }
            return str;
        }
        /// <summary>
        /// í®õÿ¤ð¢Ã­Ä¤¡ÚÌ§
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String Decrypt(String str)
        {
            // 14 is the shortest Encrypt output: 2 header digits, 3 random digits and 9 digits for
            // 3 characters. Shorter strings are returned unchanged.
            if (str.Length >= 14)
            {
                int forLen = TextToInt(str[0]);
                int ranNumLen = TextToInt(str[1]);
                // Cuts out the random digits using the two header digits, so 245412346646746
                // becomes 54 joined to 6646746.
                str = (str.Substring(2, forLen) + str.Substring(2 + forLen + ranNumLen));

                char[] strChars = new char[(str.Length / 3)];
                int x = 0;
                for (int i = 0; i < str.Length; i += 3)
                {
                    // Undoes the rotation by reading digits 2, 3, 1 of each triple: 546 becomes
                    // 465, minus 400 gives 65, 'A'.
                    strChars[x] = (char)(TextToInt(str.Substring(i + 1, 1) + str.Substring(i + 2, 1) + str.Substring(i, 1)) - 400);
                    x++;
                }
                str = new String(strChars);

            }

            return str;
        }

        /// <summary>
        /// ßÜÙÅÊÐÞ×áÛªÕº¼¿ÄÛàØ×ôÅÝÜ¼ÅÛ¸ÝŠØË
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SqlBadWords(string msg)
        {
            // Null and strings shorter than 5 characters are returned untouched.
            if (msg == null || msg.Length < 5) return msg;
            string wordList = "INSERT|ï¼³ï¼¹ï¼³ï¼´ï¼¥ï¼­|ï¼³ï¼¥ï¼¬ï¼¥ï¼£ï¼´|ï¼¯ï¼²|ï¼«ï¼©ï¼¬ï¼¬|UPDATE|DELETE|TRUNCATE|" +
                "FROM|TABLE|UNION|--|/|<|>";

            string[] words = wordList.Split('|');
            var msgTemp = msg;
            string before;
            do
            {
                before = msgTemp;
                for (int i = 0; i < words.Length; i++)
                {
                    // Each token is escaped to match literally and removed case-insensitively. The
                    // loop repeats until a pass changes nothing, so removals that join into a new
                    // token are caught. Example: "ininsertsert" loses the inner insert on the
                    // first pass and the rest on the second.
                    msgTemp = Regex.Replace(msgTemp, Regex.Escape(words[i]), "", RegexOptions.IgnoreCase);
                }
            } while (msgTemp != before);

            return msgTemp;
        }
        /// <summary>
        /// ØÆóÊòÅÊÞ×á¤¨Ý¤ÞñÜÕÝ¸
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DataTableToJson(DataTable table)
        {
            if (table != null && table.Rows.Count > 0)
            {
                // MaxJsonLength is raised so large tables do not hit the serializer's default
                // length limit.
                var jss = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
                List<string[]> rows = new List<string[]>();
                int columnCount = table.Columns.Count;
                string[] cells = new string[columnCount];
                for (int col = 0; col < columnCount; col++)
                    cells[col] = table.Columns[col].ColumnName;
                // The header row comes first, then every cell as its ToString text, so all values
                // are strings. Example: columns Id and Name with one row 1, a give
                // [["Id","Name"],["1","a"]].
                rows.Add(cells);
                for (int row = 0; row < table.Rows.Count; row++)
                {
                    cells = new string[columnCount];
                    for (int col = 0; col < columnCount; col++)
                        cells[col] = table.Rows[row][col].ToString();
                    rows.Add(cells);
                }
                return jss.Serialize(rows);
            }
            // Null or row-less tables give an empty string, not an empty JSON array.
            return "";
        }
        /// <summary>
        /// ØÆóÊòÅÊÞ×áàÆ¹ÿÊ§ÈÞËõÜÕÝ¸
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DataSetToJson(DataSet ds)
        {
            // Only the first table's rows decide whether any output is produced; later tables are
            // included even when empty, as a header row alone.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                var jss = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
                List<string> tableJsons = new List<string>();
                for (int i = 0; i < ds.Tables.Count; i++)
                {
                    List<string[]> rows = new List<string[]>();
                    int columnCount = ds.Tables[i].Columns.Count;
                    string[] cells = new string[columnCount];
                    for (int col = 0; col < columnCount; col++)
                        cells[col] = ds.Tables[i].Columns[col].ColumnName;
                    rows.Add(cells);
                    for (int row = 0; row < ds.Tables[i].Rows.Count; row++)
                    {
                        cells = new string[columnCount];
                        for (int col = 0; col < columnCount; col++)
                            cells[col] = ds.Tables[i].Rows[row][col].ToString();
                        rows.Add(cells);
                    }
                    // Each table is serialized on its own and the list of those strings is
                    // serialized again, so the result is a JSON array of strings that each hold
                    // escaped JSON.
                    tableJsons.Add(jss.Serialize(rows));
                }
                return jss.Serialize(tableJsons);
            }
            return "";
        }
        /// <summary>
        /// ØÆóÊòÅÊÞ×á³óûöÜÕÝ¸
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DataTableToDictionary(DataTable dt)
        {
            // Only the first row is read, with column names as keys and cell texts as values.
            if (dt.Rows.Count > 0)
            {
                var jss = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };
                Dictionary<string, string> firstRow = new Dictionary<string, string>();
 
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    firstRow.Add(dt.Columns[i].ColumnName,dt.Rows[0][i].ToString());
                }
                return jss.Serialize(firstRow);
            }
            return "";
        }

    }
}
