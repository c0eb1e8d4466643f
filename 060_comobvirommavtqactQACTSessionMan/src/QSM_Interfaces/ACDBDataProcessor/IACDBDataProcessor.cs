/*
 * Defines property data that can produce a byte payload; GenericPropertyData is the simple case
 * that holds a raw byte array.
 */
using System;
using obviro.mm.avt.UtilityLib.TopologyDefinitionNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.AreaDefinitionNS;
using qact = com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using System.Security.Cryptography;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    public abstract class PropertyData{
        public abstract byte[] GeneratePayload();
    }

    public class GenericPropertyData: PropertyData
    {
        private byte[] m_payload;
        public byte[] Payload
        {
            get { return m_payload; }
        }
        /// <summary>
        /// Copies the input so that later changes to the caller's array do not alter the payload; a
        /// null payload throws on the Length access.
        /// </summary>
        public GenericPropertyData(byte[] payload)
        {
            m_payload = new byte[payload.Length];
            Array.Copy(payload, m_payload, payload.Length);
        }

        /// <summary>
        /// Returns the stored array itself, not a further copy.
        /// </summary>
        public override byte[] GeneratePayload()
        {
            return m_payload;
        }


    }
}
