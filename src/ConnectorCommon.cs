/*
 * Holds a connector's names, remarks, pin array and pin groups, and draws the parts around the
 * pins. AssignPin fills in a pin's texts and links the pin into a group. It registers the group on
 * first use, so the order in PinGroups is the order of first assignment, and SetPort finds a group
 * by that position. The PDF methods draw a black frame, a three-line caption below it and remarks
 * aligned to the bottom of a given area.
 */
using PdfSharp.Drawing;
using System.Drawing;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    /// <summary>
    /// What the connector controls share: their names, pins and pin groups, and the drawing of
    /// the panel, the description and the remarks.
    /// </summary>
    public class ConnectorCommon
    {
        private const double _pdfFontSize = 8;
        private const double _pdfLineHeight = 10;

        /// <summary>
        /// Pins gets pinCount slots and has no setter. The methods below read entries from it, so
        /// each entry must hold a pin before they are called, and an index outside 0 to pinCount -
        /// 1 throws.
        /// </summary>
        public ConnectorCommon(int pinCount, string connectorName, string designator)
        {
            Pins = new IConnectorPin[pinCount];
            ConnectorName = connectorName;
            Designator = designator;
        }

        public string BoardName { get; set; } = string.Empty;
        public string ConnectorName { get; set; }
        public string Designator { get; set; }
        public string[] Remarks { get; set; } = new string[0];
        public PinGroupCollection PinGroups { get; } = new PinGroupCollection();
        public IConnectorPin[] Pins { get; }

        #region pins
        public void AssignPin(int pinIndex, string displayPinNr, string pinName, string pinDescription, PinGroup group, int indexInGroup)
        {
            IConnectorPin pin = Pins[pinIndex];
            pin.DisplayPinNr = displayPinNr;
            pin.PinName = pinName;
            pin.PinDescription = pinDescription;
            // A second pin at the same indexInGroup replaces the first in that group, and one pin
            // may be added to several groups.
            group.Pins[indexInGroup] = pin;
            if (!PinGroups.Contains(group))
            {
                PinGroups.Add(group);
            }
        }

        public void SetPinsValue(int pinValue)
        {
            foreach (IConnectorPin pin in Pins)
            {
                pin.Value = pinValue;
            }
        }

        public void SetPort(int port, int value)
        {
            foreach (var entry in PinGroups[port].Pins)
            {
                // Each pin takes the bit of value at its key in the group. With keys 0, 1 and 2
                // and value 0b011, the pins at keys 0 and 1 get 1 and the pin at key 2 gets 0.
                // Pins outside the group keep their values.
                entry.Value.Value = (value >> entry.Key) & 1;
            }
        }

        public void SetPinDescription(int pinIndex, string pinDescription)
        {
            Pins[pinIndex].PinDescription = pinDescription;
        }

        public void SetPinColors(int pinIndex, Color activeColor, Color inactiveColor)
        {
            Pins[pinIndex].ActiveColor = activeColor;
            Pins[pinIndex].InactiveColor = inactiveColor;
        }

        public void SetPinFontColors(int pinIndex, Color activeColor, Color inactiveColor)
        {
            Pins[pinIndex].ActiveFontColor = activeColor;
            Pins[pinIndex].InactiveFontColor = inactiveColor;
        }
        #endregion

        #region drawing
        public void DrawConnectorPanel(Graphics graphics, ref Rectangle rect)
        {
            graphics.FillRectangle(SystemBrushes.Window, rect);
        }
        #endregion

        #region export PDF
        public void DrawPdfConnectorPanel(XGraphics xGraphics, ref XRect connRect)
        {
            xGraphics.DrawRectangle(XPens.Black, connRect);
        }

        public void DrawPdfDescription(XGraphics xGraphics, XRect connRect)
        {
            XFont font = new XFont("Arial", _pdfFontSize);
            string[] lines = { Designator, ConnectorName, BoardName };
            // The caption starts 4 points below the frame. With a frame bottom of 100, the lines
            // for Designator, ConnectorName and BoardName sit at 104, 114 and 124, centred across
            // the frame width.
            XRect lineRect = new XRect(connRect.X, connRect.Bottom + 4, connRect.Width, _pdfLineHeight);
            foreach (string line in lines)
            {
                xGraphics.DrawString(line, font, XBrushes.Black, lineRect, XStringFormats.TopCenter);
                lineRect.Y += _pdfLineHeight;
            }
        }

        public void DrawPdfRemarks(XGraphics xGraphics, XRect rect)
        {
            XFont font = new XFont("Arial", _pdfFontSize);
            // Remarks are placed so the last one ends at rect.Bottom. Two remarks with a bottom of
            // 400 start at 380 and 390, and an empty array draws nothing.
            double y = rect.Bottom - Remarks.Length * _pdfLineHeight;
            foreach (string remark in Remarks)
            {
                xGraphics.DrawString(remark, font, XBrushes.Black, rect.Left, y, XStringFormats.TopLeft);
                y += _pdfLineHeight;
            }
        }
        #endregion
    }
}
