/*
 * Builds a connector with three pins in one group, sets colours and a port state, then does one of
 * two things: with a first argument, it draws the connector onto a single PDF page saved to that
 * path; with none, it shows the connector in a Windows Forms window.
 */
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    /// <summary>
    /// Shows the connector on a form or, given a file path, writes it into that PDF.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            AdqPhoenixMcv3Connector connector = new AdqPhoenixMcv3Connector();
            connector.BoardName = "Power board";
            connector.Remarks = new[] { "Supply 24 V DC", "Tighten to 0.25 Nm" };
            PinGroup supply = new PinGroup();
            connector.AssignPin(0, "1", "+24V", "Supply in", supply, 0);
            connector.AssignPin(1, "2", "GND", "Ground", supply, 1);
            connector.AssignPin(2, "3", "PE", supply, 2);
            connector.SetPinColors(0, Color.Orange, Color.Silver);
            // Port 0 is the supply group, the first group assigned, so 0b011 makes pins 0 and 1
            // active and leaves pin 2 inactive.
            connector.SetPort(0, 0b011);

            if (args.Length > 0)
            {
                GlobalFontSettings.FontResolver = new PdfSharp.Snippets.Font.FailsafeFontResolver();
                PdfDocument document = new PdfDocument();
                PdfPage page = document.AddPage();
                // The graphics is disposed before Save, which finishes the page drawing before the
                // document is written.
                using (XGraphics xGraphics = XGraphics.FromPdfPage(page))
                {
                    connector.DrawPdfConnector(xGraphics, new XRect(0, 0, page.Width.Point, page.Height.Point));
                }
                document.Save(args[0]);
                return;
            }

            Form form = new Form { Text = "Phoenix MCV connector" };
            form.Controls.Add(connector);
            Application.Run(form);
        }
    }
}
