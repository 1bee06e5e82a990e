/*
 * Checks that base64 encoding round-trips text with non-ASCII and ampersand characters, that a
 * page link decodes to a query string with its arguments in a fixed order followed by dl=1, and
 * that encoding null throws.
 */
using System;
using Xunit;

namespace Base64Tests
{
    public class Base64Tests
    {
        [Fact]
        public void EncodeDecodeAndPageLink()
        {
            string text = "Grüße & more";
            Assert.Equal(text, base64lib.base64lib.base64decode(base64lib.base64lib.base64encode(text)));

            string link = base64lib.base64lib.generateBase64PageLink("S1", "P9", 7, "anna", "secret", "openItem");
            Assert.Equal("site=show&sectionID=S1&pid=P9&cid=7&userid=anna&passwd=secret&callFunctionName=openItem&dl=1",
                base64lib.base64lib.base64decode(link));
        }

        [Fact]
        public void EncodingNullThrows()
        {
            Assert.Throws<ArgumentNullException>(() => base64lib.base64lib.base64encode(null));
        }
    }
}
