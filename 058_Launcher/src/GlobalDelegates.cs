using System;



namespace Launcher
{
    /// <summary>
    /// Delegate for connection configuration
    /// </summary>
    public delegate void ConnectionConfigurationDelegate();
    /// <summary>
    /// Delegate for connect target
    /// </summary>
    public delegate void ConnectTargetDelegate();
    /// <summary>
    /// Delegate for open file
    /// </summary>
    public delegate void OpenFileDelegate();

    /// <summary>
    /// Delegate for open file path
    /// </summary>
    public delegate void OpenFilePathDelegate(string filePath);

    /// <summary>
    /// Delegate for remove file path in MRU
    /// </summary>
    public delegate void RemoveFilePathDelegate(string filePath);

    /// <summary>
    /// Delegate for minimize window
    /// </summary>
    public delegate void MinimizeWindowDelegate();

    /// <summary>
    /// Delegate for close window
    /// </summary>
    public delegate void CloseWindowDelegate();

    /// <summary>
    /// Delegate for diffmerge
    /// </summary>
    public delegate void DiffMergeDelegate();

    /// <summary>
    /// Delegate for conversion wizard
    /// </summary>
    public delegate void ConversionWizardDelegate();

    /// <summary>
    /// Delegate for image wizard
    /// </summary>
    public delegate void ImageWizardDelegate();

    /// <summary>
    /// Delegate for user guide English
    /// </summary>
    public delegate void UserGuideEnglishDelegate();

    /// <summary>
    /// Delegate for user guide Chinese
    /// </summary>
    public delegate void UserGuideChineseDelegate();

    /// <summary>
    /// Delegate for release notes
    /// </summary>
    public delegate void ReleaseNotesDelegate();
}
