/*
 * Wraps a GenericCalViewController so that one interface, SPEC_VIEW_INTERFACE_ID, is shown in a
 * rearranged "spec view" byte layout with its own XML definition. The definition is swapped in the
 * constructor, where the generic controller is created with a copy of the definition map. On the
 * way in, UpdatePayloadToView copies the payload map and rearranges that interface's bytes before
 * handing the map over. On the way out, GetPayloadFromView and the data-modified event restore the
 * actual layout in the generic controller's map. Every other member simply forwards to the generic
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

using obviro.mm.avt.BaseFeaturePluginNS.CalibrationView;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.GenericControls.Utility;
using obviro.mm.avt.GenericControls.Utility.XmlParser;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.AVC_RVE_FeaturePlugin.CalibrationView
{
    /// <summary>
    /// Implements ICalViewController so the holder can treat it like any other calibration view.
    /// </summary>
    internal class SpecViewController : ICalViewController
    {
        /// <summary>
        /// The only interface whose definition and payload layout this class changes; all other
        /// entries pass through untouched.
        /// </summary>
        private const uint SPEC_VIEW_INTERFACE_ID = 69185;
        private const string VERSION_ATTRIBUTE = "version";

        /// <summary>
        /// Raised from the generic controller's modified event, after that map has been converted
        /// back to the actual layout.
        /// </summary>
        public event Action<ICalViewController, Dictionary<uint, byte[]>> OnCalibrationDataModified;
        /// <summary>
        /// Parsed once in the constructor from the SpecViewInterfaceDefinitions resource and then
        /// queried by UpdateInterfaceDefToSpecView.
        /// </summary>
        private XmlDocument _specViewInterfaceXmlDoc;

        /// <summary>
        /// Created in the constructor; owned by this object and disposed in Dispose.
        /// </summary>
        private GenericCalViewController _genericCalViewController;

        public Control GetCalibrationView()
        {
            return _genericCalViewController.GetCalibrationView();
        }

        public string GetHelpKeywordAtPoint(int x, int y)
        {
            return _genericCalViewController.GetHelpKeywordAtPoint(x, y);
        }

        /// <summary>
        /// Leaves the caller's dictionary unchanged: the conversion writes into a new map in which
        /// only the spec entry is replaced by a new array.
        /// </summary>
        public FPResult UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            Dictionary<uint, byte[]> interfaceIdToPayloadMapOut;
            this.UpdateInterfacePayloadToSpecView(interfaceIdToPayloadMap,
                                                          out interfaceIdToPayloadMapOut);
            return _genericCalViewController.UpdatePayloadToView(interfaceIdToPayloadMapOut);
        }

        /// <summary>
        /// Converts back only after a successful read. A successful read whose map lacks the spec
        /// interface id is turned into an INVALID_INPUT_DATA error, though PID_DataMap still holds
        /// the generic controller's data.
        /// </summary>
        public FPResult GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            FPResult result = _genericCalViewController.GetPayloadFromView(out PID_DataMap);
            if (result.Code == FPResult.ERROR_CODE.SUCCESS)
            {
                // Convert SpecView to Actual Payload
                if (false == UpdateSpecViewPayloadToActual(PID_DataMap))
                {
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA,
                        "Unable to Convert the Spec View Payload to Actual Payload");
                }
            }

            return result;
        }

        public FPResult GetCalibrationViewStatus(out CALVIEW_STATUS viewStatus)
        {
            return _genericCalViewController.GetCalibrationViewStatus(out viewStatus);
        }

        public void SetDataComplete()
        {
            _genericCalViewController.SetDataComplete();
        }

        /// <summary>
        /// Unsubscribes before disposing, so the generic controller keeps no reference back to this
        /// object.
        /// </summary>
        public void Dispose()
        {
            _genericCalViewController.OnCalibrationDataModified -= _genericCalViewController_OnCalibrationDataModified;
            _genericCalViewController.Dispose();
        }

        public FPResult GetUIPersistData(out byte[] uiPersistData)
        {
            FPResult result = new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "");
            uiPersistData = null;
            return result;
        }

        #region private members

        /// <summary>
        /// The XML resource must be loaded before UpdateInterfaceDefToSpecView runs, because that
        /// method queries _specViewInterfaceXmlDoc. The generic controller is then built from the
        /// copied map with the spec definition substituted.
        /// </summary>
        public SpecViewController(Dictionary<uint, XmlNode> interfaceIdToDefMap,
                                             string moduleName, Utils utilsInstance)
        {
            _specViewInterfaceXmlDoc = new XmlDocument();
            _specViewInterfaceXmlDoc.LoadXml(Resources.SpecViewInterfaceDefinitions);

            Dictionary<uint, XmlNode> interfaceIdToDefMapOut;
            this.UpdateInterfaceDefToSpecView(interfaceIdToDefMap,
                                                          out interfaceIdToDefMapOut);
            _genericCalViewController = new GenericCalViewController(interfaceIdToDefMapOut,
                                                                             moduleName,
                                                                             utilsInstance);
            _genericCalViewController.OnCalibrationDataModified +=
                _genericCalViewController_OnCalibrationDataModified;
        }

        /// <summary>
        /// Rewrites the spec entry in place, inside the map the generic controller passed, then
        /// forwards that same map with this object as the sender. If the entry is absent, the map
        /// goes through unchanged.
        /// </summary>
        void _genericCalViewController_OnCalibrationDataModified(
            ICalViewController calViewController,
            Dictionary<uint, byte[]> PID_DataMap)
        {
            this.UpdateSpecViewPayloadToActual(PID_DataMap);
            OnCalibrationDataModified(this, PID_DataMap);
        }

        /// <summary>
        /// Requires the definition node to carry a "version" attribute. Returns true only when the
        /// resource has an INTERFACE with the same I_id string and exactly that version; a
        /// different version string yields false.
        /// </summary>
        public static bool IsSpecViewSupported(
            Dictionary<uint, XmlNode> interfaceIdToDefMap)
        {
            if (interfaceIdToDefMap.ContainsKey(SPEC_VIEW_INTERFACE_ID))
            {
                uint interfaceId = SPEC_VIEW_INTERFACE_ID;
                string interfaceVersion =
                    interfaceIdToDefMap[interfaceId].Attributes[
                    VERSION_ATTRIBUTE].Value;
                string query = string.Format(
                   "INTERFACE_LIST/INTERFACE[@I_id='{0}' and @version='{1}']",
                    ConverterUtils.ConvertIDUInt32ToStr(interfaceId),
                    interfaceVersion);

                //if we can find the query in specviewinterfacedefinition .xml that means it is supported
                XmlDocument specViewInterfaceXmlDoc =
                            new XmlDocument();
                // Loads a fresh copy of the resource on each call, because a static method cannot
                // use the instance's _specViewInterfaceXmlDoc.
                specViewInterfaceXmlDoc.LoadXml(
                    AVC_RVE_FeaturePlugin.
                    Resources.SpecViewInterfaceDefinitions);
                XmlNode supportedInterfaceNode =
                    specViewInterfaceXmlDoc.SelectSingleNode(query);
                if (supportedInterfaceNode != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes a shallow copy of the map, so payload arrays are shared except the spec entry,
        /// which gets a newly built array.
        /// </summary>
        private void UpdateInterfacePayloadToSpecView(Dictionary<uint, byte[]> interfaceIdToPayloadMap,
            out Dictionary<uint, byte[]> interfaceIdToPayloadMapOut)
        {
            interfaceIdToPayloadMapOut =
                                new Dictionary<uint, byte[]>(interfaceIdToPayloadMap);
            if (interfaceIdToPayloadMap.ContainsKey(SPEC_VIEW_INTERFACE_ID))
            {
                uint interfaceId = SPEC_VIEW_INTERFACE_ID;
                interfaceIdToPayloadMapOut[interfaceId] =
                    SpecViewController.GetSpecViewPayloadFromActual(
                        interfaceIdToPayloadMap[interfaceId]);
            }
        }

        /// <summary>
        /// When no resource entry matches the id and version, the original definition stays in the
        /// copied map. FPCalibrationView creates this class only after IsSpecViewSupported found a
        /// match.
        /// </summary>
        private void UpdateInterfaceDefToSpecView(Dictionary<uint, XmlNode> interfaceIdToDefMap,
            out Dictionary<uint, XmlNode> interfaceIdToDefMapOut)
        {
            interfaceIdToDefMapOut =
                                new Dictionary<uint, XmlNode>(interfaceIdToDefMap);
            if (interfaceIdToDefMap.ContainsKey(SPEC_VIEW_INTERFACE_ID))
            {
                uint interfaceId = SPEC_VIEW_INTERFACE_ID;
                string interfaceVersion =
                    interfaceIdToDefMap[interfaceId].Attributes[
                    VERSION_ATTRIBUTE].Value;
                string query = string.Format(
                    "INTERFACE_LIST/INTERFACE[@I_id='{0}' and @version='{1}']",
                    ConverterUtils.ConvertIDUInt32ToStr(interfaceId),
                    interfaceVersion);
                XmlNode interfaceNode =
                        this._specViewInterfaceXmlDoc.SelectSingleNode(query);

                if (interfaceNode != null)
                {
                    interfaceIdToDefMapOut[interfaceId] = interfaceNode;
                }
            }
        }

        /// <summary>
        /// Modifies the given dictionary in place. It returns false, and changes nothing, when the
        /// spec interface id is not a key.
        /// </summary>
        private bool UpdateSpecViewPayloadToActual(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            if (interfaceIdToPayloadMap.ContainsKey(SPEC_VIEW_INTERFACE_ID))
            {
                interfaceIdToPayloadMap[SPEC_VIEW_INTERFACE_ID] =
                    SpecViewController.GetActualFromSpecViewPayload(
                        interfaceIdToPayloadMap[SPEC_VIEW_INTERFACE_ID]);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Needs a payload of at least 180 bytes, since Buffer.BlockCopy throws on a shorter array.
        /// Offsets 0–135 and 178–179 keep their positions, while 136–177 are reordered: for
        /// example, actual offset 170 lands at 136, and actual offset 136 moves to 142. Bytes past
        /// 179 are not copied, so they stay zero in the result.
        /// </summary>
        private static byte[] GetSpecViewPayloadFromActual(byte[] payload)
        {
            byte[] specViewPayload = new byte[payload.Length];

            Buffer.BlockCopy(payload, 0, specViewPayload, 0, 128);
            Buffer.BlockCopy(payload, 128, specViewPayload, 128, 8);

            // Each copy names the source offset first and the destination offset second; the four
            // moved blocks (6, 12, 2 and 22 bytes) exactly fill offsets 136–177.
            Buffer.BlockCopy(payload, 170, specViewPayload, 136, 6);
            
            Buffer.BlockCopy(payload, 136, specViewPayload, 142, 12);
            
            Buffer.BlockCopy(payload, 176, specViewPayload, 154, 2);

            Buffer.BlockCopy(payload, 148, specViewPayload, 156, 22);

            Buffer.BlockCopy(payload, 178, specViewPayload, 178, 2);

            return specViewPayload;
        }

        /// <summary>
        /// Exact inverse of GetSpecViewPayloadFromActual; for example, spec offset 136 returns to
        /// 170. A round trip restores bytes 0–179, and bytes past 179 again end up zero.
        /// </summary>
        private static byte[] GetActualFromSpecViewPayload(byte[] translatedPayload)
        {
            byte[] actualPayload = new byte[translatedPayload.Length];

            Buffer.BlockCopy(translatedPayload, 0, actualPayload, 0, 128);
            Buffer.BlockCopy(translatedPayload, 128, actualPayload, 128, 8);

            // Mirrors the forward copies with source and destination swapped, so each block
            // returns to where it started.
            Buffer.BlockCopy(translatedPayload, 136, actualPayload, 170, 6);
            
            Buffer.BlockCopy(translatedPayload, 142, actualPayload, 136, 12);
            
            Buffer.BlockCopy(translatedPayload, 154, actualPayload, 176, 2);

            Buffer.BlockCopy(translatedPayload, 156, actualPayload, 148, 22);

            Buffer.BlockCopy(translatedPayload, 178, actualPayload, 178, 2);

            return actualPayload;
        }

        #endregion
    }
}
