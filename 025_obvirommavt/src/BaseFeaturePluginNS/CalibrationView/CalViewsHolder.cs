using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;

using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.FeaturePlugin;

using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
  /// <summary>
  /// Holds the single/multiple calibration views as an array of ICalViewController instances
  /// This object is then returned to the host through IFeaturePlugin.GetCalibrationView() API
  /// </summary>
  public class CalViewsHolder : IConfigurableCalViewsHolder, IWinformSpecViewHolder
  {
    private string _moduleName = null;
    CalViewsTabControl _calViewsTabControl = null;
    List<ICalViewController> _calViewControllersList = null;
    List<uint> _batchCopyAllowedPIdList = null;
    CopyModuleDataDelegate _fpCopyModuleData = null;
    /// <summary>
    /// Status only moves within this class: host data pushes set CVS_INITIALIZED, a failing
    /// controller sets CVS_INVALID_DATA, an edit sets CVS_UNSAVED_DATA, and SetDataComplete resets
    /// it to CVS_INITIALIZED.
    /// </summary>
    CALVIEW_STATUS _calViewStatus = CALVIEW_STATUS.CVS_UNINITIALIZED;
    /// <summary>
    /// Raised while host data is being pushed into the views. It mutes the data-modified and
    /// tab-selection events, so host data being loaded is not reported back to the host as a user
    /// edit.
    /// </summary>
    bool _ignoreDataModifiedEvents = false;

    /// <summary>
    /// Name of the module whose view controllers are held here
    /// </summary>
    public string ModuleName
    {
      get { return _moduleName; }
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="moduleName"></param>
    /// <param name="batchCopyAllowedPIdList">List of PIDs which can be batch copied</param>
    /// <param name="fpCopyModuleData">Function pointer in module plugin which will be invoked to do batch copy</param>
    public CalViewsHolder(string moduleName, IList<uint> batchCopyAllowedPIdList,
      CopyModuleDataDelegate fpCopyModuleData)
    {
      // The caller's list is copied, so later changes to it do not affect this holder. It must not
      // be null, because the List constructor throws on null.
      _batchCopyAllowedPIdList = new List<uint>(batchCopyAllowedPIdList);
      _fpCopyModuleData = fpCopyModuleData;

      _moduleName = moduleName;
      _calViewsTabControl = new CalViewsTabControl();
      // These two subscriptions are removed again in Dispose.
      _calViewsTabControl.CalViewSelectionChanged += CalViewSelectionChanged;
      _calViewsTabControl.HelpRequested += HelpRequested;
      _calViewControllersList = new List<ICalViewController>();
    }

    private void HelpRequested(string keyword)
    {
      if (OnHelpRequested != null)
      {
        // A null or empty keyword asks for help on the whole module. Otherwise the module name is
        // used as a prefix, so module "M" and keyword "k" give "M.k".
        if (keyword != null && keyword != "")
        {
          OnHelpRequested(ModuleName + "." + keyword);
        }
        else
        {
          OnHelpRequested(ModuleName);
        }
      }
    }

    void CalViewSelectionChanged(object sender, CalViewTabSelectionChangedEventArgs e)
    {
      // Selection changes that happen during a payload push are dropped for the same reason as
      // data-modified events.
      if (!_ignoreDataModifiedEvents)
      {
        if (OnCalViewTabSelectionChanged != null)
        {
          OnCalViewTabSelectionChanged(this, e);
        }
      }
    }

    /// <summary>
    /// Invoked when a view controller reports modified calibration data. Marks the
    /// holder as having unsaved data and forwards the event
    /// </summary>
    /// <param name="calViewController">View controller whose data was modified</param>
    /// <param name="interfaceIdToPayloadMap">Modified payloads</param>
    void calViewController_OnCalibrationDataModified(ICalViewController calViewController, Dictionary<uint, byte[]> interfaceIdToPayloadMap)
    {
      if (!_ignoreDataModifiedEvents)
      {
        // Status is set before the event is forwarded, so a handler that calls
        // GetCalibrationViewStatus already sees unsaved data.
        _calViewStatus = CALVIEW_STATUS.CVS_UNSAVED_DATA;
        if (OnCalibrationDataModified != null)
        {
          OnCalibrationDataModified(this, calViewController, interfaceIdToPayloadMap);
        }
      }
    }

    /// <summary>
    /// Add a calibration view controller into tc internal list, as well as UI
    /// </summary>
    /// <param name="calViewController">View controller instance</param>
    /// <param name="headerText">Header text for the new TabItem </param>
    public void AddView(ICalViewController calViewController, String headerText)
    {
      // This subscription is removed again in ClearAllViews. AddTab also selects the new tab.
      calViewController.OnCalibrationDataModified += calViewController_OnCalibrationDataModified;
      _calViewControllersList.Add(calViewController);

      _calViewsTabControl.AddTab(headerText, calViewController);
    }

    /// <summary>
    /// Removes and disposes all calibration view controllers in the holder
    /// </summary>
    public void ClearAllViews()
    {
      // Each controller is unsubscribed before it is disposed, so events raised while disposing
      // are not forwarded to the host.
      _calViewControllersList.ForEach(delegate(ICalViewController item)
          {
            item.OnCalibrationDataModified -= calViewController_OnCalibrationDataModified;
            item.Dispose();
          });
      _calViewControllersList.Clear();
      // The tab items are cleared last. Until then they still host the views of the controllers
      // disposed above.
      _calViewsTabControl.tabControl.Items.Clear();
    }

    /// <summary>
    /// Sets error message in the view. If this is set, the complete visible contents of the
    /// view control are removed and the errorMessage is displayed 
    /// </summary>
    /// <param name="errorMsg"></param>
    public void SetErrorMessage(String errorMsg)
    {
      _calViewsTabControl.ErrorMsg = errorMsg;
    }

    /// <summary>
    /// Updates the notification stack to provide a visualization of notifications 
    /// in the utilities
    /// </summary>
    /// <param name="notificationName"></param>
    /// <param name="opcode"></param>
    /// <param name="msg"></param>
    public void Notification(String notificationName, UtilityLib.Tokens.NOTIFICAION_OP opcode, String msg = "")
    {
      _calViewsTabControl.ModifyNotificationStack(opcode, notificationName, msg);
    }

    /// <summary>
    /// Get the view controller of the tab currently selected 
    /// </summary>
    /// <returns>ICalViewController instance</returns>
    public ICalViewController GetSelectedCalViewController()
    {
      // Returns null when the selected tab is not a CalViewTabItem.
      return _calViewsTabControl.GetSelectedCalView();
    }

    /// <summary>
    /// Get the CalViewControllersList
    /// </summary>
    public System.Collections.ObjectModel.ReadOnlyCollection<ICalViewController> CalViewControllersList
    {
      get
      {
        // This is a read-only wrapper over the live list, so it reflects later AddView and
        // ClearAllViews calls.
        return _calViewControllersList.AsReadOnly();
      }
    }

    /// <summary>
    /// Returns the view contained within this holder
    /// </summary>
    /// <returns></returns>
    public Control GetCalibrationView()
    {
      return _calViewsTabControl;
    }

    /// <summary>
    /// Sets the help button visibility
    /// </summary>
    public void SetHelpButtonVisibility(Visibility visibility)
    {
        _calViewsTabControl.HelpButtonVisibility = visibility;
    }

    /// <summary>
    /// This function will update the payload data from FP host to all the calibration view controllers present in this holder
    /// </summary>
    /// <param name="moduleData"></param>
    /// <returns></returns>
    /// <remarks> This function calls UpdatePayloadToView on all view controllers</remarks>
    public FPResult UpdatePayloadToView(IModuleData moduleData)
    {
      Dictionary<uint, byte[]> interfaceIdToPayloadMap;
      moduleData.GetAllPIDData(out interfaceIdToPayloadMap);

      FPResult fpResult = new FPResult();

      // New host data replaces any unsaved edits, so status restarts at CVS_INITIALIZED. Every
      // controller is still updated after a failure. The result holds the last failure, not the
      // first.
      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      _ignoreDataModifiedEvents = true;

      foreach (ICalViewController calViewController in _calViewControllersList)
      {
        FPResult calViewControllerResult = calViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
        if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
        {
          fpResult = calViewControllerResult;
          _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
        }
      }
      _ignoreDataModifiedEvents = false;

      return fpResult;
    }

    /// <summary>
    /// Update module definition and payload to view. To be called to update the view before
    /// GetCalibrationView is called from set data
    /// </summary>
    /// <param name="moduleDefinition">Current module definition</param>
    /// <param name="moduleData"></param>
    /// <returns></returns>
    public FPResult UpdatePayloadToView(IModuleDefinition moduleDefinition, IModuleData moduleData)
    {
      Dictionary<uint, byte[]> interfaceIdToPayloadMap;
      moduleData.GetAllPIDData(out interfaceIdToPayloadMap);

      FPResult fpResult = new FPResult();

      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      _ignoreDataModifiedEvents = true;

      foreach (ICalViewController calViewController in _calViewControllersList)
      {
        // Configurable controllers also receive the module definition. All other controllers get
        // only the payload, as in the single-argument overload.
        if (calViewController is IConfigurableCalViewController)
        {
          IConfigurableCalViewController icalViewController = calViewController as IConfigurableCalViewController;
          FPResult calViewControllerResult = icalViewController.UpdatePayloadToView(moduleDefinition, interfaceIdToPayloadMap);
          if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
          {
            fpResult = calViewControllerResult;
            _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
          }
        }
        else
        {
          FPResult calViewControllerResult = calViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
          if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
          {
            fpResult = calViewControllerResult;
            _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
          }
        }
      }
      _ignoreDataModifiedEvents = false;

      return fpResult;
    }

    /// <summary>
    /// This function will refresh the payload data from FP host to all the calibration view controllers present in this holder
    /// </summary>
    /// <param name="moduleData"></param>
    /// <returns></returns>
    /// <remarks> Configurable view controllers are refreshed, all others get UpdatePayloadToView</remarks>
    public FPResult RefreshPayloadToView(IModuleData moduleData)
    {
      Dictionary<uint, byte[]> interfaceIdToPayloadMap;
      moduleData.GetAllPIDData(out interfaceIdToPayloadMap);

      FPResult fpResult = new FPResult();

      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      _ignoreDataModifiedEvents = true;

      foreach (ICalViewController calViewController in _calViewControllersList)
      {
        // Only configurable controllers get a refresh. The others get a full UpdatePayloadToView.
        if (calViewController is IConfigurableCalViewController)
        {
          IConfigurableCalViewController icalViewController = calViewController as IConfigurableCalViewController;
          FPResult calViewControllerResult = icalViewController.RefreshPayloadToView(interfaceIdToPayloadMap);
          if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
          {
            fpResult = calViewControllerResult;
            _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
          }
        }
        else
        {
          FPResult calViewControllerResult = calViewController.UpdatePayloadToView(interfaceIdToPayloadMap);
          if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
          {
            fpResult = calViewControllerResult;
            _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
          }
        }
      }
      _ignoreDataModifiedEvents = false;

      return fpResult;
    }

    /// <summary>
    /// Update module definition to view
    /// </summary>
    /// <param name="moduleDefinition">Current module definition</param>
    /// <returns></returns>
    public FPResult UpdateModuleDefinitionToView(IModuleDefinition moduleDefinition)
    {
      FPResult fpResult = new FPResult();

      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      _ignoreDataModifiedEvents = true;

      // Controllers that are not configurable are skipped. Status is still reset to
      // CVS_INITIALIZED even though no payload is pushed.
      foreach (ICalViewController calViewController in _calViewControllersList)
      {
        if (calViewController is IConfigurableCalViewController)
        {
          IConfigurableCalViewController icalViewController = calViewController as IConfigurableCalViewController;
          FPResult calViewControllerResult = icalViewController.UpdateModuleDefinitionToView(moduleDefinition);
          if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
          {
            fpResult = calViewControllerResult;
            _calViewStatus = CALVIEW_STATUS.CVS_INVALID_DATA;
          }
        }
      }
      _ignoreDataModifiedEvents = false;

      return fpResult;
    }

    /// <summary>
    /// Gets the calibration data for the current tab and makes IModuleData out of it, together
    /// with the UI persist data of the currently selected view controller
    /// </summary>
    /// <param name="moduleData">Output. Calibration data to be sent back to host from the currently 
    /// selected tab controller</param>
    /// <returns></returns>
    public FPResult GetPayloadFromView(out IModuleData moduleData)
    {
      Dictionary<uint, byte[]> interfaceIdToPayloadMap;
      // Only the selected tab's payload is returned, not the merged data of all tabs.
      FPResult fpResult = GetSelectedCalViewController().GetPayloadFromView(out interfaceIdToPayloadMap);
      if (fpResult.Code == FPResult.ERROR_CODE.SUCCESS)
      {
        moduleData = new ModuleData(interfaceIdToPayloadMap);
        byte[] calViewUIPersistData = null;
        FPResult fpRes = GetSelectedCalViewController().GetUIPersistData(out calViewUIPersistData);
        // Failing to get UI persist data does not fail this call. The module data is then returned
        // without it.
        if (fpRes.Code == FPResult.ERROR_CODE.SUCCESS)
        {
          moduleData.SetCalViewUIPersistData(calViewUIPersistData);
        }
      }
      else
        moduleData = null;
      return fpResult;
    }

    /// <summary>
    /// Returns the collection status of all the view controllers contained in this holder. If 
    /// any one of the view controllers report a value which is more than current _calViewStatus,
    /// the viewStatus is updated. The return value is thus the maximum value of view statuses reported by
    /// each view controller
    /// </summary>
    /// <param name="viewStatus">Output. The collection status of view controllers of this calibration holder</param>
    /// <returns></returns>
    public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
    {
      FPResult fpResult = new FPResult();
      // Starts from the holder's own status, so the controllers can raise the result but never
      // lower it. This relies on the numeric order of CALVIEW_STATUS.
      viewStatus= _calViewStatus;

      foreach (ICalViewController calViewController in _calViewControllersList)
      {
        CALVIEW_STATUS calViewStatus;
        FPResult calViewControllerResult = calViewController.GetCalibrationViewStatus(out calViewStatus);
        if (calViewControllerResult.Code != FPResult.ERROR_CODE.SUCCESS)
        {
          // When a controller fails, its status is ignored and its result is returned. With
          // several failures the last one wins.
          fpResult = calViewControllerResult;
        }
        else if (calViewStatus > viewStatus)
        {
          viewStatus = calViewStatus;
        }
      }

      return fpResult;
    }

    /// <summary>
    /// Event fired when calibration data is modified 
    /// </summary>
    public event Action<ICalViewsHolder, ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;

    /// <summary>
    /// Event fired when the a different calibration tab is active 
    /// </summary>
    public event Action<ICalViewsHolder, CalViewTabSelectionChangedEventArgs> OnCalViewTabSelectionChanged;

    /// <summary>
    /// Event fired when Help is requested
    /// </summary>
    public event Action<String> OnHelpRequested;

    /// <summary>
    /// Sets the result of SetData (CALVIEW_STATUS) to each of the ICalViewControllers
    /// Calls ICalViewController.SetDataComplete
    /// </summary>
    /// <param name="isSetDataSuccess"></param>
    /// <param name="errorMsg"></param>
    /// <returns></returns>
    public FPResult SetDataComplete(bool isSetDataSuccess, string errorMsg)
    {
      // Every controller is told, and status returns to CVS_INITIALIZED whatever the outcome of
      // SetData was.
      _calViewControllersList.ForEach(delegate(ICalViewController item)
      {
        item.SetDataComplete();
      });
      _calViewStatus = CALVIEW_STATUS.CVS_INITIALIZED;
      return new FPResult();
    }

    /// <summary>
    /// Returns the selected indice. Used to make back up data for the entire module
    /// if the notion of multiple indices exist. The holder of the set of indices should
    /// implement the logic of returning the selected index. Only the entity which is aware
    /// of what exactly is an index knows about the same
    /// </summary>
    /// <param name="selectedIndice">Output currently selected indice</param>
    /// <returns></returns>
    public FPResult GetSelectedIndiceInfo(out uint selectedIndice)
    {
      // This holder has no notion of indices, so it always reports an error with index 0.
      selectedIndice = 0;
      return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN,
        "Selected Indice Information is not present here");
    }

    /// <summary>
    /// Returns the list of PIDs which are allowed for batch copy
    /// </summary>
    /// <param name="pidList">List of pids supported for batch copy</param>
    /// <returns></returns>
    public FPResult GetBatchCopyAllowedPIDList(out List<uint> pidList)
    {
      // Hands out the internal list rather than a copy. Changes the caller makes show up in later
      // calls.
      pidList = _batchCopyAllowedPIdList;
      return new FPResult();
    }

    /// <summary>
    /// Returns the function pointer to the function to be invoked for batchcopy.
    /// </summary>
    /// <param name="fpCopyModuleData">Output - function pointer to the function to be invoked for batchcopy</param>
    /// <returns></returns>
    public FPResult GetBatchCopyFunctionPointer(out CopyModuleDataDelegate fpCopyModuleData)
    {
      fpCopyModuleData = _fpCopyModuleData;
      return new FPResult();
    }

    /// <summary>
    /// Detaches from the tab control and clears all calViewControllers
    /// </summary>
    /// <returns></returns>
    public FPResult Dispose()
    {
      // Handlers are detached before the views are cleared, so removing tabs does not reach the
      // host through these handlers.
      _calViewsTabControl.HelpRequested -= HelpRequested;
      _calViewsTabControl.CalViewSelectionChanged -= CalViewSelectionChanged;
      ClearAllViews();
      return new FPResult();
    }

    /// <summary>
    /// Clears help requested mode on the view
    /// </summary>
    public void ClearHelpRequestedFlag()
    {
      _calViewsTabControl.ClearHelpRequestedFlag();
    }

    public void RaiseHelpRequestedEvent(String keyword)
    {
        // Goes through the same module-name prefixing as help requested from the tab control.
        HelpRequested(keyword);
    }
  }
}
