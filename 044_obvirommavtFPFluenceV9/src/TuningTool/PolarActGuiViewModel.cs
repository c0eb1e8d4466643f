/*
 * Turns a raw parameter byte buffer into 360 polar points for a graph view and notifies bound
 * views when the list is replaced. The parameter ID selects where in the buffer the block starts,
 * and each byte becomes one point's Y value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using obviro.mm.avt.GenericControls.GraphView;
using System.Linq;


namespace obviro.mm.avt.FP_FluenceV9.TuningTool
{
    public class PolarActGuiViewModel : INotifyPropertyChanged
    {
        private List<PolarPoint> _polarPoints;

        /// <summary>
        /// Maps a parameter ID to the byte offset where its 360 values begin. An ID not listed here
        /// makes ParseBytes throw KeyNotFoundException.
        /// </summary>
        private Dictionary<uint, uint> _paramIdToOffsetMapper = new Dictionary<uint, uint>()
        {
            {69336, 624}, //start of polar act params in saved files
            {69636, 8}, //start of polar act params in current file
        };

        public List<PolarPoint> PolarPoints
        {
            get { return _polarPoints; }
            set
            {
                // This is a reference check: assigning the same list instance raises no event, but
                // a new list with equal contents does.
                if (_polarPoints == value)
                {
                    return;
                }
                _polarPoints = value;
                RaisePropertyChanged("PolarPoints");
            }
        }

        private List<PolarPoint> ParseBytes(byte[] data, uint pId)
        {
            var polarPoints = new List<PolarPoint>();

            uint offset = _paramIdToOffsetMapper[pId];

            // Reads exactly 360 bytes with X running from 0 to 359. For example, pId 69636 reads
            // data[8] through data[367], so a buffer shorter than offset + 360 throws
            // IndexOutOfRangeException.
            for (uint i = offset; i < offset + 360; i++)
            {
                var pointY = data[i];
                var pointX = (ushort)(i - offset);
                polarPoints.Add(new PolarPoint(pointX, pointY));
            }

            return polarPoints;
        }

        public void UpdatePolarPoints(byte[] data, uint pId)
        {
            // A null or empty buffer leaves the current points unchanged and raises no event.
            if (data == null || data.Count() == 0)
            {
                return;
            }
            PolarPoints = ParseBytes(data, pId);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // subscriber detaches in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        #endregion
    }
}
