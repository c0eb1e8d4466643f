/*
 * Declares the two view modes a designer can show: codec designer or ANC.
 */
using System.Windows;
using System.Windows.Controls;
using obviro.mm.avt.CP_Framework.Utilities;
using obviro.mm.avt.CodecPlugin.Utility;
using System.Xml.Schema;
using System.Windows.Controls.Primitives;
using System.Xml.XPath;
using System.Windows.Markup;

namespace CodecPlugin.CodecDesigners
{
    public enum WCDViewMode { CodecDesigner, ANC };
}
