/*
 * Checks the entity classes without a server: ResponseEntity's success flag, JSON round trip and
 * typed reads of Data, SeachResultEntity's page count, SeachHelperEntity's default paging and
 * UserEntity's two string forms.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Xunit;

namespace HttpHelper.Tests
{
    public class EntityTests
    {
        [Fact]
        public void ResponseEnvelopeKeepsItsValues()
        {
            var response = new ResponseEntity() { Data = "[1,2]" };
            // A new envelope counts as an error until SetSuccess is called.
            Assert.True(response.IsError());
            response.SetSuccess();
            Assert.False(response.IsError());

            var back = ResponseEntity.ToModel(response.ToString());
            Assert.Equal(ResponseEntity.SucessCode, back.Code);
            Assert.Equal(response.Message, back.Message);
            Assert.Equal("[1,2]", back.Data);
            // Null or empty text gives null, not an empty envelope.
            Assert.Null(ResponseEntity.ToModel(null));
            Assert.Null(ResponseEntity.ToModel(""));

            Assert.Equal(new List<int> { 1, 2 }, back.ToModel<List<int>>());
            back.Code = 100;
            // Once Code is not the success code, the typed read gives the type's default, null
            // here; a new envelope likewise gives 0 for int.
            Assert.Null(back.ToModel<List<int>>());
            Assert.Equal(0, new ResponseEntity().ToModel<int>());

            var fresh = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            fresh.DoCallBack(ParseLargeAnswer);
            AppDomain.Unload(fresh);
        }

        /// <summary>
        /// Runs in a new AppDomain, where no ResponseEntity has been built before the static ToModel.
        /// </summary>
        static void ParseLargeAnswer()
        {
            // 3,000,000 characters is above JavaScriptSerializer's default MaxJsonLength of
            // 2,097,152, so this passes only if the static ToModel reads past that default on its
            // first use in the domain.
            string large = new string('x', 3000000);
            Assert.Equal(large, ResponseEntity.ToModel("{\"Data\":\"" + large + "\"}").Data);
        }

        [Fact]
        public void PagedResultsRoundTripAndCountPages()
        {
            var result = new SeachResultEntity();
            result.SetData(new List<string> { "a", "b" }, 85);
            Assert.Equal(new List<string> { "a", "b" }, result.ToModel<List<string>>());
            Assert.Equal(85, result.Total);
            // 85 rows at 40 a page make 2 full pages plus 5 rows, so 3 pages; 80 rows fill exactly
            // 2.
            Assert.Equal(3, result.PageCount(40));
            result.Total = 80;
            Assert.Equal(2, result.PageCount(40));

            // A default SeachHelperEntity is expected to write PageIndex 1 and PageSize 40.
            var search = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(new SeachHelperEntity().ToString());
            Assert.Equal(1, search["PageIndex"]);
            Assert.Equal(40, search["PageSize"]);
        }

        [Fact]
        public void UserIsWrittenWithEveryProperty()
        {
            var user = new UserEntity() { UName = "Ann", UPWD = "secret", UAddTime = "2026-01-02", UPower = "all" };
            var json = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(user.SToString());
            // UID left unset is written as -1; ToString gives only the user name.
            Assert.Equal(-1, json["UID"]);
            Assert.Equal("Ann", json["UName"]);
            Assert.Equal("secret", json["UPWD"]);
            Assert.Equal("2026-01-02", json["UAddTime"]);
            Assert.Equal("all", json["UPower"]);
            Assert.Equal("Ann", user.ToString());
        }
    }
}
