/*
 * Calls one API endpoint, chosen by a path appended to a fixed base address, and selects the
 * operation with a HandleRequestType header rather than by URL. Constructing an instance at once
 * sends a token request and stores the reply's Message in the static Token. Token, Name and MCode
 * are shared by all instances. Each later call re-adds those three headers through AddHeader, adds
 * its own HandleRequestType, sends through the wrapped HttpHelper and parses the reply with
 * ResponseEntity.ToModel. HttpHelper drops its request after every send, so each method here adds
 * the headers again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web.Script.Serialization;

namespace HttpHelper
{
    /// <summary>
    /// Http úÎÐ¥ïù
    /// Õöù¡§ð§ HttpHelper ùÞ Http Þ”ŠÃ§Ö´
    /// </summary>
    public class HttpSendWebMan
    {
        /// <summary>
        /// APIÕÚÕý§/V1/
        /// </summary>
        protected const string ApiUrl = "http://api.example/V1/"; 
        /// <summary>
        /// Static, so a token fetched by any instance is sent by every instance afterwards.
        /// </summary>
        public static string Token = string.Empty;//ŠÿëøË¡ÕªŠ¼úÏÍë¥Þ
        public static string Name = string.Empty;//ŠÿëøË¡Þéú¡Ú¿ÞÕüúéàëþØÍë¥Þ
        public static string MCode = string.Empty; //ŠÿëøË¡Ü°ú÷çùð¿Í§æ¨öñÞÕÙõÍë¥Þ

        internal static int VideoIDZengLiang = 30000;  
        /// <summary>
        /// One helper per instance, bound for all of its calls to the URL given to the constructor.
        /// </summary>
        protected HttpHelper http = null;

        /// <summary>
        /// ßÜÙÅÊÐö¨ú¿HTTP§ŠÃ§Ö´
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void AddHeader(HttpHelper http)
        {
            // Virtual so subclasses can send other headers; a null helper adds nothing.
            if (http == null) return;
            http.AddHeaders("Token", Token);
            http.AddHeaders("Name", Name);
            http.AddHeaders("MCode", MCode); 
        }


        /// <summary>
        /// óÊ¶ØûÜ£öÂ
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpSendWebMan(string Url)
        {
            // Name and MCode must be set before construction to be included, while Token is sent
            // empty for this request.
            http = new HttpHelper(ApiUrl + Url);
            http.AddHeaders("Token", "");
            http.AddHeaders("Name", Name);
            http.AddHeaders("MCode", MCode);
            http.AddHeaders("HandleRequestType", "Token");
            // A network call runs inside the constructor, and the shared Token is overwritten with
            // whatever Message the parsed reply holds.
            Token = ResponseEntity.ToModel(http.GetResult("")).Message;
        }

        /// <summary>
        /// üÍÞ”ŠÃ§Ö´Ø Ù¡û¡
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity AutoHandle(string Handle, string Data = "")
        {
            // Handle is sent as the operation name and Data as the raw body, without
            // serialization.
            AddHeader(http);
            http.AddHeaders("HandleRequestType", Handle);
            return ResponseEntity.ToModel(http.GetResult(Data));
        }
        /// <summary>
        /// âäúó
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity GetList<T>(T data)
        {
            AddHeader(http);
            http.AddHeaders("HandleRequestType", "GetList");
            // GetList, Update, AddData and DeleteData differ only in the operation name; each
            // serializes data with JavaScriptSerializer and posts it as the body.
            String json = new JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(json));
        }
        /// <summary>
        /// âäúó
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity Update<T>(T data)
        {
            AddHeader(http);
            http.AddHeaders("HandleRequestType", "Update");
            String json = new JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(json));
        }

        /// <summary>
        /// âäúó
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity AddData<T>(T data)
        {
            AddHeader(http);
            http.AddHeaders("HandleRequestType", "AddData");
            String json = new JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(json));
        }

        /// <summary>
        /// âäúó
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity DeleteData<T>(T data)
        {
            AddHeader(http);
            http.AddHeaders("HandleRequestType", "DeleteData");
            String json = new JavaScriptSerializer().Serialize(data);
            return ResponseEntity.ToModel(http.GetResult(json));
        }

        /// <summary>
        /// ûœ¤ð¢ˋÞ¥ÚÐ
        /// </summary>
        /// <param name="entitys">üÍùŋ¤Ãú÷çÿçº UploadEntity.IsFile ùÍÕªúåúòú“ðñ</param>
        /// <param name="DirPath">ü¿ÙÅ UserId\\Module óÊòÕê¡ÞçÕÖÕ¡Ø®ÕÚÐðÅùóÞý¤¥¡¥Þë Module;UserId ýºÝ§üÍû³óû ÕªúåüÄû÷Ö˜ßØ¿ÞýÞÕÞÓÞ§òÕþÞç´ÎÞíû˜òðñ§òÕ°ûÙ¡ˋÏ÷ Module§üÍûƒÑ¢ÊÐûò÷ÍðÅðñùÄÕ°ûÙÌßÞ</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ResponseEntity UpLoadFiles(List<UploadEntity> entitys, string DirPath = null)
        {
            AddHeader(http);
            http.AddHeaders("HandleRequestType", "UpLoadFile");
            // The directory header is added only when DirPath is not blank.
            if (!string.IsNullOrWhiteSpace(DirPath)) http.AddHeaders("Header_DirPath", DirPath);//üÍùŋûœ¤ð¢ˋÞ¥úÅÙ£
            // Uses the multipart path, which ignores the helper's ContentType, Method and TimeOut
            // fields.
            return ResponseEntity.ToModel(http.UpLoadFileS(entitys));
        }
    }


}
