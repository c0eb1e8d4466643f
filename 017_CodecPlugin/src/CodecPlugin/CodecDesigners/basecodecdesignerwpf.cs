/*
 * An empty UserControl subclass that serves as a shared base type for codec designers.
 */
using System.Windows.Controls;

namespace CodecPlugin.CodecDesigners
{
    public class BaseCodecDesignerWPF : UserControl
    {
        public BaseCodecDesignerWPF()
        {

        }
    }
}
