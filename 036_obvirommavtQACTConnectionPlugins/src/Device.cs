/*
 * A transport contract: list devices as an index-to-name map, connect by one of those indices,
 * exchange command objects, disconnect and poll readiness.
 */
namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    using System;
    using System.Collections.Generic;
    using obviro.mm.avt.QACT.ConnectionManager;

    enum TRANSPORTER_TYPE
    {
        Unknown = 0,
        KYMERA_SPI = 1,
    }

    interface ITransporter
    {
        TRANSPORTER_TYPE Transporter_Type { get; }

        CPResult GetConnectedDeviceList( out Dictionary<int, string> devIndex_NameMap );
        CPResult ConnectToDevice( int index, ref string strPhoneName );
        CPResult DisconnectFromDevice();
        /// <summary>
        /// Both calls take the command by ref, so an implementation may substitute a different
        /// object for the caller's.
        /// </summary>
        CPResult GetData( ref BaseKymeraCommand cmdObj );
        CPResult SetData( ref BaseKymeraCommand cmdObj );
        Boolean CheckDeviceReady( ref Boolean bDeviceReady, out string strError );

        void SetKalAccessDLLfolder( string path );
        void SetWorkspaceFile( string path );
    }
}
