// Stand-in for the remote API server behind HttpSendWebMan.ApiUrl, which can't be had here.
// It answers the library's requests with ResponseEntity JSON: tokens, tables kept in memory as
// DataTables, and uploaded files saved under a folder. Clients reach it through a proxy setting.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web.Script.Serialization;
using HttpHelper;

namespace ApiServer
{
    /// <summary>
    /// Accepts connections on a background thread and answers them one at a time: Handle reads the
    /// HandleRequestType header, issues a new GUID token for Token, and for every other action
    /// first requires a token it issued. AddData, GetList, Update and DeleteData work on DataTables
    /// made on first use, with one string column per field name, filtered and sorted through
    /// DataTable.Select. UpLoadFile writes the file parts to disk. Answer turns every result, and
    /// any exception from Handle, into ResponseEntity JSON.
    /// </summary>
    public class ApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>();
        readonly string uploadFolder;

        public ApiServer(int port, string uploadFolder)
        {
            this.uploadFolder = uploadFolder;
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new ApiServer(port, args.Length > 1 ? args[1] : "uploads").Start();
            Console.WriteLine("ApiServer listening on port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening and answers the requests one at a time on a background thread.
        /// </summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        void Answer(HttpListenerContext context)
        {
            ResponseEntity result;
            try { result = Handle(context.Request); }
            catch (Exception e) { result = Refuse(e.Message); }
            byte[] body = Encoding.UTF8.GetBytes(result.ToString());
            context.Response.ContentType = "application/json;charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static ResponseEntity Refuse(string message)
        {
            return new ResponseEntity() { Code = ResponseEntity.ErrorCode, Message = message };
        }

        ResponseEntity Handle(HttpListenerRequest request)
        {
            string action = request.Headers["HandleRequestType"];
            var result = new ResponseEntity();
            if (action == "Token")
            {
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                result.SetSuccess();
                result.Message = token;
                return result;
            }
            if (!tokens.Contains(request.Headers["Token"] ?? ""))
                return Refuse("The token was not issued by this server");
            if (action == "UpLoadFile")
                return Upload(request);
            if (action != "AddData" && action != "GetList" && action != "Update" && action != "DeleteData")
                return Refuse("Unknown HandleRequestType: " + action);

            string json = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            SqlParamete parameters = new SqlParamete().ToModel<SqlParamete>(json);
            DataTable table;
            if (!tables.TryGetValue(parameters.TableName, out table))
                tables.Add(parameters.TableName, table = new DataTable(parameters.TableName));
            foreach (string field in parameters.Fields ?? new string[0])
                if (!table.Columns.Contains(field)) table.Columns.Add(field, typeof(string));

            result.SetSuccess();
            if (action == "AddData")
            {
                DataRow row = table.NewRow();
                SetFields(row, parameters);
                table.Rows.Add(row);
                result.Tag = 1;
                return result;
            }
            DataRow[] rows = table.Select(parameters.SQLWhere, parameters.OrderBy);
            if (action == "GetList")
            {
                if (rows.Length == 0)
                {
                    result.Code = ResponseEntity.NullCode;
                    result.Message = "No row matches";
                    return result;
                }
                DataTable found = table.Clone();
                foreach (DataRow row in rows) found.ImportRow(row);
                string[] show = string.IsNullOrWhiteSpace(parameters.ShowField)
                    ? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray()
                    : parameters.ShowField.Split(',').Select(f => f.Trim()).ToArray();
                result.Data = Jointly.DataTableToJson(found.DefaultView.ToTable(false, show));
                return result;
            }
            foreach (DataRow row in rows)
            {
                if (action == "Update") SetFields(row, parameters);
                else table.Rows.Remove(row);
            }
            result.Tag = rows.Length;
            return result;
        }

        static void SetFields(DataRow row, SqlParamete parameters)
        {
            for (int i = 0; i < parameters.Fields.Length; i++)
                row[parameters.Fields[i]] = parameters.Values[i];
        }

        /// <summary>
        /// Saves each file part of the multipart form under the upload folder, in the sub-folder
        /// that Header_DirPath names, named after its form field.
        /// </summary>
        ResponseEntity Upload(HttpListenerRequest request)
        {
            // The boundary's UTF-8 bytes reach the header as Latin-1 characters: read the body alike.
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9);
            string body = new StreamReader(request.InputStream, latin1).ReadToEnd();
            string folder = Path.Combine((request.Headers["Header_DirPath"] ?? "").Split('\\'));
            var saved = new List<string>();
            foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n");
                Match field = Regex.Match(part, "^\r\nContent-Disposition: form-data; name=\"([^\"]*)\"; filename=");
                if (headEnd < 0 || !field.Success) continue;
                string path = Path.Combine(folder, field.Groups[1].Value);
                Directory.CreateDirectory(Path.Combine(uploadFolder, folder));
                // The part ends with the line break that comes before the next boundary.
                File.WriteAllBytes(Path.Combine(uploadFolder, path), latin1.GetBytes(part.Substring(headEnd + 4, part.Length - headEnd - 6)));
                saved.Add(path);
            }
            var result = new ResponseEntity() { Data = new JavaScriptSerializer().Serialize(saved) };
            result.SetSuccess();
            return result;
        }
    }
}
