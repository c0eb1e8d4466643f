using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor
{
    /// <summary>
    /// Processor to store Volume Level
    /// </summary>
   public class VolumeLevels : PropertyData
    {

        /// <summary>
        /// Stored as given, with no range check. The setter lets callers change it after
        /// construction.
        /// </summary>
        private uint m_volumeLevel;

        
        /// <summary>
        /// Return the Volume Level 
        /// </summary>
	public uint VolumeLevel
        {
            get{return m_volumeLevel;}
            set{m_volumeLevel = value;} 
        }

        /// <summary>
        /// Constructor to store Volume Level
        /// </summary>
        /// <param name="volumeLevel">LIST_VOLUMES_LEVELS </param>
        public VolumeLevels(uint volumeLevel)
        {
            m_volumeLevel = volumeLevel;
        }

        /// <summary>
        /// Generates Payload with bytes to feed into acdb_command
        /// </summary>
        /// <returns>Payload with bytes to be fed into acdb_command</returns>
         public override byte[] GeneratePayload()
        {
            return BitConverter.GetBytes(m_volumeLevel);
        }
    }
}
