/*
 * Draws a three-pin Phoenix-style connector as a green notched outline with stacked pins, both as
 * a WinForms control and into a PDF page. Names, remarks, pin groups and pin state live in one
 * ConnectorCommon instance, and the control's properties and pin methods forward to it. A screen
 * paint draws the panel first, then the outline and the pins. The outline points and pin locations
 * are computed on the first paint and cached until a resize clears them. PDF export recomputes the
 * same geometry on every call inside a fixed 80 by 160 box and uses neither cache.
 */
using Microsoft.VisualStudio.Shell;
using PdfSharp.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CYNOTEC.Controls.AdqPhoenixMcv3Connector
{
    [ProvideToolboxControl("CYNOTEC", false)]
    public partial class AdqPhoenixMcv3Connector : UserControl, IConnector, IPdfConnector
    {
        /// <summary>
        /// Pin size and spacing shared by screen layout, connector height and PDF pin placement;
        /// one pin step is 22 + 4 = 26.
        /// </summary>
        private const int _pinsWidth = 32;
        private const int _pinsHeight = 22;
        private const int _pinGap = 4;
        /// <summary>
        /// Sizes ConnectorCommon and bounds every pin loop, so pins 0 to 2 are the only ones
        /// created, placed or drawn.
        /// </summary>
        private readonly int _pinCount = 3;
        private ConnectorCommon _connectorCommon;
        /// <summary>
        /// Copied into each pin only when InitPins runs in the constructor; changing the field
        /// later has no effect on existing pins.
        /// </summary>
        private float _fontSize = 8;

        public AdqPhoenixMcv3Connector()
        {
            InitializeComponent();
            // Must be created before InitPins, which writes indices 0 to _pinCount - 1 of its Pins
            // array.
            _connectorCommon = new ConnectorCommon(_pinCount, "Phoenix MCV connector", "St1");
            InitPins();
        }

        private void InitPins()
        {
            for (int i = 0; i < _pinCount; i++)
            {
                _connectorCommon.Pins[i] = new PhoenixMiniPin(i, _pinsWidth, _pinsHeight) { FontSize = _fontSize };
            }
        }

        public string BoardName { get => _connectorCommon.BoardName; set => _connectorCommon.BoardName = value; }
        public string ConnectorName { get => _connectorCommon.ConnectorName; set => _connectorCommon.ConnectorName = value; }
        public string Designator { get => _connectorCommon.Designator; set => _connectorCommon.Designator = value; }
        public string[] Remarks { get => _connectorCommon.Remarks; set => _connectorCommon.Remarks = value; }
        public PinGroupCollection PinGroups { get => _connectorCommon.PinGroups; }
        public IConnectorPin[] Pins { get => _connectorCommon.Pins; }

        #region pins
        public void AssignPin(int pinIndex, string displayPinNr, string pinName, string pinDescription, PinGroup group, int indexInGroup)
        {
            _connectorCommon.AssignPin(pinIndex, displayPinNr, pinName, pinDescription, group, indexInGroup);
        }

        public void AssignPin(int pinIndex, string displayPinNr, string pinName, PinGroup group, int indexInGroup)
        {
            // Same as the overload above with an empty description.
            _connectorCommon.AssignPin(pinIndex, displayPinNr, pinName, string.Empty, group, indexInGroup);
        }

        public void SetPinsValue(int pinValue)
        {
            _connectorCommon.SetPinsValue(pinValue);
        }

        public void SetPinDescription(int pinIndex, string pinDescription)
        {
            _connectorCommon.SetPinDescription(pinIndex, pinDescription);
        }

        public void SetPinColors(int pinIndex, Color activeColor, Color inactiveColor)
        {
            _connectorCommon.SetPinColors(pinIndex, activeColor, inactiveColor);
        }

        public void SetPinFontColors(int pinIndex, Color activeColor, Color inactiveColor)
        {
            _connectorCommon.SetPinFontColors(pinIndex, activeColor, inactiveColor);
        }

        /// <summary>
        /// The only forwarding method here that calls Invalidate; changes made through the other
        /// setters appear on the next paint.
        /// </summary>
        public void SetPort(int port, int value)
        {
            _connectorCommon.SetPort(port, value);
            Invalidate();
        }

        /// <summary>
        /// Stacks pins downward from rect.Top at rect.X, one step of 26 each; with a top of 43 the
        /// pins sit at 43, 69 and 95. Only X and Top are read.
        /// </summary>
        private void SetPinsLocation(ref Rectangle rect)
        {
            int y = rect.Top;
            for (int i = 0; i < _pinCount; i++)
            {
                _connectorCommon.Pins[i].SetLocation(rect.X, y);
                y += _pinsHeight + _pinGap;
            }
        }
        #endregion

        #region event handlers
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Narrower than 10 pixels draws nothing, leaving the pin locations and outline cache
            // untouched.
            if (Width < 10) return;

            // Passed by ref, so whatever DrawConnectorPanel leaves in the rectangle is what
            // DrawConnector centres within.
            Rectangle clientRect = new Rectangle(0, 0, Width, Height);
            DrawConnectorPanel(e.Graphics, ref clientRect);
            DrawConnector(e.Graphics, ref clientRect);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A new height moves the centred connector: lay out the pins and outline again.
            _locationInitialized = false;
            _phoenixPoints = null;
            Invalidate();
        }
        #endregion

        #region drawing
        private void DrawConnectorPanel(Graphics graphics, ref Rectangle rect)
        {
            _connectorCommon.DrawConnectorPanel(graphics, ref rect);
        }

        private void DrawConnector(Graphics graphics, ref Rectangle rect)
        {
            graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int connectorWidth = 40;
            // For three pins: 26 * 2 + 22 + 16 = 90, the pin stack plus 8 pixels above and below.
            int connectorHeight = (_pinsHeight + _pinGap) * (_pinCount - 1) + _pinsHeight + 16;
            // Centred vertically; for a height of 160 the outline starts at (160 - 90) / 2 = 35.
            int y = (rect.Height - connectorHeight) / 2;
            Rectangle connRect = new Rectangle(4, y, connectorWidth, connectorHeight);

            DrawPhoenix(graphics, ref connRect);

            // Pin locations are set on the first paint after a resize and kept for later paints.
            if (!_locationInitialized)
            {
                // Shrinks the outline by 4 horizontally and 8 vertically; with the example above
                // this gives X 8, Y 43, width 32 and height 74, exactly three 22-pixel pins with
                // two 4-pixel gaps.
                Rectangle pinsRect = Rectangle.Inflate(connRect, -4, -8);
                SetPinsLocation(ref pinsRect);
                _locationInitialized = true;
            }

            for (int i = 0; i < _pinCount; i++)
            {
                _connectorCommon.Pins[i].DrawPin(graphics);
            }
        }

        /// <summary>
        /// Cleared by OnResize so the next paint places the pins at the new centred position.
        /// </summary>
        private bool _locationInitialized;

        /// <summary>
        /// Null means the outline must be rebuilt from the current rectangle on the next paint.
        /// </summary>
        private Point[] _phoenixPoints;

        private void DrawPhoenix(Graphics graphics, ref Rectangle rect)
        {
            // The outline is built on the first paint after a resize and reused on later paints.
            if (_phoenixPoints == null)
            {
                _phoenixPoints = new Point[12];
                // Width 40 gives off = round(6.67) = 7; the top and bottom edges sit 2 pixels
                // inward for the first and last 7 pixels, leaving a raised middle section from X +
                // 7 to Right - 7.
                int off = (int)Math.Round(rect.Width / 6.0);
                int thick = 2;
                _phoenixPoints[0] = new Point(rect.X, rect.Y + thick);
                _phoenixPoints[1] = new Point(rect.X + off, rect.Y + thick);
                _phoenixPoints[2] = new Point(rect.X + off, rect.Y);
                _phoenixPoints[3] = new Point(rect.Right - off, rect.Y);
                _phoenixPoints[4] = new Point(rect.Right - off, rect.Y + thick);
                _phoenixPoints[5] = new Point(rect.Right, rect.Y + thick);

                _phoenixPoints[6] = new Point(rect.Right, rect.Bottom - thick);
                _phoenixPoints[7] = new Point(rect.Right - off, rect.Bottom - thick);
                _phoenixPoints[8] = new Point(rect.Right - off, rect.Bottom);
                _phoenixPoints[9] = new Point(rect.X + off, rect.Bottom);
                _phoenixPoints[10] = new Point(rect.X + off, rect.Bottom - thick);
                _phoenixPoints[11] = new Point(rect.X, rect.Bottom - thick);
            }

            // Filled first and outlined second, so the dark border is not covered by the fill.
            graphics.FillPolygon(Brushes.LimeGreen, _phoenixPoints);
            graphics.DrawPolygon(Pens.DarkGreen, _phoenixPoints);
        }
        #endregion

        #region export PDF
        /// <summary>
        /// Renders the panel, outline, pins, description and remarks into the given PDF rectangle
        /// using the same pin constants as the screen layout.
        /// </summary>
        public void DrawPdfConnector(XGraphics xGraphics, XRect rect)
        {
            XRect connRect = new XRect();
            connRect.Width = 80;
            connRect.Height = 160;
            // Centred horizontally and 20 units below the top; a rectangle at left 0 and width 200
            // gives X = 60.
            connRect.X = rect.Left + (rect.Width - connRect.Width) / 2;
            connRect.Y = rect.Top + 20;
            DrawPdfConnectorPanel(xGraphics, ref connRect);

            double x = connRect.X + 4;
            double connectorHeight = (_pinsHeight + _pinGap) * (_pinCount - 1) + _pinsHeight + 16;
            // Same 90-unit connector height as on screen, so it starts 35 units into the 160-unit
            // box.
            double y = connRect.Y + (connRect.Height - connectorHeight) / 2;
            double connectorWidth = 40;
            XRect connBounds = new XRect(x, y, connectorWidth, connectorHeight);
            DrawPdfConnectorBounds(xGraphics, ref connBounds);
            DrawPdfPins(xGraphics, ref connBounds);

            // The description receives the box rectangle as DrawPdfConnectorPanel left it, while
            // the remarks receive the caller's full rectangle.
            DrawPdfDescription(xGraphics, connRect);
            DrawPdfRemarks(xGraphics, rect);
        }

        private void DrawPdfConnectorBounds(XGraphics xGraphics, ref XRect rect)
        {
            XPoint[] points = new XPoint[12];
            // Unlike the screen outline, off is not rounded, so a width of 40 gives 6.67.
            double off = rect.Width / 6.0;
            double thick = 2;
            points[0] = new XPoint(rect.X, rect.Y + thick);
            points[1] = new XPoint(rect.X + off, rect.Y + thick);
            points[2] = new XPoint(rect.X + off, rect.Y);
            points[3] = new XPoint(rect.Right - off, rect.Y);
            points[4] = new XPoint(rect.Right - off, rect.Y + thick);
            points[5] = new XPoint(rect.Right, rect.Y + thick);

            points[6] = new XPoint(rect.Right, rect.Bottom - thick);
            points[7] = new XPoint(rect.Right - off, rect.Bottom - thick);
            points[8] = new XPoint(rect.Right - off, rect.Bottom);
            points[9] = new XPoint(rect.X + off, rect.Bottom);
            points[10] = new XPoint(rect.X + off, rect.Bottom - thick);
            points[11] = new XPoint(rect.X, rect.Bottom - thick);

            xGraphics.DrawPolygon(XPens.DarkGreen, XBrushes.LimeGreen, points, XFillMode.Alternate);
        }

        private void DrawPdfConnectorPanel(XGraphics xGraphics, ref XRect connRect)
        {
            _connectorCommon.DrawPdfConnectorPanel(xGraphics, ref connRect);
        }

        /// <summary>
        /// Places the first pin 4 across and 8 down from the outline and steps each following pin
        /// down by 26, matching SetPinsLocation.
        /// </summary>
        private void DrawPdfPins(XGraphics xGraphics, ref XRect connRect)
        {
            double x = connRect.Left + 4;
            double y = connRect.Top + 8;
            // The offsets 4 and 8 match the margins used for the screen layout.
            XRect pinBounds = new XRect(x, y, _pinsWidth, _pinsHeight);

            for (int i = 0; i < _pinCount; i++)
            {
                _connectorCommon.Pins[i].DrawPdfPin(xGraphics, pinBounds);
                _connectorCommon.Pins[i].DrawPdfPinName(xGraphics, pinBounds, 70);
                pinBounds.Y += _pinsHeight + _pinGap;
            }
        }

        private void DrawPdfDescription(XGraphics xGraphics, XRect connRect)
        {
            _connectorCommon.DrawPdfDescription(xGraphics, connRect);
        }

        private void DrawPdfRemarks(XGraphics xGraphics, XRect rect)
        {
            _connectorCommon.DrawPdfRemarks(xGraphics, rect);
        }
        #endregion
    }
}
