/*
 * Checks the connector in three ways: painting it to a bitmap and sampling pixels at pin positions
 * worked out from the layout, saving an uncompressed PDF export and searching it for the drawn
 * strings, and running the toolbox attribute's registration against RegistrationContextStub. The
 * static constructor sets the font resolver once, before any test creates a font.
 */
using CYNOTEC.Controls.AdqPhoenixMcv3Connector.Stubs;
using Microsoft.VisualStudio.Shell;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector.Tests
{
    public class ConnectorTests
    {
        static ConnectorTests()
        {
            GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
        }

        private static Bitmap Paint(AdqPhoenixMcv3Connector connector)
        {
            // DrawToBitmap renders the control at its current size, so a bitmap taken after a
            // resize shows the new layout.
            Bitmap bitmap = new Bitmap(connector.Width, connector.Height);
            connector.DrawToBitmap(bitmap, new Rectangle(0, 0, connector.Width, connector.Height));
            return bitmap;
        }

        // Pins are 32 x 22 from x 8 with a pitch of 26, the first 8 below the top of the 90 high
        // body, which is centred in the control.
        private static int PinTop(Bitmap bitmap, int pin) => (bitmap.Height - 90) / 2 + 8 + 26 * pin;

        // A point inside the pin, clear of its number.
        private static Color PinFill(Bitmap bitmap, int pin) => bitmap.GetPixel(11, PinTop(bitmap, pin) + 3);

        /// <summary>
        /// Scans x 9 to 39 and the rows 1 to 21 below the pin top, the area inside the black
        /// outline, and reports whether any pixel passes isFontColor. Anti-aliased digits rarely
        /// hit the exact font colour, so callers pass a colour range.
        /// </summary>
        private static bool PinHasText(Bitmap bitmap, int pin, System.Func<Color, bool> isFontColor)
        {
            for (int x = 9; x < 40; x++)
                for (int y = PinTop(bitmap, pin) + 1; y < PinTop(bitmap, pin) + 22; y++)
                    if (isFontColor(bitmap.GetPixel(x, y))) return true;
            return false;
        }

        private static void AssertPinsActive(AdqPhoenixMcv3Connector connector, params bool[] active)
        {
            using (Bitmap bitmap = Paint(connector))
                for (int pin = 0; pin < active.Length; pin++)
                {
                    IConnectorPin expected = connector.Pins[pin];
                    // Compares the pixel 3 right of and 3 below the pin's top-left corner with the
                    // colour its value should show; only the first active.Length pins are checked.
                    Assert.Equal((active[pin] ? expected.ActiveColor : expected.InactiveColor).ToArgb(), PinFill(bitmap, pin).ToArgb());
                }
        }

        [Fact]
        public void PaintShowsGreenBodyAndInactivePins()
        {
            AdqPhoenixMcv3Connector connector = new AdqPhoenixMcv3Connector();
            using (Bitmap bitmap = Paint(connector))
            {
                // x 6 lies left of the pins, which start at x 8, so this pixel samples the body.
                Assert.Equal(Color.LimeGreen.ToArgb(), bitmap.GetPixel(6, bitmap.Height / 2).ToArgb());
            }
            AssertPinsActive(connector, false, false, false);

            // After a resize the body and the pins are laid out again, centred in the new height.
            connector.Height += 40;
            using (Bitmap bitmap = Paint(connector))
            {
                // 40 below the new centre lies inside the 90-high body, which reaches 45 below its
                // centre, but outside where the body sat before the resize, so a pass shows the
                // body moved.
                Assert.Equal(Color.LimeGreen.ToArgb(), bitmap.GetPixel(6, bitmap.Height / 2 + 40).ToArgb());
            }
            AssertPinsActive(connector, false, false, false);
        }

        [Fact]
        public void SetPortSwitchesOnlyItsGroupsPinsByBitAndSetPinsValueSwitchesAll()
        {
            AdqPhoenixMcv3Connector connector = new AdqPhoenixMcv3Connector();
            PinGroup low = new PinGroup();
            PinGroup high = new PinGroup();
            connector.AssignPin(0, "1", "A", low, 0);
            connector.AssignPin(1, "2", "B", low, 1);
            connector.AssignPin(2, "3", "C", high, 0);

            // low is PinGroups[0] because it was assigned first; 0b10 gives its key 0 pin the bit
            // 0 and its key 1 pin the bit 1.
            connector.SetPort(0, 0b10);
            AssertPinsActive(connector, false, true, false);
            // high's only pin has key 0, so 0b1 makes pin 2 active while low's pins keep their
            // values.
            connector.SetPort(1, 0b1);
            AssertPinsActive(connector, false, true, true);
            // SetPinsValue overrides every pin regardless of group.
            connector.SetPinsValue(1);
            AssertPinsActive(connector, true, true, true);
            connector.SetPinsValue(0);
            AssertPinsActive(connector, false, false, false);
        }

        [Fact]
        public void PinAndFontColorsShowByValue()
        {
            AdqPhoenixMcv3Connector connector = new AdqPhoenixMcv3Connector();
            connector.SetPinColors(0, Color.Red, Color.Yellow);
            connector.SetPinFontColors(0, Color.Lime, Color.Blue);

            using (Bitmap bitmap = Paint(connector))
            {
                Assert.Equal(Color.Yellow.ToArgb(), PinFill(bitmap, 0).ToArgb());
                // The blue inactive text needs high blue and little red, a test the yellow fill,
                // with full red, can't pass.
                Assert.True(PinHasText(bitmap, 0, c => c.B > 160 && c.R < 96));
            }
            connector.SetPinsValue(1);
            using (Bitmap bitmap = Paint(connector))
            {
                Assert.Equal(Color.Red.ToArgb(), PinFill(bitmap, 0).ToArgb());
                // The lime active text needs high green and little red, which excludes the red
                // fill.
                Assert.True(PinHasText(bitmap, 0, c => c.G > 160 && c.R < 96));
            }
        }

        [Fact]
        public void PdfExportWritesPinsLabelsDescriptionAndRemarks()
        {
            AdqPhoenixMcv3Connector connector = new AdqPhoenixMcv3Connector
            {
                BoardName = "Main board",
                ConnectorName = "Supply",
                Designator = "X7",
                Remarks = new[] { "First remark", "Second remark" },
            };
            PinGroup group = new PinGroup();
            connector.AssignPin(0, "A1", "VCC", "Power in", group, 0);
            connector.AssignPin(1, "A2", "GND", group, 1);
            connector.AssignPin(2, "A3", "PE", "Earth", group, 2);
            // This replaces "Earth", so the export must show the new description.
            connector.SetPinDescription(2, "Protective earth");

            PdfDocument document = new PdfDocument();
            // Uncompressed content streams keep each drawn string readable as "(text) Tj" in the
            // saved bytes.
            document.Options.CompressContentStreams = false;
            using (XGraphics xGraphics = XGraphics.FromPdfPage(document.AddPage()))
                connector.DrawPdfConnector(xGraphics, new XRect(0, 0, 300, 400));
            MemoryStream stream = new MemoryStream();
            document.Save(stream);
            string pdf = Encoding.ASCII.GetString(stream.ToArray());

            // A2 was assigned without a description, so only "GND" is expected for it.
            foreach (string text in new[] { "A1", "A2", "A3", "VCC - Power in", "GND", "PE - Protective earth", "X7", "Supply", "Main board", "First remark", "Second remark" })
            {
                Assert.Contains("(" + text + ") Tj", pdf);
            }
        }

        [Fact]
        public void ToolboxRegistrationWritesAndRemovesTheControlsKey()
        {
            RegistrationAttribute attribute = typeof(AdqPhoenixMcv3Connector).GetCustomAttribute<ProvideToolboxControlAttribute>();
            RegistrationContextStub context = new RegistrationContextStub(typeof(AdqPhoenixMcv3Connector), "/opt/controls/AdqPhoenixMcv3Connector.dll");

            attribute.Register(context);
            string keyName = @"ToolboxControlsInstaller\" + typeof(AdqPhoenixMcv3Connector).Assembly.FullName;
            // Exactly one key is written, named from the control assembly's full name.
            Assert.Equal(new[] { keyName }, context.Keys.Keys);
            // The expected name and the WpfControls "0" come from the attribute's arguments on the
            // control class.
            Assert.Equal("CYNOTEC", context.Keys[keyName][string.Empty]);
            Assert.Equal("/opt/controls/AdqPhoenixMcv3Connector.dll", context.Keys[keyName]["Codebase"]);
            Assert.Equal("0", context.Keys[keyName]["WpfControls"]);
            // Three values means nothing is written beyond the default value, Codebase and
            // WpfControls.
            Assert.Equal(3, context.Keys[keyName].Count);

            attribute.Unregister(context);
            // Unregister must remove the whole key, not just its values.
            Assert.Empty(context.Keys);
        }
    }
}
