/*
 * Holds a rectangle that grows outward by a fixed spacing. Each Add method returns the chosen
 * edge's position before growing, then moves that edge outward by linespace.
 */
using System.Windows;

namespace obviro.mm.avt.GraphEditorPlugin.ViewModels.Utility
{
    public class BlockingRect
    {
        public BlockingRect(double left, double top, double width, double height, double linespace)
        {
            _blockingRect = new Rect(left, top, width, height);
            _linespace = linespace;
        }

        /// <summary>
        /// Rect is a struct, so callers receive a copy and cannot change the stored rectangle.
        /// </summary>
        public Rect GetRect()
        {
            return new Rect(_blockingRect.X, _blockingRect.Y, _blockingRect.Width, _blockingRect.Height);
        }

        public double Left
        {
            get
            {
                return _blockingRect.Left;
            }
        }

        public double Right
        {
            get
            {
                return _blockingRect.Right;
            }
        }

        public double Top
        {
            get
            {
                return _blockingRect.Top;
            }
        }

        public double Bottom
        {
            get
            {
                return _blockingRect.Bottom;
            }
        }

        /// <summary>
        /// Example: with Left 100 and linespace 5, it returns 100. Left becomes 95 and Width grows
        /// by 5, so Right stays where it was.
        /// </summary>
        public double AddLeft()
        {
            double tmp = _blockingRect.Left;
            _blockingRect.X -= _linespace;
            _blockingRect.Width += _linespace;
            return tmp;
        }

        public double AddRight()
        {
            double tmp = _blockingRect.Right;
            _blockingRect.Width += _linespace;
            return tmp;
        }

        /// <summary>
        /// The top edge works like AddLeft: Y moves up and Height grows by the same amount, which
        /// keeps Bottom fixed.
        /// </summary>
        public double AddTop()
        {
            double tmp = _blockingRect.Top;
            _blockingRect.Y -= _linespace;
            _blockingRect.Height += _linespace;
            return tmp;
        }

        public double AddBottom()
        {
            double tmp = _blockingRect.Bottom;
            _blockingRect.Height += _linespace;
            return tmp;
        }


        private Rect _blockingRect;
        private double _linespace;
    }
}
