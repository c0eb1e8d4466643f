/*
 * Lets a host ask a plugin whether it supports a file or connection type, open a file into a
 * UserControl, connect to a device, and close it.
 */
using System.Windows.Controls;
using obviro.mm.avt.QACT.ConnectionManager;

namespace obviro.mm.avt.QACT.ToolPlugin_Framework
{
    public interface IToolPlugin
    {
        TOOLPLUGIN_TYPE ToolPlugin_Type { get; }
        bool IsSupported_OpenFile(string filePath);
        bool IsSupported_Connect(CONNECTION_TYPE connType);

        bool OpenFile(string filePath, out UserControl mainUI);
        bool Connect(IConnectedDeviceInfo connDevInfo);

        void Close();
    }

    public enum TOOLPLUGIN_TYPE
    {
        UNKNOWN,
        QACT,
        OBPM
    }
}
