/*
 * Holds a user's id, name, password, added time and permission string in private fields behind
 * pass-through properties. UID starts at -1, and the string fields start null. SToString gives the
 * JSON form of all public properties, and ToString returns only the name.
 */
using System.Web.Script.Serialization;

namespace HttpHelper
{
    /// <summary>
    /// 登录用户实例对象
    /// </summary>
    public class UserEntity
    {
        private int _uid;
        private string _uname;
        private string _upwd;
        private string _uaddtime;
        private string _upower;

        public UserEntity()
        {
            // UID starts at -1 instead of the int default 0, while the string fields are left
            // null.
            _uid = -1;
        }

        /// <summary>
        /// 管理员编号
        /// </summary>
        public int UID
        {
            get
            {
                return _uid;
            }
            set
            {
                _uid = value;
            }
        }

        /// <summary>
        /// 管理员名称
        /// </summary>
        public string UName
        {
            get
            {
                return _uname;
            }
            set
            {
                _uname = value;
            }
        }

        /// <summary>
        /// 管理员密码
        /// </summary>
        public string UPWD
        {
            get
            {
                return _upwd;
            }
            set
            {
                _upwd = value;
            }
        }

        /// <summary>
        /// 添加时间
        /// </summary>
        public string UAddTime
        {
            get
            {
                return _uaddtime;
            }
            set
            {
                _uaddtime = value;
            }
        }

        /// <summary>
        /// 权限表达式
        /// </summary>
        public string UPower
        {
            get
            {
                return _upower;
            }
            set
            {
                _upower = value;
            }
        }

        /// <summary>
        /// The serializer reads the public properties, so the JSON includes UPWD along with the
        /// other fields.
        /// </summary>
        public string SToString()
        {
            return new JavaScriptSerializer().Serialize(this);
        }

        public override string ToString()
        {
            // This returns null until UName has been set.
            return _uname;
        }
    }
}
