/*
 * Container contract for several calibration views: AddView takes an ICalViewController with a
 * header text, CalViewControllersList and GetSelectedCalViewController expose the controllers, and
 * events report tab changes, data changes and help requests. It also serves as an ICalViewControl
 * and carries the help-flag calls of IWinformSpecViewHolder.
 */
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using static obviro.mm.avt.UtilityLib.Tokens;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public interface ICalViewsHolder : ICalViewControl, IWinformSpecViewHolder
    {
        event Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs> OnCalViewTabSelectionChanged;
        /// <summary>
        /// Passes on the holder as well as the controller whose payload map changed, so one handler
        /// can serve several holders.
        /// </summary>
        event Action<ICalViewsHolder, ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        event Action<string> OnHelpRequested;

        string ModuleName { get; }

        void SetErrorMessage(string errorMsg);

        void Notification(string notificationName, NOTIFICAION_OP opcode, string msg = "");

        void AddView(ICalViewController calViewController, string headerText);

        void ClearAllViews();

        System.Collections.ObjectModel.ReadOnlyCollection<ICalViewController> CalViewControllersList { get; }

        void SetHelpButtonVisibility(Visibility visibility);

        ICalViewController GetSelectedCalViewController();
    }
}
