/*
 * Sends HTTP requests to one fixed URL and returns the response body as a string, either as a
 * single posted body or as a multipart form that can carry files. One HttpWebRequest is held at a
 * time. The constructor creates it, AddHeaders puts headers on it, and GetResult or UpLoadFileS
 * sends it and then drops it, so headers must be added again before each send. Failures while
 * sending are caught and returned as the ToString text of a ResponseEntity holding the request
 * address and exception message, so callers get a string instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;

namespace HttpHelper
{
    /// <summary>
    /// HTTP úØò çØù¡È¿
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// Set once in the constructor; every request created later reuses this address.
        /// </summary>
        string url;
        /// <summary>
        /// Pending request: null after each send, then recreated on demand by AddHeaders, GetResult
        /// or UpLoadFileS.
        /// </summary>
        HttpWebRequest httpRequest;

        /// <summary>
        /// Only GetResult reads these three fields, on every call, so changes apply to the next
        /// send; UpLoadFileS sets its own method and content type and does not apply TimeOut.
        /// </summary>
        public string ContentType;
        public string Method;
        public int TimeOut;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpHelper(string HttpUrl)
        {
            ContentType = "application/json;charset=utf-8";
            Method = "POST";
            TimeOut = 30000;
            url = HttpUrl;
            // Created at once so headers can be added right after construction; an invalid URL
            // makes WebRequest.Create throw here rather than at send time.
            httpRequest = (HttpWebRequest)WebRequest.Create(url);

        }

        /// <summary>
        /// ûù√ñçÄüÍÞÕêŠÃ§Ö´
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHeaders(string Key, string Data)
        {
            // After a send has cleared the request, this creates a new one, so headers added now
            // go only to the next request.
            if (httpRequest == null) httpRequest = (HttpWebRequest)WebRequest.Create(url);
            // WebHeaderCollection.Add appends to an existing key instead of replacing it, so
            // adding one key twice before a send gives a combined value.
            httpRequest.Headers.Add(Key, Data);
        }
        /// <summary>
        /// üÍíŠûòòØÆóÊòÅúÕÞÊ
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetResult(string data)
        {
            // Checked before the try block, so this exception reaches the caller instead of
            // becoming an error string.
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("ŠÉÌ÷Ö¡ÞŽÖ°çŸã£úŽ");
            }

            String resultJson = "";
            Stream requestStream = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            if (httpRequest == null) httpRequest = (HttpWebRequest)WebRequest.Create(url);
            try
            {
                // Copied from the public fields on every send because the request object is new
                // each time.
                httpRequest.Method = Method;
                httpRequest.ContentType = ContentType;
                httpRequest.Timeout = TimeOut;

                // The stream is opened even for blank or whitespace-only data, which then sends an
                // empty body.
                requestStream = httpRequest.GetRequestStream();
                //üÍòòÚìÿ
                if (!string.IsNullOrWhiteSpace(data))
                {
                    byte[] dataArray = Encoding.UTF8.GetBytes(data);
                    requestStream.Write(dataArray, 0, dataArray.Length);
                }
                requestStream.Close();

                // GetResponse throws WebException for error status codes and timeouts, so those
                // cases end in the catch block and their body is not returned.
                response = (HttpWebResponse)httpRequest.GetResponse();
                responseStream = response.GetResponseStream();
                reader = new StreamReader(responseStream,Encoding.GetEncoding("utf-8"));
                resultJson = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                ResponseEntity result = new ResponseEntity() { Data = httpRequest.Address.ToString(), Message = e.Message };
                resultJson = result.ToString();
            }
            finally
            {
                if (response != null) response.Close();
                if (requestStream != null) requestStream.Close();
                if (reader != null) reader.Close();
                if (responseStream != null) responseStream.Close();
                // A sent HttpWebRequest cannot be reused, so clearing it makes the next call build
                // a fresh one; headers from this call are discarded with it.
                httpRequest = null;
            }
            return resultJson;
        }

        /// <summary>
        /// ûœ¤ð¢ˋÞ¥ÚÐúòú“ðñ¡ÊèŠ
        /// </summary>
        /// <param name="formItems">Ž£±ۡʏ÷çÿçº UploadEntity.IsFile Òð¡úåúòú“ðñ ý´§Ö°çœ©ˋÏ÷ÍÎÜÕÝ¸</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string UpLoadFileS(List<UploadEntity> formItems)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("ŠÉŗ¡ÙõçŸã£úŽ");
            }

            if (httpRequest == null) httpRequest = (HttpWebRequest)WebRequest.Create(url);
            httpRequest.Method = "POST";
            httpRequest.KeepAlive = true;

            // Made of a fixed prefix and the current tick count in hex, so the boundary depends on
            // the current time.
            string boundary = "ű¤" + DateTime.Now.Ticks.ToString("x");

            httpRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
            // File part header: the item key is the field name, while file name and content type
            // are fixed; the item value is never written because this template has only one
            // placeholder.
            string formdataImage = "\r\n--" + boundary +
            "\r\nContent-Disposition: form-data; name=\"{0}\"; filename=\"aa.jpg\"" +
            "\r\nContent-Type: image/pjpeg\r\n\r\n";
            string formdata = "\r\n--" + boundary +
            "\r\nContent-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}\r\n";
            byte[] footer = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");

            MemoryStream formStream = new MemoryStream();
            try
            {
                foreach (var item in formItems)
                {
                    var itemString = string.Format(item.IsFile ? formdataImage : formdata, item.Key, item.Value);
                    byte[] itemBytes = null;
                    // Both templates begin with CRLF. For the first part it is cut off, so the
                    // body starts directly with two dashes and the boundary. Example: a first
                    // field a=1 starts the body with the boundary line, then the line naming a, a
                    // blank line and 1.
                    if (formStream.Length == 0)
                        itemBytes = Encoding.UTF8.GetBytes(itemString.Substring(2, itemString.Length - 2));
                    else
                        itemBytes = Encoding.UTF8.GetBytes(itemString);
                    formStream.Write(itemBytes, 0, itemBytes.Length);
                    if (item.IsFile)
                    {
                        // File content follows its part header in 1024-byte chunks; a file missing
                        // at FilePath makes the open throw, which the catch below turns into an
                        // error string.
                        byte[] fileBytes = new byte[1024];
                        int bytesRead = 0;
                        FileStream fileStream = new FileStream(item.FilePath, FileMode.Open, FileAccess.Read);
                        while ((bytesRead = fileStream.Read(fileBytes, 0, fileBytes.Length)) != 0)
                        {
                            formStream.Write(fileBytes, 0, bytesRead);
                        }
                        fileStream.Dispose();
                    }
                }
                formStream.Write(footer, 0, footer.Length);
            }
            catch (Exception e)
            {
                // A failure while building the body, including a null list, returns an error
                // string without sending anything and discards the request.
                ResponseEntity result = new ResponseEntity() { Data = "Žò ø¡ü£¡Ž"+httpRequest.Address.ToString()+"ŽÃ Ðéö¨úŽ", Message = e.Message };
                formStream.Close();
                formStream.Dispose();
                httpRequest = null;
                return result.ToString();
            }

            Stream requestStream = null;
            HttpWebResponse response = null;
            Stream responseStream = null;
            StreamReader reader = null;
            String resultJson = "";
            try
            {
                // The request is sent as HTTP/1.0.
                httpRequest.ProtocolVersion = HttpVersion.Version10;
                if (formStream != null)
                {
                    // Rewinds so the copy into the request stream starts at the first byte written
                    // above.
                    formStream.Position = 0;
                    requestStream = httpRequest.GetRequestStream();
                    byte[] buffer = new byte[1024];
                    int bytesRead = 0;
                    while ((bytesRead = formStream.Read(buffer, 0, buffer.Length)) != 0) requestStream.Write(buffer, 0, bytesRead);
                    requestStream.Close();
                    formStream.Close();
                    formStream.Dispose();
                }

                response = (HttpWebResponse)httpRequest.GetResponse();
                responseStream = response.GetResponseStream();
                reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                resultJson = reader.ReadToEnd();
            }
            catch (Exception e)
            {
                ResponseEntity result = new ResponseEntity() { Data = httpRequest.Address.ToString(), Message = e.Message };
                resultJson = result.ToString();
            }
            finally
            {
                if (response != null) response.Close();
                if (requestStream != null) requestStream.Close();
                if (reader != null) reader.Close();
                if (responseStream != null) responseStream.Close();
                httpRequest = null;
            }
            return resultJson;
        }


    }
}
