/*
 * Checks that an update-download handler, once given event data with a url and version and
 * prepared, accepts an http address and rejects both another scheme and text that isn't a URL.
 */
using AbApi.Models;
using Newtonsoft.Json.Linq;
using pccleaner.Helper;
using Xunit;

namespace pccleaner.Tests
{
    public class DownloadUpdateHandlerTests
    {
        /// <summary>
        /// Calls Prepare before returning, so each test's Validate sees the url taken from the
        /// event data.
        /// </summary>
        private static DownloadUpdateHandler Prepared(string url)
        {
            var handler = new DownloadUpdateHandler
            {
                Data = new AbApiEventData { AppName = "File Organizer", Data = new JObject { ["url"] = url, ["version"] = "2.42" } }
            };
            handler.Prepare();
            return handler;
        }

        [Fact]
        public void TakesAnHttpUrl()
        {
            Assert.True(Prepared("http://localhost/updates/setup.zip").Validate());
        }

        [Fact]
        public void RefusesAnotherScheme()
        {
            Assert.False(Prepared("ftp://localhost/updates/setup.zip").Validate());
        }

        [Fact]
        public void RefusesAMalformedUrl()
        {
            Assert.False(Prepared("not a url").Validate());
        }
    }
}
