/*
 * File operations that return OBPMRESULT: open a path, close, load and save HTF, and show a
 * workspace file.
 */
namespace obviro.mm.avt.OBPM.Controller
{
    // Abstract interface of FileAccess module.
    public interface IFileAccess
    {
        OBPMRESULT OpenFile(string filePath);

        OBPMRESULT Close();

        OBPMRESULT LoadHTF();

        OBPMRESULT SaveHTF();
        
        OBPMRESULT ShowWorkspaceFile(string workspacefile);
    }
}
