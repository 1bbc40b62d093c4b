/*
 * Checks that RemoteSourceItem takes its name from the URL's last path segment and stays invalid
 * until check_valid. It also throws UriFormatException for text that is not an absolute URL,
 * including the empty string.
 */
using System;
using VbaHelper;
using Xunit;

namespace Tests
{
    public class RemoteSourceItemTests
    {
        [Fact]
        public void Url_NameIsTheLastPathSegment_CheckMarksItValid()
        {
            var item = new RemoteSourceItem("https://github.com/user/repo.git");
            Assert.Equal("repo.git", item.Name_);
            Assert.Equal("https://github.com/user/repo.git", item.URL_);
            Assert.False(item.IsValid_);
            item.check_valid();
            Assert.True(item.IsValid_);
            // A URL with no path has "/" as its last segment.
            Assert.Equal("/", new RemoteSourceItem("https://example.com").Name_);
        }

        [Fact]
        public void Url_TextThatIsNotAUrlThrows()
        {
            Assert.Throws<UriFormatException>(() => new RemoteSourceItem("not a url"));
            Assert.Throws<UriFormatException>(() => new RemoteSourceItem(""));
        }
    }
}
