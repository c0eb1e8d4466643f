/*
 * Describes a calibration view working on maps from uint interface ID to byte-array payload,
 * passed in through UpdatePayloadToView, read out through GetPayloadFromView and reported by the
 * OnCalibrationDataModified event together with the sending controller.
 */
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
    public interface ICalViewController
    {
        event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

        Control GetCalibrationView();

        string GetHelpKeywordAtPoint(int x, int y);

        FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap);

        FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap);

        FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus);

        void SetDataComplete();

        void Dispose();

        FPResult GetUIPersistData(out byte[] uiPersistDataBytes);
    }
}
