/*
 * Holds one process-wide MD5 hasher, created once, that callers share through a static field.
 */
using System.Security.Cryptography;

namespace QACT.QACTView.DnDTopologyViewControls.Controls
{
    public static class GlobalMD5Hash
    {
        public static MD5 Md5CryptoServiceObj = new MD5CryptoServiceProvider();
    }
}
