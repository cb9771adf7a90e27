using System.Windows.Forms;

namespace HttpHelper
{
    /// <summary>
    /// 提交参数对象
    /// </summary>
    public class UploadEntity
    {
        /// <summary>
        /// 参数Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 参数Value
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// 是否为附件
        /// </summary> 
        public bool IsFile
        {
            get
            {
                // Derived, not stored: null, empty or whitespace FilePath means a plain key/value
                // field; any other text makes it an attachment.
                return !string.IsNullOrWhiteSpace(FilePath);
            }
        }

     
    }
}
