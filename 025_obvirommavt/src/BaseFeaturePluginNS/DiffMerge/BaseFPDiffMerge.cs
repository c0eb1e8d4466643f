/*
 * Builds comparison controls for one PID and merges payloads between two sides, using an optional
 * InterfaceDefinitionsDatabase loaded from XML at construction. The raw-payload CompareModuleData
 * looks up a definition per side through GetInterfaceDefinition, which picks a versioned
 * definition from bytes inside the payload, and falls back to the host's definitions manager; the
 * IParamDefinition overloads show one side alone or both side by side. GetDiffMergeFunctionPointer
 * hands out MergeModuleData, which uses the same lookup to choose between a whole copy and keeping
 * the destination's version bytes.
 */
using System;
using System.Linq;
using System.Xml;

using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.FeaturePluginHost;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

using obviro.mm.avt.GenericControls.DataCompareView;
using obviro.mm.avt.GenericControls.GenericTreeViewEx;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.BaseFeaturePluginNS.Utility;

using System.Windows.Controls;

namespace obviro.mm.avt.BaseFeaturePluginNS.DiffMerge
{
    public class BaseFPDiffMerge : IFP_DiffMerge
    {
        /// <summary>
        /// Null when constructed without XML; GetInterfaceDefinition then returns null for every
        /// PID, so comparisons rely on the host manager and merges copy the whole source payload.
        /// </summary>
        private InterfaceDefinitionsDatabase _interfaceDefDB;

        #region IFP_DiffMerge Members
        /// <summary>
        /// Needs a definition for both sides; each side tries the local database first, chosen by
        /// version bytes in that side's payload, then the host's definition for the PID.
        /// </summary>
        public virtual FPResult CompareModuleData(uint PID, byte[] LeftPIDData, byte[] RightPIDData, IFeaturePluginHost featurePluginHost, out Control PIDCompareControl)
        {
            XmlNode LeftPIDNode = GetInterfaceDefinition(PID, LeftPIDData);
            if (LeftPIDNode == null)
            {
                string InterFaceDefinitionXml = string.Empty;
                // The host is asked by PID alone, so when neither side is found locally both sides
                // get the same host definition; a failed host call leaves the node null.
                if (featurePluginHost.hDefinitionsManager.GetInterfaceDefinition(PID, out InterFaceDefinitionXml).Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(InterFaceDefinitionXml);
                    //the first node for interface with out this is the interface definition node
                    LeftPIDNode = doc.FirstChild;
                }
            }
            XmlNode RightPIDNode = GetInterfaceDefinition(PID, RightPIDData);
            if (RightPIDNode == null)
            {
                string InterFaceDefinitionXml = string.Empty;
                if (featurePluginHost.hDefinitionsManager.GetInterfaceDefinition(PID, out InterFaceDefinitionXml).Code == FPResult.ERROR_CODE.SUCCESS)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(InterFaceDefinitionXml);
                    //the first node for interface with out this is the interface definition node
                    RightPIDNode = doc.FirstChild;
                }
            }
            // If either side still has no definition, the out control is null and UNSUPPORTED_PID
            // is returned.
            if ((LeftPIDNode != null) && (RightPIDNode != null))
            {
                // The view title comes from the left definition's name attribute, which must be
                // present or an exception is thrown.
                string interfaceName = LeftPIDNode.Attributes["name"].Value;

                PIDCompareControl = new DataCompareView(interfaceName, _interfaceDefDB, LeftPIDNode.OuterXml, RightPIDNode.OuterXml, LeftPIDData, RightPIDData);
                return new FPResult();
            }
            else
            {
                PIDCompareControl = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNSUPPORTED_PID, "Failed to find PID defintions");
            }
        }

        /// <summary>
        /// Compares two definitions without payloads by loading their defaults with
        /// ApplyDefaultDataToValues(null). One null side yields a plain tree of the other side, two
        /// sides yield a side-by-side tree, and a failed default load yields INVALID_INPUT_DATA
        /// with a null control.
        /// </summary>
        public virtual FPResult CompareModuleData(uint PID, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out Control PIDCompareControl)
        {
            if (leftParamDefinition == null && rightParamDefinition == null)
            {
                PIDCompareControl = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Both Left and Right PID Definitions are null. Cannot Generate a View");
            }
            else if (leftParamDefinition != null && rightParamDefinition == null)
            {
                if (leftParamDefinition.ApplyDefaultDataToValues(null))
                {
                    var genericTreeView = new GenericTreeView(leftParamDefinition);
                    // The single-side tree is refreshed before it is returned; the side-by-side
                    // view further down is returned without such a call.
                    genericTreeView.RefreshView();
                    PIDCompareControl = genericTreeView;

                    return new FPResult();
                }
                else
                {
                    PIDCompareControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
                }
            }
            else if (rightParamDefinition != null && leftParamDefinition == null)
            {
                if (rightParamDefinition.ApplyDefaultDataToValues(null))
                {
                    var genericTreeView = new GenericTreeView(rightParamDefinition);
                    genericTreeView.RefreshView();
                    PIDCompareControl = genericTreeView;
                    return new FPResult();
                }
                else
                {
                    PIDCompareControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
                }
            }

            // Both definitions are non-null here; the && stops after a left failure, so the right
            // side's defaults are then not applied.
            if (leftParamDefinition.ApplyDefaultDataToValues(null) && rightParamDefinition.ApplyDefaultDataToValues(null))
            {
                PIDCompareControl = new ComparableGenericTreeView(leftParamDefinition, rightParamDefinition);
                return new FPResult();
            }
            else
            {
                PIDCompareControl = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
            }
        }

        /// <summary>
        /// Same dispatch as the definition-only overload, but each non-null definition is filled by
        /// parsing its own side's payload with ParsePayload; a payload whose definition is null is
        /// ignored.
        /// </summary>
        public virtual FPResult CompareModuleData(uint PID, byte[] LeftPIDData, IParamDefinition leftParamDefinition, byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control PIDCompareControl)
        {
            if (leftParamDefinition == null && rightParamDefinition == null)
            {
                PIDCompareControl = null;
                return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.UNKOWN, "Both Left and Right PID Definitions are null. Cannot Generate a View");
            }
            else if (leftParamDefinition != null && rightParamDefinition == null)
            {
                string errorMsg;
                // The parser's message in errorMsg is not passed on; every parse failure here and
                // below reports the same fixed description.
                if (leftParamDefinition.ParsePayload(LeftPIDData, out errorMsg))
                {
                    var genericTreeView = new GenericTreeView(leftParamDefinition);
                    genericTreeView.RefreshView();
                    PIDCompareControl = genericTreeView;
                    return new FPResult();
                }
                else
                {
                    PIDCompareControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
                }
            }
            else if (rightParamDefinition != null && leftParamDefinition == null)
            {
                string errorMsg;
                if (rightParamDefinition.ParsePayload(RightPIDData, out errorMsg))
                {
                    var genericTreeView = new GenericTreeView(rightParamDefinition);
                    genericTreeView.RefreshView();
                    PIDCompareControl = genericTreeView;
                    return new FPResult();
                }
                else
                {
                    PIDCompareControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
                }
            }
            else
            {
                string errorMsg;
                // As above, a failed left parse stops the && before the right payload is parsed.
                if (leftParamDefinition.ParsePayload(LeftPIDData, out errorMsg) && rightParamDefinition.ParsePayload(RightPIDData, out errorMsg))
                {
                    PIDCompareControl = new ComparableGenericTreeView(leftParamDefinition, rightParamDefinition);
                    return new FPResult();
                }
                else
                {
                    PIDCompareControl = null;
                    return new FPResult(FPResult.RESULT_TYPE.ERROR, FPResult.ERROR_CODE.INVALID_INPUT_DATA, "Invalid Default Data is present in ParamDefinition");
                }
            }
        }

        /// <summary>
        /// The delegate binds this instance to the virtual method, so a subclass override of
        /// MergeModuleData is what callers run.
        /// </summary>
        public virtual FPResult GetDiffMergeFunctionPointer(out MergeModuleDataDelegate fpMergeModuleData)
        {
            fpMergeModuleData = this.MergeModuleData;
            return new FPResult();
        }
        #endregion

        #region Constructors
        protected BaseFPDiffMerge(string interfaceDefinitionsXml)
        {
            if (interfaceDefinitionsXml != null)
            {
                _interfaceDefDB = new InterfaceDefinitionsDatabase(interfaceDefinitionsXml);
            }
        }

        protected BaseFPDiffMerge()
            : this(null)
        {
        }
        #endregion
        #region Private methods
        /// <summary>
        /// Picks the definition for a payload: null with no database or no entries for the PID, the
        /// single entry when there is only one whatever the payload holds, otherwise the entry
        /// whose version matches a number read from the payload.
        /// </summary>
        private XmlNode GetInterfaceDefinition(UInt32 pId, byte[] payload)
        {
            if (_interfaceDefDB == null)
            {
                return null;
            }

            var interfaceNodeList = _interfaceDefDB.GetAllInterfaceDefinitions(pId);

            if (interfaceNodeList.Count == 0)
            {
                return null;
            }

            if (interfaceNodeList.Count == 1)
            {
                return interfaceNodeList[0];
            }

            // The version field's offset and length come from the first listed definition, so
            // every version of the PID is read with that layout.
            var versionBytesStart = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceNodeList[0].Attributes["versionBytesStart"].Value);
            var versionBytesLength = (int)ConverterUtils.ConvertIDStrToUInt32(interfaceNodeList[0].Attributes["versionBytesLength"].Value);

            var versionArray = new UInt32[1];

            // Copies the version bytes into the low-addressed bytes of a zeroed UInt32; on a
            // little-endian machine start 2, length 2 and payload bytes 0x03 0x00 give version 3.
            // A length over four, or a field reaching past the payload end, makes BlockCopy throw
            // ArgumentException.
            Buffer.BlockCopy(payload, versionBytesStart, versionArray, 0, versionBytesLength);

            // Null when no definition has that version, which sends CompareModuleData to the host
            // fallback and MergeModuleData to a whole copy.
            return _interfaceDefDB.GetInterfaceDefinition(pId, versionArray[0]);
        }
        #endregion

        /// <summary>
        /// Copies source into destination and always returns true. Without a definition on either
        /// side, or with an unversioned source definition, the whole source is copied; with equal
        /// version attributes a fresh copy replaces the destination; with different versions the
        /// destination keeps its own version field and takes the source bytes around it.
        /// </summary>
        protected virtual bool MergeModuleData(IDiffMergeMetaInfo metaInfo, byte[] srcPayload, ref byte[] dstPayload)
        {
            var srcNode = this.GetInterfaceDefinition(metaInfo.ParamID, srcPayload);
            var dstNode = this.GetInterfaceDefinition(metaInfo.ParamID, dstPayload);

            if (srcNode != null && dstNode != null)
            {
                // A source definition without a version attribute counts as unversioned, whatever
                // the destination's definition says.
                if (srcNode.Attributes["version"] == null)
                {
                    // The destination array is reused when lengths match, so its contents are
                    // overwritten in place and any other holder of that array sees the change; it
                    // is replaced only when sizes differ.
                    if (srcPayload.Length != dstPayload.Length)
                    {
                        dstPayload = new byte[srcPayload.Length];
                    }

                    System.Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                    return true;
                }

                if (srcNode.Attributes["version"].Value == dstNode.Attributes["version"].Value)
                {
                    // Unlike the unversioned path, a new array is always allocated here, so the
                    // caller's previous destination array is left untouched.
                    dstPayload = new byte[srcPayload.Length];
                    System.Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, dstPayload.Length);
                    return true;
                }
                else
                {
                    //Versions are different
                    var versionBytesStart =
                        (int)
                            ConverterUtils.ConvertIDStrToUInt32(dstNode.Attributes["versionBytesStart"].Value);
                    // The version field layout is read from the destination's definition and
                    // applied to both payloads.
                    var versionBytesLength =
                        (int)
                            ConverterUtils.ConvertIDStrToUInt32(dstNode.Attributes["versionBytesLength"].Value);

                    // Bytes before the version field come from the source and the destination's
                    // version bytes are kept. With start 4, length 2, a 20-byte source and a
                    // 24-byte destination: bytes 0 to 3 are copied, 4 and 5 stay, the tail is
                    // min(24-6, 20-6) = 14 bytes covering 6 to 19, and destination bytes 20 to 23
                    // keep their old values.
                    Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, versionBytesStart);
                    var otherLength = Math.Min(dstPayload.Length - (versionBytesStart + versionBytesLength),
                        srcPayload.Length - (versionBytesStart + versionBytesLength));
                    Buffer.BlockCopy(srcPayload, versionBytesStart + versionBytesLength, dstPayload,
                        versionBytesStart + versionBytesLength, otherLength);
                    return true;
                }
            }
            else
            {
                //No definition found
                if (srcPayload.Length != dstPayload.Length)
                {
                    dstPayload = new byte[srcPayload.Length];
                }

                // Reached when either lookup returns null, including when no database was loaded;
                // lengths are matched the same way as on the unversioned path.
                System.Buffer.BlockCopy(srcPayload, 0, dstPayload, 0, srcPayload.Length);
                return true;
            }
        }
    }
}
