using System.Windows.Forms;

namespace HttpHelper
{
    /// <summary>
    /// 查询帮助类
    /// </summary>
    public class SeachHelperEntity
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 页大小
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string STime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string ETime { get; set; }

        /// <summary>
        /// where条件
        /// </summary>
        public string SQLWhere;

        /// <summary>
        /// 查询订单状态
        /// </summary>
        public string LType { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 排序方式
        /// ZR-》座次顺序
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Defaults: first page, 40 rows per page, sort 0.
        /// </summary>
        public SeachHelperEntity()
        {
            PageIndex = 1;
            PageSize = 40;
            Sort = 0;
        }


        /// <summary>
        /// sql条件验证
        /// </summary>
        protected void Validate()
        {
            if (string.IsNullOrEmpty(SQLWhere))
                return;

            // A bare "Code=" with no value is cleared to null; any other text is kept as is.
            if (SQLWhere == "Code=")
                SQLWhere = null;
        }

        public override string ToString()
        {
            // A fresh serializer per call, so the shared large MaxJsonLength does not apply here.
            return new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(this);
        }
    }
}
