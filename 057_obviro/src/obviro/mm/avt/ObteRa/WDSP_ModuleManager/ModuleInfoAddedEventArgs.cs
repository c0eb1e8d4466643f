/*
 * Event data for the result of adding one module: identifying and loading details, whether it was
 * added, and an error message.
 */
using System;

namespace obviro.mm.avt.ObteRa.WDSP_ModuleManager
{
    internal class ModuleInfoAddedEventArgs : EventArgs
    {
        public uint ModuleId {  get; set; }
        public MODULE_LOADING_TYPE ModuleLoadingType {  get; set; }
        public LOADING_METAINFO LoadingMetaInfo { get; set; }
        public string LibraryFilePath { get; set; }
        public bool IsAdded { get; set; }
        public string ErrorMessage { get; set; }
    }
}
