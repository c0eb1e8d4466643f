/*
 * Holds the interface definitions read from a static and an editable XML list, plus a map from
 * user parameter ids to the ids of the parameters each one groups. Parse adds static definitions
 * first, then editable ones, rejecting duplicate ids, and finally reads UI configuration nodes
 * into m_UserParamsMap. Generate writes an INTERFACE_LIST of either all definitions or only the
 * custom ones, and the lookups search linearly by PIDID. GetCDCInfo combines the map with the
 * definitions to report the MaxSize of each grouped parameter.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;
using System.Collections.Generic;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecPlugin.Dirana3.Models
{
    /// <summary>
    /// This class stores the list of PIDs in the ICD database
    /// this class is also used to parse the ICD database and get the PIDs defined in the ICD
    /// </summary>
    public class PIDDataBase
    {
        /// <summary>
        /// Ids at or above this value count as user parameters in IsUserParam.
        /// </summary>
        public const UInt32 USER_PARAM_START_INDEX = 0x1000801;
        public const UInt32 USER_CDC_PARAM_DIFFERENCE = 0x700;

        #region Variables
        private ICDSPDefinitionsDataBase m_definitionsDataBase;
        private ObservableCollection<PIDDefinition> m_PIDList;
        /// <summary>
        /// User parameter id to the ids listed by its child nodes; filled by Parse through
        /// AddUserConfigItem and read by GetCDCInfo.
        /// </summary>
        public Dictionary<UInt32, List<UInt32>> m_UserParamsMap;


        #endregion

        #region Constructor
        private PIDDataBase()
        {
            m_PIDList = new ObservableCollection<PIDDefinition>();
            m_UserParamsMap = new Dictionary<UInt32, List<UInt32>>();
        }
        #endregion

        #region Static Parse

        public static PIDDataBase Parse(XmlNodeList staticPIDDefListInXml, 
                                        XmlNodeList pIdDefListInXml, 
                                        XmlNodeList UIConfigListInXml, 
                                        ICDSPDefinitionsDataBase definitionsDataBase)
        {
            PIDDataBase pidDataBase = new PIDDataBase();
            pidDataBase.m_definitionsDataBase = definitionsDataBase;
            PIDDefinition pidDefn;
            foreach (XmlNode pidXmlNode in staticPIDDefListInXml)
            {
                // Static definitions go in first, parsed with false, then the editable list with
                // true; an editable definition whose id matches a static one is rejected and only
                // logged.
                pidDefn = PIDDefinition.Parse( pidXmlNode, false );
                if (pidDefn != null)
                {
                    if (!pidDataBase.AddPIDDefinition(pidDefn))
                    {
                        Console.WriteLine("PIDDataBase: Unable to add a PIDDefinition to PIDDataBase");
                    }
                }
                else
                {
                    Console.WriteLine("Unable to Parse the PIDDefintion Properly");
                }
            }

            foreach (XmlNode pidXmlNode in pIdDefListInXml)
            {
                pidDefn = PIDDefinition.Parse( pidXmlNode, true );
                if (pidDefn != null)
                {
                    if (!pidDataBase.AddPIDDefinition(pidDefn))
                    {
                        Console.WriteLine("PIDDataBase: Unable to add a PIDDefinition to PIDDataBase");
                    }
                }
                else
                {
                    Console.WriteLine("Unable to Parse the PIDDefintion Properly");
                }
            }

            foreach(XmlNode xmlUIConfig in UIConfigListInXml)
            {
                List<uint> cids = new List<uint>();
                // Each UI config node needs an ID attribute and each of its children an I_id
                // attribute, both converted with ConverterUtils.ConvertStringToUI32; without the
                // attribute, reading Value throws NullReferenceException.
                string id = xmlUIConfig.Attributes["ID"].Value;
                foreach (XmlNode commandId in xmlUIConfig.ChildNodes)
                {
                    cids.Add(ConverterUtils.ConvertStringToUI32(commandId.Attributes["I_id"].Value));
                }

                // Dictionary.Add throws ArgumentException when two UI config nodes convert to the
                // same id, which ends the whole Parse.
                pidDataBase.AddUserConfigItem(ConverterUtils.ConvertStringToUI32(id), cids);
            
            }

          
            return pidDataBase;
        }
        #endregion

        #region Generation

        public XmlNode Generate(bool generateAllPIds)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement pidListElement = doc.CreateElement("INTERFACE_LIST");

            XmlNode pidNode;

            foreach (PIDDefinition pidDefn in m_PIDList)
            {
                // With generateAllPIds false only custom definitions are written; each node is
                // deep-imported because it belongs to the definition's own document.
                if (generateAllPIds || pidDefn.IsCustomPIDDefinition)
                {
                    pidNode = pidDefn.Generate();
                    pidListElement.AppendChild(doc.ImportNode(pidNode, true));
                }
            }
            return pidListElement;
        }

        #endregion

        #region PublicFunctions

        /// <summary>
        /// Uniqueness is by PIDID; a duplicate returns false and leaves the list unchanged.
        /// </summary>
        public bool AddPIDDefinition(PIDDefinition inpPIDDefinition)
        {

            foreach (PIDDefinition existing in m_PIDList)
            {
                if( existing.PIDID == inpPIDDefinition.PIDID )
                {
                    Console.WriteLine("A PIDDefinition with the same ID = " + inpPIDDefinition.PIDID + " Already Exists");
                    return false;
                }
            }

            m_PIDList.Add(inpPIDDefinition);
            return true;
        }
        
        /// <summary>
        /// Always returns true; the list is stored as given, so later changes to it by the caller
        /// show in the map.
        /// </summary>
        public bool AddUserConfigItem(UInt32 uid, List<UInt32> cids)
        {
            m_UserParamsMap.Add(uid, cids);
            return true;
        }

        public bool DeletePIDDefinition(PIDDefinition inpPIDDefinition)
        {
            foreach (PIDDefinition existing in m_PIDList)
            {
                // Matches by reference; only custom definitions that the definitions database
                // agrees to release are removed.
                if (existing == inpPIDDefinition)
                {
                    if (!existing.IsCustomPIDDefinition)
                    {
                        return false;
                    }

                    if (!m_definitionsDataBase.CanDeletePIDDefinition(existing.PIDID))
                    {
                        return false;
                    }

                    if (!m_PIDList.Remove(inpPIDDefinition))
                    {
                        Console.WriteLine("Unable to Delete the PIDDefinition with ID = " + inpPIDDefinition.PIDID);
                        return false;
                    }
                    return true;
                }
            }
            Console.WriteLine("Unable to find a PIDDefinition in the Database with ID = "
                + inpPIDDefinition.PIDID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Resolves the id to the stored instance so the reference match in the other overload
        /// succeeds.
        /// </summary>
        public bool DeletePIDDefinition(UInt32 pIdID)
        {
            PIDDefinition pIdDefn = GetPIDByID(pIdID);
            if (pIdDefn != null)
            {
                return DeletePIDDefinition(pIdDefn);
            }

            Console.WriteLine("Unable to find a PIDDefinition in the Database with ID = "
                + pIdID + ". So, Cannot Delete it");
            return false;
        }

        /// <summary>
        /// Only the name is copied onto the stored definition found by PIDID; all other fields of
        /// the input are ignored.
        /// </summary>
        public bool UpdatePIDDefinition(PIDDefinition inpPIDDefinition)
        {
            PIDDefinition existingPIdDefn = GetPIDByID(inpPIDDefinition.PIDID);
            if (existingPIdDefn != null)
            {
                existingPIdDefn.PIDName = inpPIDDefinition.PIDName;
                return true;
            }
            Console.WriteLine("Unable to find a PIDDefinition in the Database with ID = "
                + inpPIDDefinition.PIDID + ". So, Cannot Update it");
            return false;
        }

        /// <summary>
        /// Linear scan; an unknown id logs a line and returns null.
        /// </summary>
        public PIDDefinition GetPIDByID(UInt32 pIdID)
        {
            foreach (PIDDefinition defn in m_PIDList)
            {
                if (defn.PIDID.Equals(pIdID))
                {
                    return defn;
                }
            }
            Console.WriteLine("Unable to find a PIDDefinition in the Database with ID = " + pIdID);
            return null;
        }

        /// <summary>
        /// One result per input id, in order, with null entries for unknown ids.
        /// </summary>
        public ObservableCollection<PIDDefinition> GetPIDByID(ReadOnlyCollection<UInt32> pIdIDList)
        {
            ObservableCollection<PIDDefinition> pIdObjList = new ObservableCollection<PIDDefinition>();
            foreach (UInt32 pIdID in pIdIDList)
            {
                pIdObjList.Add(GetPIDByID(pIdID));
            }
            return pIdObjList;
        }

        public ReadOnlyObservableCollection<PIDDefinition> GetPIDList()
        {
            return  new ReadOnlyObservableCollection<PIDDefinition>(m_PIDList);
        }

        /// <summary>
        /// Lowest unused id from 1 upward, or 0 if none below UInt32.MaxValue is free; the
        /// successful probe logs a not-found line through GetPIDByID.
        /// </summary>
        public UInt32 GetUnusedPIDId()
        {
            for (UInt32 unusedId = 1; unusedId < UInt32.MaxValue; ++unusedId)
            {
                if (GetPIDByID(unusedId) == null)
                {
                    return unusedId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Regenerates the definition's XML to read its version attribute, which needs at least
        /// four characters: the first and second pairs are swapped and parsed as decimal, so "0102"
        /// becomes "0201" and returns 201. Without the attribute the result is 0, and pid must name
        /// a defined PID.
        /// </summary>
        public uint GetPIDVersion(uint pid)
        {
            PIDDefinition definition = GetPIDByID(pid);
            XmlNode pidNode = definition.Generate();
            if(pidNode.Attributes["version"] != null)
            {
                string fullversion = pidNode.Attributes["version"].Value;
                //Taking first 2 bytes of version as revision and last 2 bytes as main version
                return UInt32.Parse(fullversion.Substring(2, 2) + fullversion.Substring(0, 2));
            }
            return 0;
        }

        /// <summary>
        /// Requires nUserPid to be a key of m_UserParamsMap and every id in its list to be a
        /// defined PID; the output maps each grouped id to that definition's MaxSize, and an id
        /// listed twice makes Add throw.
        /// </summary>
        internal void GetCDCInfo(uint nUserPid, out Dictionary<uint, uint> cdcParamIdsToPayloadLengthMap)
        {
            cdcParamIdsToPayloadLengthMap = new Dictionary<uint, uint>();
            PIDDefinition pidDefinition;

            foreach (uint cdcPid in m_UserParamsMap[nUserPid])
            {
                pidDefinition = GetPIDByID(cdcPid);
                cdcParamIdsToPayloadLengthMap.Add(cdcPid, pidDefinition.MaxSize);
            }
        }

        /// <summary>
        /// True for ids from USER_PARAM_START_INDEX upward, false below it.
        /// </summary>
        internal bool IsUserParam(uint interfaceId)
        {
            if (interfaceId >= USER_PARAM_START_INDEX)
                return true;
            else
                return false;
        }

        #endregion
    }
}
