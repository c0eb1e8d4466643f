/*
 * Two enums: module kinds, numbered from Generic 0 to Depacketizer 5, and preload modes, from
 * ON_USE 0 to USE_FROM_BUILD 2.
 */
using System;
using System.Windows;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.Enums;

namespace QACT_v3.OpenDspDesigner.ModuleManager.Views
{
    public enum ModuleType
    {
        Generic,
        Decoder,
        Encoder,
        Converter,
        Packetizer,
        Depacketizer
    }

    public enum PreloadType
    {
        ON_USE,
        IMMEDIATE,
        USE_FROM_BUILD
    }
}
