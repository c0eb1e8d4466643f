/*
 * Defines tree nodes below a use case: SGTViewModel for a subgraph, ModuleViewModel for each
 * module in that subgraph, and ParamViewModel holding only a name and an id. A subgraph node
 * builds one module child per entry in the subgraph's ModuleList. Filtering flows downward: the
 * subgraph tests its own name and hex id, then asks each module child. A node expands when it or
 * any child matched.
 */
using System;
using System.Linq;
using obviro.mm.avt.UtilityLib.GraphDefinitionNS;

namespace obviro.mm.avt.DiffMergeWizard.ViewModels.NavigationPageViewModels
{
    internal class SGTViewModel : TreeViewItemViewModel
    {

        private string _sgtName;
        private uint _sgtId;
        public string SgtName
        {
            get { return _sgtName; }
            set { _sgtName = value; }
        }

        public uint SgtId
        {
            get { return _sgtId; }
            set { _sgtId = value; }
        }

        /// <summary>
        /// Copies the name and id from subgraphData and creates one ModuleViewModel child for each
        /// module in ModuleList. The name is also shown as the node's label.
        /// </summary>
        internal SGTViewModel(TreeViewItemViewModel parent, ISubGraphData subgraphData)
            : base(parent)
        {
            _sgtName = subgraphData.SubGraphName;
            _sgtId = subgraphData.SubGraphId;

            foreach (IModuleData moduleData in subgraphData.ModuleList)
            {
                ModuleViewModel modViewModel = new ModuleViewModel(this, moduleData);
                Children.Add(modViewModel);
            }
            this.DisplayName = _sgtName;
        }

        internal bool FilterData(string searchTextValLowerCase)
        {
            bool found = false;
            // As in the other nodes, the id is compared in lowercased 8-digit hex, and an empty
            // search never counts as a match at this level.
            if (SgtName.ToLower().Contains(searchTextValLowerCase) ||
                SgtId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
            {
                if (searchTextValLowerCase != "")
                {
                    found = true;
                }
            }

            // Only ModuleViewModel children are asked. Any other child type is skipped by the
            // as-cast and cannot make the subgraph match. There is no early exit, so every module
            // updates its own expansion state.
            foreach (TreeViewItemViewModel modViewModel in Children)
            {
                ModuleViewModel moduleViewModel = modViewModel as ModuleViewModel;
                if (null != moduleViewModel)
                {
                    if (true == moduleViewModel.FilterData(searchTextValLowerCase))
                    {
                        found = true;
                    }
                }
            }

            if (found == true)
            {
                IsExpanded = true;
            }
            else
            {
                IsExpanded = false;
            }

            return found;
        }
    }

    internal class ModuleViewModel : TreeViewItemViewModel
    {
        private string _moduleName;
        private uint _moduleId;
        private uint _instanceId;

        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        public uint ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        public uint InstanceId
        {
            get { return _instanceId; }
            set { _instanceId = value; }
        }

        /// <summary>
        /// InstanceId is stored but is not used by FilterData.
        /// </summary>
        internal ModuleViewModel(TreeViewItemViewModel parent, IModuleData moduleData)
            : base(parent)
        {
            _moduleName = moduleData.ModuleName;
            _moduleId = moduleData.ModuleId;
            _instanceId = moduleData.InstanceId;

            this.DisplayName = _moduleName;
        }

        internal bool FilterData(string searchTextValLowerCase)
        {
            // Only the name and the hex module id are searched. The result is written straight
            // into IsExpanded: a matching module expands, and a non-match or an empty search
            // collapses it.
            if (ModuleName.ToLower().Contains(searchTextValLowerCase) ||
                ModuleId.ToString("X8").ToLower().Contains(searchTextValLowerCase))
            {
                if (searchTextValLowerCase != "")
                {
                    IsExpanded = true;
                }
                else
                {
                    IsExpanded = false;
                }
            }
            else
            {
                IsExpanded = false;
            }
            // The return value is the expansion state just set, so true means the module matched a
            // non-empty search.
            return IsExpanded;
        }
    }

    internal class ParamViewModel : TreeViewItemViewModel
    {
        private string _paramName;
        private uint _paramId;

        public string ParamName
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        public uint ParamId
        {
            get { return _paramId; }
            set { _paramId = value; }
        }

        /// <summary>
        /// Unlike the other nodes, this constructor does not set DisplayName and creates no
        /// children.
        /// </summary>
        internal ParamViewModel(TreeViewItemViewModel parent, string name, uint id)
            : base(parent)
        {
            _paramName = name;
            _paramId = id;
        }
    }
}
