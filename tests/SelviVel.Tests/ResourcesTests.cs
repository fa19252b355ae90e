/*
 * Checks the Resources loaders against library resources, a file in the application's package, and
 * missing names, which give null.
 */
using System.IO;
using System.Xml;
using SelviVel.Core;
using Xunit;

namespace SelviVel.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void LoadersReadTheLibraryThenTheApplicationsPackage()
        {
            Assert.Contains("local:ThaiTextBox", Resources.GetString("Themes/generic.xaml"));
            Assert.NotNull(Resources.GetXamlObject("Themes/generic.xaml"));
            // 0x89 is the first byte of the PNG signature.
            using (Stream png = Resources.GetResourceStream("Images/Thai.png"))
                Assert.Equal(0x89, png.ReadByte());
            Assert.NotNull(Resources.GetBitmap("Images/Eng.png"));
            // The font loader is fed a PNG file, and the test checks only that it returns
            // something.
            Assert.NotNull(Resources.GetFontSource("Images/Eng.png"));

            Assert.Equal("<Grid from the application's package\n", Resources.GetString("package.xaml"));
            // That file is not well-formed XML, so reading it as a XAML object throws rather than
            // returning null.
            Assert.Throws<XmlException>(() => Resources.GetXamlObject("package.xaml"));

            Assert.Null(Resources.GetResourceStream("Images/None.png"));
            Assert.Null(Resources.GetString("None.txt"));
            Assert.Null(Resources.GetBitmap("None.png"));
            Assert.Null(Resources.GetFontSource("None.ttf"));
            Assert.Null(Resources.GetXamlObject("None.xaml"));
        }
    }
}
