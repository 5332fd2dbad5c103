/*
 * Declares drawing a whole connector into a given area of a PDF page.
 */
using PdfSharp.Drawing;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    public interface IPdfConnector
    {
        void DrawPdfConnector(XGraphics xGraphics, XRect rect);
    }
}
