/*
 * Carries a zoom change, either as a start and end range or as a request to reset the zoom.
 */
using System;
using System.Windows;
using System.Windows.Controls; 

namespace obviro.mm.avt.GenericControls.GraphViewV3
{
    public class ZoomRangeModifiedArgs : EventArgs
    {
        public double ZoomStartPoint { get; set; }
        public double ZoomEndPoint { get; set; }
        public bool ResetZoom { get; set; }

        /// <summary>
        /// The range constructor always clears ResetZoom.
        /// </summary>
        public ZoomRangeModifiedArgs(double zoomStartPoint, double zoomEndPoint)
        {
            ZoomStartPoint = zoomStartPoint;
            ZoomEndPoint = zoomEndPoint;
            ResetZoom = false;
        }

        /// <summary>
        /// This constructor leaves both zoom points at 0.
        /// </summary>
        public ZoomRangeModifiedArgs(bool resetZoom)
        {
            ResetZoom = resetZoom;
        }
    }
}
