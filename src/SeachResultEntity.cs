/*
 * Holds one page of query results as a JSON string, together with a record count, and works out
 * page counts from that count. SetData serializes the values and stores the count in one step.
 * ToModel<T> turns Data back into objects and returns default(T) when Data is null.
 */
using System.Web.Script.Serialization;

namespace HttpHelper
{
    //分页返回辅助类
    public class SeachResultEntity
    {
        /// <summary>
        /// 序列化字符串
        /// </summary>
        public string Data;
        
        /// <summary>
        /// 记录统计
        /// </summary>
        public int Total;

        #region extend
        public SeachResultEntity()
        {
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="Value"></param>
        public void SetData<T>(T Value, int Count)
        {
            // Count is stored as given and is not derived from Value, so it can hold the total
            // across all pages rather than this page's size.
            this.Total = Count;
            this.Data = new JavaScriptSerializer().Serialize(Value);
        }

        /// <summary>
        /// 每页大小
        /// </summary>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public int PageCount(int PageSize)
        {
            // This is ceiling division. Total 85 with PageSize 40 gives 2 remainder 5, so 3 pages,
            // while Total 80 gives exactly 2. PageSize 0 throws DivideByZeroException.
            int total = Total / PageSize;
            if (Total % PageSize != 0)
                total++;

            return total;
        }
        #endregion

        /// <summary>
        /// 序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ToModel<T>()
        {
            // Only null is checked here, so an empty string still goes to the serializer.
            if (Data == null)
                return default(T);
            return new JavaScriptSerializer().Deserialize<T>(Data);
        }

        public override string ToString()
        {
            return new JavaScriptSerializer().Serialize(this);
        }
    }
}
