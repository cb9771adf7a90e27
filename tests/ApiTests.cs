/*
 * Runs the client library against an ApiServer in the same process. ServerFixture starts the
 * server on a free loopback port with a fresh temporary upload folder and points the process-wide
 * default proxy at it, so client requests are routed there. xUnit builds one fixture for the
 * ApiTests class and disposes it after the last test, so the tests share its issued tokens and
 * in-memory tables. The tests cover the row actions, refused tokens and actions, binary upload and
 * a failed connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace HttpHelper.Tests
{
    /// <summary>
    /// Starts the stand-in API server on a free local port and points the client's proxy at it.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder under the temp path for each fixture, deleted with its contents
        /// in Dispose.
        /// </summary>
        public readonly string Uploads = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly ApiServer.ApiServer server;

        public ServerFixture()
        {
            int port = FreePort();
            server = new ApiServer.ApiServer(port, Uploads);
            server.Start();
            // Process-wide setting, so it also affects requests made by other code running in the
            // same test process.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        /// <summary>
        /// Binding port 0 lets the OS pick an unused port; the listener is stopped at once, so the
        /// number is only known to be free at that moment.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Stop();
            if (Directory.Exists(Uploads)) Directory.Delete(Uploads, true);
        }
    }

    public class ApiTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture fixture;

        public ApiTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        static SqlParamete Row(string name, string age)
        {
            return new SqlParamete() { TableName = "People", Fields = new[] { "Name", "Age" }, Values = new[] { name, age } };
        }

        [Fact]
        public void SessionAddsListsUpdatesAndDeletesRows()
        {
            // Constructing the client is expected to leave a non-empty static Token, which the
            // later calls present.
            var api = new HttpSendWebMan("People");
            Assert.NotEqual("", HttpSendWebMan.Token);
            // Tag carries the server's count of affected rows, so each added row gives 1.
            Assert.Equal(1, api.AddData(Row("Ann", "31")).Tag);
            Assert.Equal(1, api.AddData(Row("Ben", "4")).Tag);

            // OrderBy becomes the DataTable.Select sort, so Ann comes before Ben; Data starts with
            // a header row of column names, and Age comes back as text because the server makes
            // every column a string.
            var all = new SqlParamete() { TableName = "People", OrderBy = "Name" };
            var list = api.GetList(all);
            Assert.False(list.IsError(), list.Message);
            Assert.Equal("[[\"Name\",\"Age\"],[\"Ann\",\"31\"],[\"Ben\",\"4\"]]", list.Data);
            // ShowField limits the columns to Name, in the header row too.
            var names = new SqlParamete() { TableName = "People", OrderBy = "Name", ShowField = "Name" };
            Assert.Equal("[[\"Name\"],[\"Ann\"],[\"Ben\"]]", api.GetList(names).Data);

            var update = Row("Ben", "5");
            // SQLWhere is a DataTable.Select filter; only Ben matches, so Update changes his Age
            // to 5 and Tag is 1.
            update.SQLWhere = "Name = 'Ben'";
            Assert.Equal(1, api.Update(update).Tag);
            Assert.Equal(1, api.DeleteData(new SqlParamete() { TableName = "People", SQLWhere = "Name = 'Ann'" }).Tag);
            Assert.Equal("[[\"Name\",\"Age\"],[\"Ben\",\"5\"]]", api.GetList(all).Data);
            // AutoHandle takes the action name and the serialized parameters directly, and is
            // expected to give the same list as GetList.
            Assert.Equal("[[\"Name\",\"Age\"],[\"Ben\",\"5\"]]", api.AutoHandle("GetList", all.ToString()).Data);
        }

        [Fact]
        public void ForgedTokenAndUnknownActionAreRefused()
        {
            var api = new HttpSendWebMan("People");
            // Token is static, so this replaces the token for every client in the process.
            HttpSendWebMan.Token = "forged";
            var forged = api.GetList(new SqlParamete() { TableName = "People" });
            Assert.True(forged.IsError());
            Assert.Equal("The token was not issued by this server", forged.Message);

            // The server checks the token before the action name, so this message is only reached
            // if the new client's own token is accepted.
            var unknown = new HttpSendWebMan("People").AutoHandle("Launch");
            Assert.True(unknown.IsError());
            Assert.Equal("Unknown HandleRequestType: Launch", unknown.Message);
        }

        [Fact]
        public void UploadedFileLandsUnderDirPath()
        {
            string file = Path.GetTempFileName();
            // Since 7 and 256 share no factor, the first 256 values of i*7 wrap through every byte
            // value, CR and LF included, so the multipart body must carry arbitrary binary
            // unchanged.
            byte[] bytes = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(file, bytes);
            var items = new List<UploadEntity>()
            {
                new UploadEntity() { Key = "note", Value = "hello" },
                new UploadEntity() { Key = "photo", FilePath = file }
            };
            var api = new HttpSendWebMan("Files");
            // A missing file is expected to give an error envelope rather than an exception.
            var gone = new List<UploadEntity>() { new UploadEntity() { Key = "gone", FilePath = file + ".gone" } };
            Assert.True(api.UpLoadFiles(gone).IsError());
            // The server splits the DirPath on backslashes and rebuilds it with the platform
            // separator. Only the photo part has a file name, so the note field is not saved and
            // the answer lists one path.
            var answer = api.UpLoadFiles(items, "7\\Albums");
            File.Delete(file);

            Assert.False(answer.IsError(), answer.Message);
            string saved = Path.Combine("7", "Albums", "photo");
            Assert.Equal(new List<string> { saved }, answer.ToModel<List<string>>());
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(fixture.Uploads, saved)));
        }

        [Fact]
        public void DeadAddressAnswersWithTheError()
        {
            // Nothing is expected to listen on a port FreePort has just released, so the
            // connection fails; the error envelope should carry the URL in Data and a message
            // other than the default one.
            string url = "http://127.0.0.1:" + ServerFixture.FreePort() + "/";
            var answer = ResponseEntity.ToModel(new HttpHelper(url).GetResult("{}"));
            Assert.True(answer.IsError());
            Assert.Equal(url, answer.Data);
            Assert.NotEqual(new ResponseEntity().Message, answer.Message);

            var items = new List<UploadEntity>() { new UploadEntity() { Key = "note", Value = "hello" } };
            var upload = ResponseEntity.ToModel(new HttpHelper(url).UpLoadFileS(items));
            Assert.True(upload.IsError());
            Assert.Equal(url, upload.Data);
        }
    }
}
