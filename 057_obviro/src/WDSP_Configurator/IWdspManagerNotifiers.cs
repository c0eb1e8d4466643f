using System;

namespace WDSP_Configurator
{
    /// <summary>
    /// Right now - the device manager is the only class that implements the interface - but may be more
    /// in future...
    /// </summary>
    public interface IWdspDeviceModifier
    {
        /// <summary>
        /// When the selected device is changed in any dialog, the information is communicated to the 
        /// device manager - which then changes the image...
        /// </summary>
        void SelectedDeviceChanged(WDSPDeviceInfo devInfo);
    }
    /// <summary>
    /// Right now, the use-case manager is the only class that implements this interface - but may be more than one class
    /// in the future...
    /// </summary>
    public interface IWdspUsecaseModifier
    {
        /// <summary>
        /// Called on each implementer when the selected use case changes in any dialog.
        /// </summary>
        void SelectedUsecaseChanged(UseCase uc);
        
        /// <summary>
        /// Passes only the ID because the use case no longer exists when this is called.
        /// </summary>
        void UsecaseIsDeleted(UInt32 ucID);
    }

    /// <summary>
    /// Right now, the graph validator is the only class that implements this interface
    /// </summary>
    public interface IWdspSgtModifier
    {
        /// <summary>
        /// Passes only the ID of the deleted graph so implementers can drop anything that refers to
        /// it.
        /// </summary>
        void SgtIsDeleted(UInt32 sgtID);
    }


    /// <summary>
    /// Raised when a use case list item's include state changes.
    /// </summary>
    public interface IUsecaseListViewItemIncludeModifier
    {
        /// <summary>
        /// The item info carries the changed include state.
        /// </summary>
        void IncludeChanged(UsecaseListViewItemInfo ucItemInfo);
    }

    /// <summary>
    /// Same pattern as the use case include notifier, for graph list items.
    /// </summary>
    public interface ISgtListViewItemIncludeModifier
    {
        void IncludeChanged(SGTListViewItemInfo sgtItemInfo);
    }

}
