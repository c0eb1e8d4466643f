/*
 * Holds one block's description (name, numeric ID, optional proc and instance IDs, basic-view
 * flag, newly-added flag and vocoder module type) behind IModuleDescription. It is filled either
 * from the attributes of an XML block node or by copying another IModuleDescription, and both
 * paths leave the module type as something other than UNKNOWN. After that, only the name, proc ID,
 * instance ID and type can be set directly. The ReplaceBlockInfo overloads and
 * ReplaceModuleInstance overwrite the identity fields in place and leave the proc ID, type and
 * flags as they were.
 */
using System;
using System.Xml;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.UtilityLib.ModuleDefinitionNS
{
    public class BlockInfo : IModuleDescription
    {
        /// <summary>
        /// Set only by the XML constructor and copied by the copy constructor; nothing else in the
        /// class changes it.
        /// </summary>
        private bool m_newlyAdded;
        private string m_strBlockName;
        private uint m_BlockID;
        /// <summary>
        /// Null when the node has neither a procID nor an instance_id attribute; the constructor
        /// supplies a default when only instance_id is given.
        /// </summary>
        private UInt16? m_ProcID;
        private UInt16? m_InstanceID;
        private bool m_IsBasicView;
        private VOCODER_MODULE_TYPE m_vocoderModuleType;

        #region IModuleDescription Members

        public string ModuleName
        {
            get { return m_strBlockName; }
            set { m_strBlockName = value; }
        }

        public uint ModuleId
        {
            get { return m_BlockID; }
        }

        public UInt16? ProcId
        {
            get { return m_ProcID; }
            set { m_ProcID = value; }
        }

        public UInt16? InstanceId
        {
            get { return m_InstanceID; }
            set { m_InstanceID = value; }
        }

        public bool IsBasicView
        {
            get { return m_IsBasicView; }
        }

        public VOCODER_MODULE_TYPE VocoderModuleType
        {
            get { return m_vocoderModuleType; }
            set { m_vocoderModuleType = value; }
        }

        public bool NewlyAdded
        {
            get { return m_newlyAdded; }
        }

        #endregion

        #region C'tor

        /// <summary>
        /// The name and ID attributes must be present, because their Value is read without a null
        /// check. Every other attribute is optional and falls back to the defaults set here.
        /// </summary>
        public BlockInfo(XmlNode blockNode)
        {
            m_strBlockName = blockNode.Attributes["name"].Value;
            m_BlockID = ConverterUtils.ConvertStringToUI32(blockNode.Attributes["ID"].Value);
            m_IsBasicView = false;
            m_vocoderModuleType = VOCODER_MODULE_TYPE.UNKNOWN;
            if (blockNode.Attributes["inBasicView"] != null)
            {
                m_IsBasicView = ConverterUtils.ConvertStringToBool(blockNode.Attributes["inBasicView"].Value);
            }

            // A block counts as newly added when the XML marks it so (case-insensitive "true") or
            // when its ID fails Utilities.IsTalvavanID.
            if ((blockNode.Attributes["NewAdded"] != null && blockNode.Attributes["NewAdded"].Value.ToLower().Equals("true"))
                || (!Utilities.IsTalvavanID(m_BlockID)))
            {
                m_newlyAdded = true;
            }

            // Type precedence is gain_dependant (other than "No"), then dynamicModule, then
            // STATIC, so a block carrying both attributes becomes VOLUME.
            if (blockNode.Attributes["gain_dependant"] != null && blockNode.Attributes["gain_dependant"].Value != "No")
            {
                m_vocoderModuleType = VOCODER_MODULE_TYPE.VOLUME;
            }

            if (m_vocoderModuleType == VOCODER_MODULE_TYPE.UNKNOWN)
            {
                if (blockNode.Attributes["dynamicModule"] != null)
                {
                    m_vocoderModuleType = VOCODER_MODULE_TYPE.DYNAMIC;
                }
            }

            if (m_vocoderModuleType == VOCODER_MODULE_TYPE.UNKNOWN)
            {
                m_vocoderModuleType = VOCODER_MODULE_TYPE.STATIC;
            }

            if (blockNode.Attributes["procID"] != null)
            {
                m_ProcID = ConverterUtils.ConvertStringToUI16(blockNode.Attributes["procID"].Value);
            }
            if (blockNode.Attributes["instance_id"] != null)
            {
                m_InstanceID = ConverterUtils.ConvertStringToUI16(blockNode.Attributes["instance_id"].Value);
                // An instance ID without an explicit procID gets proc ID 1. A node with
                // instance_id="3" and no procID ends with ProcId 1 and InstanceId 3, while an
                // explicit procID read just above is kept.
                if (m_ProcID == null)
                {
                    m_ProcID = 0x1;
                }
            }
        }

        /// <summary>
        /// Copies every field from the source description, and ProcId and InstanceId may stay null.
        /// An UNKNOWN type becomes STATIC, so the copy matches what the XML constructor produces.
        /// </summary>
        public BlockInfo(IModuleDescription moduleInfo)
        {
            m_strBlockName = moduleInfo.ModuleName;
            m_BlockID = moduleInfo.ModuleId;
            m_IsBasicView = moduleInfo.IsBasicView;
            m_newlyAdded = moduleInfo.NewlyAdded;
            if (moduleInfo.VocoderModuleType == VOCODER_MODULE_TYPE.UNKNOWN)
            {
                m_vocoderModuleType = VOCODER_MODULE_TYPE.STATIC;
            }
            else
            {
                m_vocoderModuleType = moduleInfo.VocoderModuleType;
            }
            m_ProcID = moduleInfo.ProcId;
            m_InstanceID = moduleInfo.InstanceId;
        }

        #endregion

        /// <summary>
        /// Swaps in another module's ID and name while keeping this block's proc ID, instance ID,
        /// type and flags.
        /// </summary>
        public void ReplaceBlockInfo(IModuleDescription toAddMid)
        {
            m_BlockID = toAddMid.ModuleId;
            m_strBlockName = toAddMid.ModuleName;
        }

        public void ReplaceBlockInfo(IModuleDescription toAddMid, UInt16 instanceId)
        {
            m_BlockID = toAddMid.ModuleId;
            m_InstanceID = instanceId;
            m_strBlockName = toAddMid.ModuleName;
        }

        public void ReplaceModuleInstance(UInt16 instanceId)
        {
            m_InstanceID = instanceId;
        }
    }
}
