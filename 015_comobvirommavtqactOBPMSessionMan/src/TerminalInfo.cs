/*
 * Holds two string lists, input-terminal entries and output entries, both created empty so callers
 * can add to them without null checks.
 */
using System.Collections.Generic;

namespace com.obviro.mm.avt.qact.OBPMSessionManager
{
    public class TerminalInfo
    {
        public List<string> liststrInputTerInfo;
        public List<string> liststrOutputInfo;
        public TerminalInfo()
        {
            liststrInputTerInfo = new List<string>();
            liststrOutputInfo=new List<string>();
        }

    }
}
