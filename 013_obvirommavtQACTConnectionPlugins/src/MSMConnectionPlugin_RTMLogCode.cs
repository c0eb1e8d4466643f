using obviro.mm.avt.QACT.ConnectionManager;
using obviro.mm.avt.Diagnostics.Logging;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// RTM LogCode DM services
    /// </summary>
    public partial class MSMConnectionPlugin
    {
        #region RTM LogCode
        /// <summary>
        /// Function intimating underlying transporter to register the log code. 
        /// Since this function is to be used w.r.t RTM, underlying transporter uses DM_LOG_CONFIG_F for an extended log code  
        /// </summary>        
        /// <param name="logCode">log code to be sent to phone as part of registration</param>
        /// <returns></returns>
        public virtual CPResult RegisterLogCodeEx(short logCode)
        {
            return m_Transporter.RegisterLogCodeEx(logCode);
        }

        /// <summary>
        /// Function intimating underlying transporter to deregister the log code. 
        /// This function is to be used w.r.t RTM
        /// </summary>        
        /// <param name="logCode">log code to sent to phone as part of deregistration</param>
        /// <returns></returns>
        public virtual CPResult DeregisterLogCode(short logCode)
        {
            return m_Transporter.DeregisterLogCode(logCode); ;
        }

        /// <summary>
        /// Function intimating underlying transporter to verify RTM capability of phone by sending an extended RTM packet to phone.
        /// Effectively verification is done based on a flag toggled in the underlying transporters receivedpacket handler    
        /// </summary>        
        /// <param name="logcode">Logcode of RTM packet</param>
        /// <returns></returns>
        public CPResult VerifyRTMSupport(short logcode)
        {
            m_Transporter.OnRTMSupportVerified += new System.EventHandler<CPRTMSupportVerifiedEventArg>(m_Transporter_OnRTMSupportVerified);
            return m_Transporter.VerifyRTMSupport(logcode);
        }

        /// <summary>
        /// Handler which is used to handle the underlying OnRTMSupportVerified which is used in the RTM verification process.
        /// This handler propogates OnRTMSupportVerified event to clients
        /// </summary>        
        /// <param name="sender">sender of the event</param>
        /// <param name="e">RTM support verified event args to denote success/failure of the verification</param>
        /// <returns></returns>
        void m_Transporter_OnRTMSupportVerified(object sender, CPRTMSupportVerifiedEventArg e)
        {
            m_Transporter.OnRTMSupportVerified -= new System.EventHandler<CPRTMSupportVerifiedEventArg>(m_Transporter_OnRTMSupportVerified);
            if (null != OnRTMSupportVerified)
            {
                OnRTMSupportVerified(this, e);
            }
        }

        /// <summary>
        /// Event corresponding to packets received from diag over transporter when rtm is enabled
        /// </summary>
        public event System.EventHandler<CPLogPacketReceivedEventArg> OnLogpacketReceived;

        /// <summary>
        /// Event corresponding to RTM verification
        /// </summary>
        public event System.EventHandler<CPRTMSupportVerifiedEventArg> OnRTMSupportVerified;

        /// <summary>
        /// The packet received event handler
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">packet event args</param>
        protected void m_Transporter_OnLogpacketReceived(object sender, CPLogPacketReceivedEventArg e)
        {
            if (OnLogpacketReceived != null)
            {
                OnLogpacketReceived(this, e);
            }
        }
        #endregion
    }
}
