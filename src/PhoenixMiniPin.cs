/*
 * Draws one pin as an outlined box filled in its active or inactive colour, with its number
 * centred inside. On screen it draws on a Graphics at a set location; in a PDF it draws within
 * given bounds and writes the pin's name beside the box. Any non-zero Value, negative ones
 * included, selects the active colours.
 */
using PdfSharp.Drawing;
using System.Drawing;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    /// <summary>
    /// One pin of a Phoenix connector: a box filled in its active or inactive colour, with its
    /// display number in the middle.
    /// </summary>
    public class PhoenixMiniPin : IConnectorPin
    {
        private readonly int _width;
        private readonly int _height;
        private Point _location;

        public PhoenixMiniPin(int index, int width, int height)
        {
            _width = width;
            _height = height;
            // The shown number defaults to index + 1, so index 0 shows "1". Width and height stay
            // fixed, and the location stays at 0, 0 until SetLocation is called.
            DisplayPinNr = (index + 1).ToString();
        }

        public float FontSize { get; set; } = 8;
        public string DisplayPinNr { get; set; }
        public string PinName { get; set; } = string.Empty;
        public string PinDescription { get; set; } = string.Empty;
        public int Value { get; set; }
        public Color ActiveColor { get; set; } = Color.Red;
        public Color InactiveColor { get; set; } = Color.LightGray;
        public Color ActiveFontColor { get; set; } = Color.White;
        public Color InactiveFontColor { get; set; } = Color.Black;

        private Color FillColor => Value != 0 ? ActiveColor : InactiveColor;
        private Color FontColor => Value != 0 ? ActiveFontColor : InactiveFontColor;

        public void SetLocation(int x, int y)
        {
            _location = new Point(x, y);
        }

        public void DrawPin(Graphics graphics)
        {
            Rectangle rect = new Rectangle(_location, new Size(_width, _height));
            using (SolidBrush brush = new SolidBrush(FillColor))
            using (SolidBrush fontBrush = new SolidBrush(FontColor))
            using (Font font = new Font(FontFamily.GenericSansSerif, FontSize))
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // The fill comes first and the outline and number after it, so the fill covers
                // neither; the using blocks free the brushes, font and format after each draw.
                graphics.FillRectangle(brush, rect);
                graphics.DrawRectangle(Pens.Black, rect);
                graphics.DrawString(DisplayPinNr, font, fontBrush, rect, format);
            }
        }

        public void DrawPdfPin(XGraphics xGraphics, XRect bounds)
        {
            // One call with both pen and brush gives the outline and the fill; the box takes its
            // size from bounds, not from the width and height given to the constructor.
            xGraphics.DrawRectangle(XPens.Black, new XSolidBrush(XColor.FromArgb(FillColor.ToArgb())), bounds);
            xGraphics.DrawString(DisplayPinNr, new XFont("Arial", FontSize), new XSolidBrush(XColor.FromArgb(FontColor.ToArgb())), bounds, XStringFormats.Center);
        }

        public void DrawPdfPinName(XGraphics xGraphics, XRect bounds, int nameOffset)
        {
            // PinName "VCC" with description "Power in" gives "VCC - Power in", and an empty
            // description gives the name alone.
            string text = string.IsNullOrEmpty(PinDescription) ? PinName : PinName + " - " + PinDescription;
            xGraphics.DrawString(text, new XFont("Arial", FontSize), XBrushes.Black, bounds.Left + nameOffset, bounds.Top + bounds.Height / 2, XStringFormats.CenterLeft);
        }
    }
}
