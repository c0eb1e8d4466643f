/*
 * Base WPF user control for topology views. Subclasses may override the two virtual block lookups,
 * which here return new empty lists, and hook their checkboxes' Checked and Unchecked events to
 * the two protected handlers. Those handlers look up the sender's block name through
 * BlockNameManager and raise OnBlockCheckChanged with true or false.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using obviro.mm.avt.HelpWindowUtilsNS.WPFUtility;
using System.Windows;
using obviro.mm.avt.FluenceCustomControls.Views;

namespace obviro.mm.avt.OBPM_Controls.KymeraUserControl
{
    public class BaseTopologyUserCtl : UserControl
    {
        protected IToolTipProvider _toolTipProvider;

        /// <summary>
        /// BaseTopologyUserCtl ctor.
        /// </summary>
        /// <param name="toolTipProvider"></param>
        protected BaseTopologyUserCtl(IToolTipProvider toolTipProvider)
        {
           
        }


        /// <summary>
        /// Returns a fresh empty list on each call, so callers may change it freely; the version
        /// map is not read here.
        /// </summary>
        public virtual List<string> GetAlwaysSelectedBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string>();
        }

        public virtual List<string> GetAlwaysSelectedRTMBlocks(Dictionary<uint, uint?> interfaceIdToVersionMap)
        {
            return new List<string>();
        }

        #region Block Check/UnCheck event handling

        public event BlockCheckChangedEventHandler OnBlockCheckChanged;

        /// <summary>
        /// A sender that is not a DependencyObject raises nothing, and with no subscribers nothing
        /// is raised either.
        /// </summary>
        protected void Block_Checked(object sender, RoutedEventArgs e)
        {
            DependencyObject blockCheckBox = sender as DependencyObject;

            if (blockCheckBox != null)
            {
                string blockName = BlockNameManager.GetBlockName(blockCheckBox);

                //Raise event
                if (OnBlockCheckChanged != null)
                {
                    OnBlockCheckChanged(blockName, true);
                }                
            }
        }

        /// <summary>
        /// Same as Block_Checked but reports false, so one subscriber can track both states.
        /// </summary>
        protected void Block_UnChecked(object sender, RoutedEventArgs e)
        {
            DependencyObject blockCheckBox = sender as DependencyObject;

            if (blockCheckBox != null)
            {
                string blockName = BlockNameManager.GetBlockName(blockCheckBox);

                //Raise event
                if (OnBlockCheckChanged != null)
                {
                    OnBlockCheckChanged(blockName, false);
                }
            }
        }

        #endregion Block Check/UnCheck event handling
    }
}
