/*
 * Declares a single operation: opening one file by its path.
 */
using System.ComponentModel.Composition;

namespace obviro.mm.avt.QACT.Controller
{
    public interface IFileOpen
    {
        QACTRESULT OpenFile(string filePath);
    }
}
