/*
 * Declares one connector pin: its texts, its value, the colours it shows when active or inactive,
 * and how it is placed and drawn on screen and in a PDF.
 */
using PdfSharp.Drawing;
using System.Drawing;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    public interface IConnectorPin
    {
        string DisplayPinNr { get; set; }
        string PinName { get; set; }
        string PinDescription { get; set; }
        // A pin shows active when its value is not 0.
        int Value { get; set; }
        Color ActiveColor { get; set; }
        Color InactiveColor { get; set; }
        Color ActiveFontColor { get; set; }
        Color InactiveFontColor { get; set; }

        /// <summary>
        /// DrawPin draws at the point last given here.
        /// </summary>
        void SetLocation(int x, int y);
        void DrawPin(Graphics graphics);
        void DrawPdfPin(XGraphics xGraphics, XRect bounds);
        void DrawPdfPinName(XGraphics xGraphics, XRect bounds, int nameOffset);
    }
}
