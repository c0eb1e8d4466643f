using System;
using System.Collections.Generic;
using System.Xml;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.QACT.Model;



namespace QACT_v3
{
    /// <summary>
    /// Static class holding pre-definitions of PVC indices
    /// </summary>
    public static class PVC_Index_PreDef
    {   
        /// <summary>
        /// Xml Node  which has formation about Area in which topology is defined for PVC
        /// </summary>
        private static XmlNode m_areasDef;

        /// <summary>
        /// Xml Node  which will have pre-definitions of PVC indices for required Tables
        /// </summary>
        private static XmlNode m_PVC_Index_PreDef;

        /// <summary>
        /// Dic : where key would be device persistance ID and value woulb VocProc topology
        /// Used only for Voice example
        /// </summary>
        private static Dictionary<string, string> m_dic_dev_vocProcTop;

        /// <summary>
        /// This function gets pre-defined PVC index info for given table
        /// </summary>
        private static XmlNode GetPreDefPVCIndexInfoForOneModule( string tblID, string devPairIDs, string mID, string mDirection )
        {
            // Both XML definitions must be loaded first; ClearAll resets them to null, and any
            // call made after that fails here.
            if ( m_areasDef == null || m_PVC_Index_PreDef == null )
            {
                string exceptionInfo = "PVC Index PreDefinitions have not been initialized.";
                Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                throw new Exception( exceptionInfo );
            }

            // These two module IDs always use the first WIDE_VOICE definition, whatever the table,
            // devices or direction.
            if ( mID == "0x00010EE2" || mID == "0x00010F1A" )
            {
                XmlNode WB_node = m_PVC_Index_PreDef.SelectSingleNode( "WIDE_VOICE" );
                // A deep clone is returned so callers can change it without altering the shared
                // definitions.
                return WB_node.FirstChild.CloneNode( true );
            }


            // An unrecognized table ID leaves the name empty, so the lookup below finds no node
            // and throws.
            string tblName = "";
            if ( tblID == "0x00000017" )
            {
                tblName = "TABLE_VOCPROCDYNAMIC";
            }
            else if ( tblID == "0x00000018" )
            {
                tblName = "TABLE_VOCPROCSTATIC";
            }
            else if ( tblID == "0x00000019" )
            {
                tblName = "TABLE_VOCSTREAMSTATIC";
            }

            XmlNode tableNode = m_PVC_Index_PreDef.SelectSingleNode( tblName );
            if ( tableNode == null )
            {
                string exceptionInfo = "Failed to find pre definitions for PVC indices for table ID: " + tblID;
                Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                throw new Exception( exceptionInfo );
            }

            XmlNode direcNode = null;
            XmlNode typeNode = null;

            /* There are no PVC types and directions for static stream
             * So, using the first definition for that*/
            if ( tblName.Equals( "TABLE_VOCSTREAMSTATIC" ) )
            {
                return tableNode.FirstChild.CloneNode( true );
            }

            // 
            // The pair ids hold two device ids separated by '&'.
            // The first one is used for 'TX', the second one for other directions.
            // 
            XmlNode areaNode = null;
            string tmpTxDevID = "";
            string tmpRxDevID = "";
            // The pair must contain "&"; without it IndexOf returns -1 and Substring(0, -1)
            // throws. For "A&B" TX uses "A" and other directions use "B".
            tmpTxDevID = devPairIDs.Substring( 0, devPairIDs.IndexOf( "&" ) );
            tmpRxDevID = devPairIDs.Substring( devPairIDs.IndexOf( "&" ) + 1 );

            string device_ID;
            // Any direction other than "TX" is treated as RX.
            if ( mDirection == "TX" )
            {
                device_ID = tmpTxDevID;
                areaNode = m_areasDef.SelectSingleNode( ConverterUtils.GetXmlPath( "AREA", "name", "VOICE_COPP_TX" ) );
            }
            else
            {
                device_ID = tmpRxDevID;
                areaNode = m_areasDef.SelectSingleNode( ConverterUtils.GetXmlPath( "AREA", "name", "VOICE_COPP_RX" ) );
            }
            
            if ( areaNode == null )
            {
                string exceptionInfo = "When querying PVC info, cannot find topologies under area for Voice : " + mDirection;
                Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                throw new Exception( exceptionInfo );
            }

            string voc_top = "";
            // A device with no recorded topology is an error; the map is only filled through
            // UpdateOneDevVocProcTop, and a null map throws here.
            if ( m_dic_dev_vocProcTop.TryGetValue( device_ID, out voc_top ) )
            {
                XmlNode topNode = areaNode.SelectSingleNode( ConverterUtils.GetXmlPath( "TOPOLOGY", "ID", voc_top ) );
                if ( topNode == null )
                {
                    string exceptionInfo = "When querying PVC info, cannot find topology definition for topology ID: " + voc_top;
                    Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                    throw new Exception( exceptionInfo );
                }
                XmlNode modNode = topNode.SelectSingleNode( ConverterUtils.GetXmlPath( "Block", "ID", mID ) );
                if ( modNode == null )
                {
                    string exceptionInfo = "When querying PVC info, cannot find module info for module ID: " + mID + " in topology: " + voc_top;
                    Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                    throw new Exception( exceptionInfo );
                }

                // The type is decided by attribute presence: dynamicModule takes priority over
                // gain_dependant, and a block with neither is Common.
                string modTyp = "Common";

                if ( modNode.Attributes[ "dynamicModule" ] != null )
                {
                    modTyp = "VocoderDependant";
                }
                else if ( modNode.Attributes[ "gain_dependant" ] != null )
                {
                    modTyp = "Volume";
                }

                direcNode = tableNode.SelectSingleNode( mDirection );
                if ( direcNode == null )
                {
                    string exceptionInfo = "When querying PVC info, cannot find direction node for direction  " + mDirection + " under table: " + tblID;
                    Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                    throw new Exception( exceptionInfo );
                }
                
                typeNode = direcNode.SelectSingleNode( modTyp );
                // The first child under the type node is taken as the definition, so it must not
                // be empty.
                if ( typeNode == null || typeNode.FirstChild == null )
                {
                    string exceptionInfo = "When querying PVC info, cannot find PVC node for type  " + modTyp + " under direction: " + mDirection + " in table: " + tblID;
                    Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                    throw new Exception( exceptionInfo );
                }

                return typeNode.FirstChild.CloneNode( true );
            }
            else
            {
                string exceptionInfo = "When querying PVC info, cannot find topology ID for device:  " + device_ID;
                Logger.Instance.Log( LogMsgTypes.Information, LOGTAG, exceptionInfo );
                throw new Exception( exceptionInfo );
            }
        }

        /// <summary>
        /// This Function should be called when topology element is updated
        /// It checksthe device persistance ID and its voc proc topology ID
        /// and updates the new topology id
        /// </summary>
        /// <param name="oneXmlDevPrptt"></param>
        public static void UpdateOneDevVocProcTop( XmlNode oneXmlDevPrptt )
        {
            // only for voice
            string device_ID = oneXmlDevPrptt.Attributes[ "ID" ].Value;
            XmlNode vocProcTopNode = oneXmlDevPrptt.SelectSingleNode( "VOICE_COPP_TOPOLOGY" );
            if ( vocProcTopNode != null && m_dic_dev_vocProcTop != null )
            {
                // only for voice
                string vocProcTopID = vocProcTopNode.Attributes[ "ID" ].Value;
                if ( m_dic_dev_vocProcTop.ContainsKey( device_ID ) )
                {
                    m_dic_dev_vocProcTop[ device_ID ] = vocProcTopID;
                }
                else
                {
                    m_dic_dev_vocProcTop.Add( device_ID, vocProcTopID );
                }
            }
        }

        /// <summary>
        /// Resets every piece of state, so lookups throw until the definitions are loaded again.
        /// </summary>
        internal static void ClearAll()
        {
            m_areasDef = null;
            m_PVC_Index_PreDef = null;
            if ( m_dic_dev_vocProcTop != null )
            {
                m_dic_dev_vocProcTop.Clear();
                m_dic_dev_vocProcTop = null;
            }

        }

        private static string LOGTAG = "ControllerUtils";

    }//End of Class
}//End of Namespace
