/*
 * Connects calibration payloads, keyed by numeric interface ID, with a GenericTreeView that
 * displays them. Incoming payloads are paired with XML interface definitions by
 * MergeDefinitionsAndPayload, and that pairing is passed to the tree view. IDs that have no
 * definition get a synthesized byte-array definition. Edits in the tree view come back through its
 * DataModified and InvalidData events. These set the two flags read by GetCalibrationViewStatus,
 * and outside programmatic loads they re-read the payload and raise OnCalibrationDataModified.
 * Dispose detaches the handlers that the constructor attaches.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.GenericControls.GenericTreeView;
using System.Xml;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.Diagnostics.Logging;
using FPResult = obviro.mm.avt.FeaturePlugin.FPResult;
using FPResultType = obviro.mm.avt.FeaturePlugin.FPResult.RESULT_TYPE;
using FPErrorCode = obviro.mm.avt.FeaturePlugin.FPResult.ERROR_CODE;

namespace obviro.mm.avt.BaseFeaturePluginNS.CalibrationView
{
  public class GenericCalViewController:ICalViewController
  {
    private string _moduleName;
    /// <summary>
    /// Set from the tree view's InvalidData event and cleared only when a whole view XML is loaded;
    /// it takes precedence over _isDataModified in the reported status.
    /// </summary>
    private bool _isInvalidDataPresent;
    private bool _isDataModified;
    private ILogger _logger;
    private GenericTreeView _genericTreeView;
    private TREE_VIEW_TYPE _treeViewType;
    /// <summary>
    /// True only while this controller itself pushes data into the tree view, so DataModified
    /// events raised by that load are not forwarded as user edits.
    /// </summary>
    private bool _ignoreDataModifiedEvents;
    private Dictionary<UInt32, XmlNode> _interfaceIdToDefMap;

    /// <summary>
    /// Shared by all instances and used only to create the synthesized definition elements, which
    /// are never appended to it.
    /// </summary>
    private static XmlDocument _xmlDoc = new XmlDocument() ;
    
    public event Action<ICalViewController, Dictionary<UInt32, Byte[]>> OnCalibrationDataModified;

    public System.Windows.Controls.Control GetCalibrationView()
    {
      return _genericTreeView;
    }
    public string GetHelpKeywordAtPoint(int x,int y)
    {
        return _genericTreeView.GetHelpKeywordAtPoint(x, y);
    }
    public FPResult UpdatePayloadToView(Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap)
    {
      Dictionary<XmlNode,Byte[]> interfaceDefToPayloadMap;
      IList<uint> unknownInterfaceIds;
      MergeDefinitionsAndPayload(_interfaceIdToDefMap, interfaceIdToPayloadMap, out interfaceDefToPayloadMap, out unknownInterfaceIds);
      // The flag wraps the load so change notifications caused by it are not echoed back; the
      // modified flag is cleared afterwards because the handler still sets it while ignoring.
      _ignoreDataModifiedEvents = true;
      _genericTreeView.ParseAndUpdateGenericView(interfaceDefToPayloadMap, _moduleName, _treeViewType);
      _ignoreDataModifiedEvents = false;
      _isDataModified = false;
      // Unknown IDs produce a WARNING whose error code is still SUCCESS, since their data was
      // displayed anyway.
      if (unknownInterfaceIds != null && unknownInterfaceIds.Count > 0)
      {
          return new FPResult(FPResultType.WARNING, FPErrorCode.SUCCESS,"There are some unknown Interfaces");
      }
      return new FPResult();
    }
    public FPResult UpdatePayloadToView(XmlNode dataViewXml)
    {
      _ignoreDataModifiedEvents = true;
      _genericTreeView.UpdateGenericView(dataViewXml, _treeViewType);
      _ignoreDataModifiedEvents = false;
      _isDataModified = false;
      // Unlike the payload-map overload, this overload also clears the invalid-data flag.
      _isInvalidDataPresent = false;
      return new FPResult();
    }
    public FPResult GetPayloadFromView(out Dictionary<UInt32, Byte[]> PID_DataMap)
    {
      PID_DataMap = _genericTreeView.ParseAndGetPayload();
      return new FPResult();
    }
    public FPResult GetCalibrationViewStatus(out obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS viewStatus)
    {
      // Invalid data outranks unsaved changes: with both flags true the status is
      // CVS_INVALID_DATA.
      if (_isInvalidDataPresent == true)
      {
        viewStatus = obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_INVALID_DATA;
      }
      else if (_isDataModified == true)
      {
        viewStatus = obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_UNSAVED_DATA;
      }
      else
      {
        viewStatus = obviro.mm.avt.FeaturePluginHost.CALVIEW_STATUS.CVS_INITIALIZED;
      }
      return new FPResult();
    }
    public void SetDataComplete()
    {
      _genericTreeView.SetDataComplete();
      _isDataModified = false;
    }
    public FPResult GetUIPersistData(out byte[] uiPersistData)
    {
      FPResult fpResult = new FPResult(FPResult.RESULT_TYPE.ERROR,FPResult.ERROR_CODE.UNKOWN,"");
      uiPersistData = null;
      return fpResult;
    }
    public void Dispose()
    {
      _genericTreeView.InvalidData -= _genericTreeView_InvalidData;
      _genericTreeView.DataModified -= _genericTreeView_DataModified;
    }
    public void AddGroup(string groupName)
    {
      _genericTreeView.AddGroup(groupName);
    }
    public void RemoveGroup(string groupName)
    {
      _genericTreeView.RemoveGroup(groupName);
    }
    public GenericCalViewController(Dictionary<UInt32,XmlNode> interfaceIdToDefMap, string moduleName, Utils utilsInstance, TREE_VIEW_TYPE treeViewType)
    {
      _logger = Logger.Instance;
      _interfaceIdToDefMap = interfaceIdToDefMap;
      _moduleName = moduleName;
      _treeViewType = treeViewType;
      _genericTreeView = new GenericTreeView(utilsInstance);
      _isDataModified = false;
      _isInvalidDataPresent = false;
      _genericTreeView.DataModified += _genericTreeView_DataModified;
      _genericTreeView.InvalidData += _genericTreeView_InvalidData;
    }
    public GenericCalViewController(Dictionary<UInt32,XmlNode> interfaceIdToDefMap, string moduleName, Utils utilsInstance)
      : this(interfaceIdToDefMap, moduleName, utilsInstance, TREE_VIEW_TYPE.DATA)
    { 
    }
    /// <summary>
    /// Payload IDs missing from the definitions get a synthesized definition and are listed as
    /// unknown, definitions with a payload are paired with it, and definitions without one are left
    /// out. Example: definitions {1, 2} and payloads {2, 3} give entries for 3 (synthesized) and 2,
    /// with unknown IDs [3].
    /// </summary>
    public static void MergeDefinitionsAndPayload(Dictionary<UInt32, XmlNode> interfaceIdToDefMap, Dictionary<UInt32, Byte[]> interfaceIdToPayloadMap, out Dictionary<XmlNode, Byte[]> interfaceDefToPayloadMap, out IList<UInt32> unknownInterfaceIds)
    {
      interfaceDefToPayloadMap = new Dictionary<XmlNode,Byte[]>();
      List<UInt32> unknownInterfaces = new List<UInt32>();
      foreach (UInt32 interfaceId in interfaceIdToPayloadMap.Keys)
      {
          if (!interfaceIdToDefMap.ContainsKey(interfaceId))
          {
              unknownInterfaces.Add(interfaceId);
              interfaceDefToPayloadMap.Add(GetUnknownInterfaceDefinition(interfaceId), interfaceIdToPayloadMap[interfaceId]);
              Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "GenericCalViewController", "Unable to Get Interface Definition for Interface Id = " + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
          }
      }
      foreach (UInt32 interfaceId in interfaceIdToDefMap.Keys)
      {
        if (interfaceIdToPayloadMap.ContainsKey(interfaceId))
        {
          interfaceDefToPayloadMap.Add(interfaceIdToDefMap[interfaceId],interfaceIdToPayloadMap[interfaceId]);
        }
      }
      unknownInterfaceIds = unknownInterfaces;
    }

    /// <summary>
    /// Builds an INTERFACE element holding one byteArray CONFIG_ELEMENT that skips validation and
    /// appears in the basic view, so an undefined payload is still shown as raw bytes; a new
    /// element per call keeps the merged map's keys distinct.
    /// </summary>
    private static XmlNode GetUnknownInterfaceDefinition(UInt32 interfaceId)
    {

        XmlElement xmlInterface = _xmlDoc.CreateElement("INTERFACE");

        xmlInterface.SetAttribute("I_id", UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(interfaceId));
        xmlInterface.SetAttribute("name", "Unknow_Interface_" + UtilityLib.ConverterUtility.ConverterUtils.ConvertIDUInt32ToStr(interfaceId));

        XmlElement configElement = _xmlDoc.CreateElement("CONFIG_ELEMENT");

        configElement.SetAttribute("type", "byteArray");
        configElement.SetAttribute("name", "UnusedName");
        configElement.SetAttribute("ignoreValidation", true.ToString());
        configElement.SetAttribute("inBasicView", true.ToString());
        xmlInterface.AppendChild(configElement);
        return xmlInterface;
    }

    void _genericTreeView_InvalidData(bool isValidData)
    {
      // The event reports validity, so the flag stores its negation.
      _isInvalidDataPresent = !isValidData;
    }

    void _genericTreeView_DataModified()
    {
      // Set even during programmatic loads; the load methods reset it once they finish.
      _isDataModified = true;
      if (!_ignoreDataModifiedEvents)
      {
        Dictionary<UInt32, Byte[]> dictionary;
        FPResult fpResult = GetPayloadFromView(out dictionary);
        // Listeners are notified only when reading the payload back reports SUCCESS.
        if (fpResult.Code == obviro.mm.avt.FeaturePlugin.FPResult.ERROR_CODE.SUCCESS)
        {
          OnCalibrationDataModified(this, dictionary);
        }
      }
    }
  }
}
