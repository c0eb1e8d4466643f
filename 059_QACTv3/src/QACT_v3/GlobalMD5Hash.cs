/*
 * Holds one shared MD5 hasher in a public static field.
 */
using System.Security.Cryptography;

namespace QACT_v3
{
    public static class GlobalMD5Hash
    {
        public static MD5 Md5CryptoServiceObj = new MD5CryptoServiceProvider();
    }
}
