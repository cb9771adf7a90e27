/*
 * Carries a result envelope (code, message, tag, JSON payload string and number) and serializes it
 * through one shared JavaScriptSerializer. A new instance starts as a failure with code 500.
 * SetSuccess switches it to 200, and IsError treats every other code as failure. The static
 * ToModel parses a whole envelope from JSON, and ToModel<T> parses the nested Data string into a
 * type the caller chooses.
 */
using System.Web.Script.Serialization;

namespace HttpHelper
{
    /// <summary>
    /// Ajax传值对象
    /// </summary>
    public class ResponseEntity
    {
        public const int NullCode = 101;    //无记录
        public const int SucessCode = 200;  //成功          
        public const int ErrorCode = 300;   //错误

        private static JavaScriptSerializer jss;


        static ResponseEntity()
        {
            // MaxJsonLength is raised to int.MaxValue so that large payloads do not exceed the
            // serializer's default length limit when deserializing.
            jss = new JavaScriptSerializer() { MaxJsonLength = int.MaxValue };//最大长度(反序列化错误=>最大长度解决办法 约2G)
        }


        /// <summary>
        /// 返回结果编码
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 返回结果信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 标识
        /// </summary>
        public int Tag { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public string Data { get; set; }


        /// <summary>
        /// 订单号唯一标识
        /// </summary>
        public string Number { get; set; }


        public ResponseEntity()
        {
            // The default state is failure, code 500 with an unknown-error message, until
            // SetSuccess runs. Data and Number start as empty strings, not null.
            Code = 500;
            Message = "执行失败,未知错误";
            Tag = 0;
            Data = "";
            Number = "";
        }


        /// <summary>
        /// 设置为成功
        /// </summary>
        public void SetSuccess()
        {
            Code = SucessCode;
            Message = "执行成功";
        }

        /// <summary>
        /// 判断状态码不为200
        /// </summary>
        /// <returns></returns>
        public bool IsError()
        {
            // NullCode 101, ErrorCode 300 and the default 500 all count as errors.
            return Code != SucessCode;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public static ResponseEntity ToModel(string Data)
        {
            // Null or empty input returns null rather than an empty envelope.
            if (string.IsNullOrEmpty(Data))
                return null;

            return jss.Deserialize<ResponseEntity>(Data);
        }

        /// <summary>
        /// 序列化为对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T ToModel<T>()
        {
            // Empty Data or code 100 returns default(T) without calling the serializer, which is
            // null for reference types and 0 for int.
            if (string.IsNullOrEmpty(Data) || Code == 100)
                return default(T);

            return jss.Deserialize<T>(Data);
        }

        public override string ToString()
        {
            // The static ToModel reads this JSON back into an envelope.
            return jss.Serialize(this);
        }
    }
}
