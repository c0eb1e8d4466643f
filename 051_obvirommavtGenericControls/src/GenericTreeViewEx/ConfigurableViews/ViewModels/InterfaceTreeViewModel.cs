/*
 * Tree node for one parameter definition, labelled by ParamName and always drawn SemiBold. Its
 * description setter writes ParamDescription and raises DescriptionText. At construction each
 * entry of ElementsList is passed to BaseTreeViewModelFactory with this node as parent. Entries
 * for which the factory returns null are left out of the tree.
 */
using System.Windows;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class InterfaceTreeViewModel : BaseTreeViewModel
    {
        IParamDefinition _paramDefinition;
        public override string DisplayText
        {
            get { return _paramDefinition.ParamName; }
        }
        public override string DescriptionText
        {
            set
            {
                _paramDefinition.ParamDescription = value;
                RaisePropertyChanged( "DescriptionText" );
            }
            get { return _paramDefinition.ParamDescription; }
        }
        public override FontWeight FontWeight
        {
            get { return FontWeights.SemiBold; }
        }

        public InterfaceTreeViewModel( BaseTreeViewModel parentNode, IParamDefinition paramDefintion )
            : base( parentNode )
        {
            // Assigned before InitializeViewModel, which walks this definition's ElementsList to
            // build the children.
            _paramDefinition = paramDefintion;
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            foreach( var elementDefinition in _paramDefinition.ElementsList )
            {
                var childTreeViewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel( elementDefinition, this );
                if( childTreeViewModel != null )
                {
                    _childNodes.Add( childTreeViewModel );
                }
            }
        }
    }
}
