using System;


namespace obviro.mm.avt.CodecPluginHost
{
    /// <summary>
    /// The different component clients supported in CPH.
    /// </summary>
    ///
    public class CPHUtils
    {
        #region CPH
        /// <summary>
        /// Identifies the QACT client in CPH. Guid equality compares values, so copies still match.
        /// </summary>
        public static Guid CPH_ID_QACT = new Guid("B269CD0C-2E06-45A2-89EE-BC8E96E1FC7B");
        #endregion CPH
    }

}
