using System.Runtime.CompilerServices;

// The WCD9340 codec plugin drives its graph editor and data update wizard through this
// framework's GraphEditorPluginHost and DataUpdateWizardHost.
[assembly: InternalsVisibleTo("CodecPlugin.WCD9340")]
