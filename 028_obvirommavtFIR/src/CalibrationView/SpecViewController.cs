/*
 * Adapts a WinForms FirSpecView to the host's calibration-view controller contract, hosting it
 * inside a WPF FIRSpecViewHolder through its winFormHost. Payloads come in through
 * UpdatePayloadToView and go out through GetPayloadFromView, and each direction passes through the
 * spec view's interface data. Edits in the view raise NotifyValuesChanged, which this class turns
 * into OnCalibrationDataModified carrying a freshly parsed payload map. Every member other than
 * the constructor dereferences the spec view or its holder, so they depend on the constructor
 * having wired both.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using System.Xml;
using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using System.Windows.Forms;
using obviro.mm.avt.IIRCustomControls;

namespace obviro.mm.avt.FIR.CalibrationView
{
   //This class is used as a view-model and interacts with the UI. 
   class SpecViewController : ICalViewController
   {
      #region Constant And Variables
      /// <summary>
      /// Parsed from the spec-view interface definitions resource when the controller is
      /// constructed.
      /// </summary>
      private XmlDocument _specViewInterfaceXmlDoc;
      private FirSpecView _FIRspecView;
      private FIR.Views.FIRSpecViewHolder _FIRSpecViewHolder;
      #endregion Constants And Variables

      #region public
      /// <summary>
      /// Raised with this controller and the payload map parsed after an edit; that map can be
      /// null, since ParseAndGetPayload is checked for null elsewhere.
      /// </summary>
      public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

      public System.Windows.Controls.Control GetCalibrationView()
      {
         return _FIRSpecViewHolder;
      }

      public string GetHelpKeywordAtPoint(int x, int y)
      {
         // No context help is offered, so every point yields an empty keyword.
         return "";
      }

      public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
      {
         // A false return becomes an error result; otherwise a default-constructed FPResult is
         // returned.
         bool retVal = _FIRspecView.UpdateInterfaceDefAndPayloadToSpecView(interfaceIdToPayloadMap);
         if (!retVal)
            return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to Update View with the given payload");

         return new FPResult();
      }


      public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
      {
         // Control values are first copied into the interface data so that the parsed payload
         // reflects current edits.
         _FIRspecView.UpdateInterfaceDataFromSpecView();
         PID_DataMap = _FIRspecView.ParseAndGetPayload();
         if (PID_DataMap != null)
            return new FPResult();

         return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Unable to get payload from the View");
      }


      public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
      {
         // Only two statuses are reported: unsaved data when the view is modified, otherwise
         // initialized.
         if (_FIRspecView.IsDataModified)
            viewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
         else
            viewStatus = CALVIEW_STATUS.CVS_INITIALIZED;

         return new FPResult();
      }


      public void SetDataComplete()
      {
         _FIRspecView.SetDataComplete();
      }


      public void Dispose()
      {
         // The host is set to null after disposal, so a repeated call skips disposing it again.
         _FIRspecView.Dispose();
         if (_FIRSpecViewHolder.winFormHost != null)
         {
            _FIRSpecViewHolder.winFormHost.Dispose();
            _FIRSpecViewHolder.winFormHost = null;
         }
      }

      public FPResult GetUIPersistData(out byte[] uiPersistData)
      {
          // UI persistence is not provided, so this always returns an error with null data.
          FPResult retVal = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "");
          uiPersistData = null;
          return retVal;
      }
      #endregion Public

      #region private
      public SpecViewController(Utils utilsInstance, Dictionary<uint, XmlNode> interfaceIdToDefMap, IWinformSpecViewHolder winformSpecViewHolder, string moduleName, CALIBRATION_MODE calMode, Dictionary<CALTABLE_INDEX, uint> indices, Dictionary<uint, byte[]> PID_DataMap)
      {
         _specViewInterfaceXmlDoc = new XmlDocument();
         _specViewInterfaceXmlDoc.LoadXml(Resources.SpecViewInterfaceDefinitions);

         _FIRspecView = new FirSpecView(interfaceIdToDefMap, utilsInstance, winformSpecViewHolder, moduleName);
         // The view is initialized with the mode and indices before its change event is hooked and
         // before it is placed in the host.
         _FIRspecView.Initialize(calMode, indices);
         _FIRspecView.NotifyValuesChanged += new ValuesChanged(_FIRspecView_OnCalibrationDataModified);

         _FIRSpecViewHolder = new FIR.Views.FIRSpecViewHolder();
         // The WinForms view becomes the child of the WPF holder's host, and that holder is what
         // GetCalibrationView returns.
         _FIRSpecViewHolder.winFormHost.Child = _FIRspecView;
      }

      private void _FIRspecView_OnCalibrationDataModified()
      {
         // This follows the same copy-then-parse sequence as GetPayloadFromView, and the null
         // check skips raising the event when nothing is subscribed.
         _FIRspecView.UpdateInterfaceDataFromSpecView();
         Dictionary<uint, byte[]> PID_DataMap = _FIRspecView.ParseAndGetPayload();
         if (OnCalibrationDataModified != null)
            OnCalibrationDataModified(this, PID_DataMap);
      }
      #endregion Private
   }
}
