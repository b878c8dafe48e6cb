/*
 * Test helper that drives the site running at BaseUrl over HTTP and blocks on each asynchronous
 * call so tests stay synchronous. A constructor flag can log in first; the shared cookie container
 * then keeps that session for every later request. Redirects are not followed, so tests read 302
 * responses through Location. Page and Location assert the expected status before returning.
 */
using NUnit.Framework;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace solnovex.Tests.Site
{
    public class SiteClient
    {
        public const string BaseUrl = "http://127.0.0.1:8080";
        private readonly HttpClient client;

        public SiteClient(bool loggedIn = false)
        {
            // Without the cookie container the login session would be lost after one request, and
            // with redirects on a 302 would be replaced by the target page.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false })
            {
                BaseAddress = new System.Uri(BaseUrl)
            };
            if (loggedIn)
            {
                var response = Post("/Account/Login", "username", "admin", "password", "pagebuilder");
                // A successful login answers with a 302 redirect, not 200.
                Assert.AreEqual(HttpStatusCode.Found, response.StatusCode, "the seeded admin logs in");
            }
        }

        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        public string Page(string path)
        {
            var response = Get(path);
            Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, path);
            return Body(response);
        }

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            return client.PostAsync(path, new FormUrlEncodedContent(Pairs(fields))).Result;
        }

        public HttpResponseMessage PostFiles(string path, Dictionary<string, byte[]> files, params string[] fields)
        {
            var content = new MultipartFormDataContent();
            foreach (var field in Pairs(fields))
            {
                content.Add(new StringContent(field.Value), field.Key);
            }
            foreach (var file in files)
            {
                // The dictionary key is both the part name and the file name stem, e.g. key "img"
                // is sent as "img.bin".
                content.Add(new ByteArrayContent(file.Value), file.Key, file.Key + ".bin");
            }
            return client.PostAsync(path, content).Result;
        }

        public static string Body(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string Location(HttpResponseMessage response)
        {
            Assert.AreEqual(HttpStatusCode.Found, response.StatusCode);
            return response.Headers.Location.ToString();
        }

        private static IEnumerable<KeyValuePair<string, string>> Pairs(string[] fields)
        {
            // Fields alternate name and value, e.g. ("a","1","b","2") gives a=1 and b=2; an odd
            // trailing name is dropped because Length / 2 rounds down.
            return Enumerable.Range(0, fields.Length / 2).Select(i => new KeyValuePair<string, string>(fields[2 * i], fields[2 * i + 1]));
        }
    }
}
