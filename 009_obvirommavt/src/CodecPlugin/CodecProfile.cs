using System;
using System.Collections.Generic;

namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// One codec profile (codec path) of the calibration data: a user-given name, the indices that
    /// identify it (CODEC_PATH holds the profile ID, PARAM the parameter ID) and its payload.
    /// </summary>
    public class CodecProfile
    {
        private Indices m_indices;

        /// <summary>
        /// User friendly profile name, given by the user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Profile persistent ID, the CODEC_PATH index.
        /// </summary>
        public uint ProfilePID
        {
            get { return m_indices.IdxIDValMap[TABLE_INDEX.CODEC_PATH]; }
        }

        /// <summary>
        /// Parameter ID, the PARAM index.
        /// </summary>
        public uint ParamID
        {
            get { return m_indices.IdxIDValMap[TABLE_INDEX.PARAM]; }
        }

        public Indices Indices
        {
            get { return m_indices; }
        }

        /// <summary>
        /// Parameter bytes as seen by the SOC.
        /// </summary>
        public byte[] ProfilePayload { get; set; }

        /// <summary>
        /// The indices must hold CODEC_PATH and PARAM. The payload is copied; null stays null.
        /// </summary>
        public CodecProfile(string codecProfileName, Indices indices, byte[] payload)
        {
            Name = codecProfileName;
            m_indices = indices;
            if (null != payload)
            {
                ProfilePayload = (byte[])payload.Clone();
            }
        }

        public CodecProfile(string codecProfileName, uint profilePID, uint paramID, byte[] payload)
            : this(codecProfileName, new Indices(new Dictionary<TABLE_INDEX, uint> { { TABLE_INDEX.CODEC_PATH, profilePID }, { TABLE_INDEX.PARAM, paramID } }), payload)
        {
        }

        /// <summary>
        /// Gives the profile another ID (CODEC_PATH index).
        /// </summary>
        public void SetCodecProfilePId(uint profilePID)
        {
            m_indices.IdxIDValMap[TABLE_INDEX.CODEC_PATH] = profilePID;
        }

        /// <summary>
        /// A copy with its own indices and payload, so edits to it leave this profile unchanged.
        /// </summary>
        public CodecProfile Clone()
        {
            return new CodecProfile(Name, m_indices.Clone(), ProfilePayload);
        }
    }
}
