/*
 * A WPF user control whose only code builds the layout declared in its XAML when the control is
 * constructed.
 */
namespace obviro.mm.avt.FIR.Views {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// FIRSpecViewHolder
    /// </summary>
    public partial class FIRSpecViewHolder : System.Windows.Controls.UserControl {
        
        public FIRSpecViewHolder() {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
