/*
 * A leaf module node in the navigation tree. Unlike device and table nodes, it sets up no child
 * collection, and its automation identifier is its display text.
 */
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using obviro.mm.avt.CodecPlugin.Dirana3.Definitions;

namespace obviro.mm.avt.CodecPlugin.Dirana3.DataCalibration.ViewModels
{
    public class ModuleDefinitionViewModel : BaseNavigationNodeViewModel
    {

        public string AutomationID
        {
            get { return this.DisplayText; }
        }

        #region Constructors
        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="moduleName"></param>
        /// <param name="moduleId"></param>
        /// <param name="parentNode"></param>
        public ModuleDefinitionViewModel(string moduleName, uint moduleId, BaseNavigationNodeViewModel parentNode)
            : base(moduleName, moduleId, null, parentNode)
        {
        }
        #endregion
    }
}
