/*
 * Chooses a tool plugin for a file path or a connection type by trying an OBPM plugin, then a QACT
 * plugin; the first that reports support is returned.
 */
using obviro.mm.avt.QACT.ToolPlugin_Framework;
using obviro.mm.avt.QACT.ConnectionManager;

namespace Launcher
{
	static class ToolPluginManager
	{
		public static bool GetToolPlugin_Offline(string filePath, out BaseToolPlugin toolPlugin)
		{
			toolPlugin = null;

			// If both plugins accept the file, the OBPM one wins because it is asked first.
			OBPMLib.OBPMToolPlugin tp = new OBPMLib.OBPMToolPlugin();
			if (tp.IsSupported_OpenFile(filePath))
			{
				toolPlugin = tp;
				return true;
			}

			QACTLib.QACTToolPlugin qactPlugin = new QACTLib.QACTToolPlugin();
			if (qactPlugin.IsSupported_OpenFile(filePath))
			{
				toolPlugin = qactPlugin;
				return true;
			}


			return false;
		}

		/// <summary>
		/// Same order as the offline lookup; false leaves toolPlugin null.
		/// </summary>
		public static bool GetToolPlugin_Online(CONNECTION_TYPE connType, out BaseToolPlugin toolPlugin)
		{
			toolPlugin = null;

			OBPMLib.OBPMToolPlugin tp = new OBPMLib.OBPMToolPlugin();
			if (tp.IsSupported_Connect(connType))
			{
				toolPlugin = tp;
				return true;
			}

			QACTLib.QACTToolPlugin qactPlugin = new QACTLib.QACTToolPlugin();
			if (qactPlugin.IsSupported_Connect(connType))
			{
				toolPlugin = qactPlugin;
				return true;
			}


			return false;
		}
	}
}
