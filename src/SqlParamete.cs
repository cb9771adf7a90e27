/*
 * Holds a table name, field and value arrays and four other text settings, passing every value
 * through Jointly.SqlBadWords as it is set, so the getters return the stripped text. ToString
 * gives the same JSON that HttpSendWebMan's typed methods produce when handed an instance.
 */
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;

namespace HttpHelper
{
    public class SqlParamete
    {
        private string tableName;
        private string[] fields;
        private string[] values;
        private string showField;
        private string sqlWhere;
        private string groupBy;
        private string orderBy;

        public string TableName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return tableName; }
            // Values under 5 characters are stored as given, because SqlBadWords leaves such
            // strings untouched.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { tableName = Jointly.SqlBadWords(value); }
        }
        public string[] Fields
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fields; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Elements are replaced inside the array the caller passed, so the caller's own
                // array changes too; a null array is stored as null.
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        value[i] = Jointly.SqlBadWords(value[i]);
                    }
                }
                fields = value;
            }
        }
        public string[] Values
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return values; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Same in-place stripping as Fields, with the same effect on the caller's array.
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        value[i] = Jointly.SqlBadWords(value[i]);
                    }
                }
                values = value;
            }
        }
        public string ShowField
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return showField; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { showField = Jointly.SqlBadWords(value);  }
        }
        public string SQLWhere
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sqlWhere; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { sqlWhere = Jointly.SqlBadWords(value); }
        }
        public string GroupBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return groupBy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { groupBy = Jointly.SqlBadWords(value); }
        }
        public string OrderBy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return orderBy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { orderBy = Jointly.SqlBadWords(value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Serializes through the public getters, so the output holds the stripped values.
            return new JavaScriptSerializer().Serialize(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ToModel<T>(string data)
        {
            // Does not use the instance's fields; blank input gives default(T), which is null for
            // reference types.
            if (string.IsNullOrWhiteSpace(data)) return default(T);
            return new JavaScriptSerializer().Deserialize<T>(data);
        }



    }
}
