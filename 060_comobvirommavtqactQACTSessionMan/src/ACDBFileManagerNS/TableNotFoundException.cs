/*
 * Exception that carries only a message, for a table that cannot be found.
 */
using System;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal class TableNotFoundException : Exception
    {
        public TableNotFoundException(string message)
            : base(message)
        {
        }
    }
}
