using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System.Windows.Controls;

namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    /// <summary>
    /// Provides th methos for Diff/Merge Operation
    /// </summary>
    public interface IPM_DiffMerge
    {
        /// <summary>
        /// Used when BothSide data is not loaded in QACT 
        /// (Repository OR User selected ACDBFiles or Files imported within Workspace)
        /// </summary>
        /// <param name="MID">Key Parameter - Module ID</param>
        /// <param name="PID">Key Parameter - Parameter ID</param>
        /// <param name="leftParamDefinition">Left Side Pram Definition Interfcae</param>
        /// <param name="rightParamDefinition">Right Side Pram Definition Interfcae</param>
        /// <param name="PIDCompareControl">Comparision WPF control</param>
        /// <returns>Result of Execution</returns>
        QACTRESULT CompareModuleData(uint MID, uint PID, IParamDefinition leftParamDefinition, IParamDefinition rightParamDefinition, out Control PIDCompareControl);

        /// <summary>
        /// Used When one leftside data is not loaded in QACT (Repository OR User selected ACDBFiles or Files imported within Workspace) 
        /// and Right Side Data is loaded in QACT.
        /// </summary>
        /// <param name="MID">Key Parameter - Module ID</param>
        /// <param name="PID">Key Parameter - Parameter ID</param>
        /// <param name="LeftPIDData">Left Side Binary Data</param>
        /// <param name="leftParamDefinition">Left Side Pram Definition Interfcae</param>
        /// <param name="RightPIDData">Right Side Binary Data</param>
        /// <param name="rightParamDefinition">Right Side Pram Definition Interfcae</param>
        /// <param name="PIDCompareControl">Comparision WPF control</param>
        /// <returns>Result of Execution</returns>
        QACTRESULT CompareModuleData(uint MID, uint PID, byte[] LeftPIDData,  IParamDefinition leftParamDefinition, byte[] RightPIDData, IParamDefinition rightParamDefinition, out Control PIDCompareControl);

        /// <summary>
        /// Overload that takes only the raw left and right binary data, with no parameter
        /// definitions. Any interpretation of the bytes is left to the implementation. Both arrays
        /// are keyed by the same MID and PID, so a mismatched pair compares data from two different
        /// parameters.
        /// </summary>
        QACTRESULT CompareModuleData(uint MID, uint PID, byte[] LeftPIDData, byte[] RightPIDData, out Control PIDCompareControl);
    }
}
