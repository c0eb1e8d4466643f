/*
 * Defines two callback delegates that fill an IModuleData by reference. The second also receives a
 * table ID and a map from index type to index value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.FeaturePlugin;


namespace obviro.mm.avt.QACT.Controller.PluginManager
{
    public delegate void DelegetGetUIPersistData(ref IModuleData moduleData);
    public delegate void DelegetGetUIPersistDataWDSP(uint tblID, Dictionary<TABLE_INDEX, UInt32> indices, ref IModuleData moduleData);
}
