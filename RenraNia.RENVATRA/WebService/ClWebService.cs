/*
 * Posts a turnover object as JSON to the test or live endpoint, chosen by a flag, with the key
 * from the constructor as the Authorization header. The reply is parsed into a ClResponse. Both
 * base URLs are read from the registry once, when the class is first used. Any exception during
 * the post is printed to the console and reported as a false result.
 */
using RenraNia.RENVATRA.Data;
using RenraNia.RENVATRA.Models;
using RenraNia.RegEdit;
using Newtonsoft.Json;
using System.Net;

namespace RenraNia.RENVATRA.WebService
{
    public class ClWebService : WebClient
    {
        /// <summary>
        /// The authorization key sent with each request.
        /// </summary>
        private static string AuthorizationKey;

        public ClWebService(string aAuthorizationKey)
        {
            // The key goes into a static field so the static GetClient can read it, and each new
            // instance overwrites it for all instances.
            AuthorizationKey = aAuthorizationKey;
        }

        #region Client Getter

        private static WebClient GetClient(string contentType)
        {
            return new WebClient
            {
                Headers = new WebHeaderCollection
                {
                    { HttpRequestHeader.ContentType, contentType },
                    { HttpRequestHeader.Authorization, AuthorizationKey }
                }
            };
        }
        #endregion Client Getter

        #region Web Service

        public bool PostTurnoverJson(ClTurnOver aTurnover, bool aTestMode, out ClResponse? aResponse)
        {
            Console.WriteLine("Posting json");

            // If an exception is thrown before parsing, the caller gets this empty response
            // together with false.
            aResponse = new ClResponse();

            using var client = GetClient("application/json");

            try
            {
                var api = (aTestMode ? BaseUrlTest : BaseUrlLive) + "turnover";
                var data = JsonConvert.SerializeObject(aTurnover, Formatting.Indented);
                // UploadString sends the JSON body with POST, its default method, and returns the
                // response body as a string.
                var response = client.UploadString(api, data);
                aResponse = JsonConvert.DeserializeObject<ClResponse>(response);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }

            return true;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            var lWebRequest = base.GetWebRequest(uri);
            // 1,200,000 ms is 20 minutes, and it applies to requests that this instance creates
            // through the override.
            lWebRequest.Timeout = 1_200_000; // Timeout is in millisecond, i.e. 1000 equals 1 sec.
            return lWebRequest;
        }
        #endregion Web Service

        #region Base Url
        /// <summary>
        /// Static initializers run once per process, so registry changes take effect only after a
        /// restart.
        /// </summary>
        private static string BaseUrlTest = ClRegEdit.ReadStringValue("BaseUrlTest", "https://uat-api.airport.example/api/v1/");
        private static string BaseUrlLive = ClRegEdit.ReadStringValue("BaseUrlLive", "https://api.airport.example/api/v1/");
        #endregion Base Url
    }
}
