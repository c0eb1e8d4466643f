/*
 * Tree node for a struct definition, labelled by its Name in SemiBold, with a Description setter
 * that writes through to the struct and raises DescriptionText. At construction each entry of the
 * struct's ChildrenList becomes a child node through BaseTreeViewModelFactory, with this node as
 * parent. Entries for which the factory returns null are not added.
 */
using System.Windows;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class StructTreeViewModel : BaseTreeViewModel
    {
        IStruct _structDefinition;
        public override string DisplayText
        {
            get { return _structDefinition.Name; }
        }
        public override string DescriptionText
        {
            get
            {
                return _structDefinition.Description;
            }
            set
            {
                _structDefinition.Description = value;
                RaisePropertyChanged( "DescriptionText" );
            }
        }
        public override FontWeight FontWeight
        {
            get
            {
                return FontWeights.SemiBold;
            }
        }

        public StructTreeViewModel( BaseTreeViewModel parentNode, IStruct structDefinition )
            : base( parentNode )
        {
            _structDefinition = structDefinition;
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            foreach( var elementDefinition in _structDefinition.ChildrenList )
            {
                var childTreeViewModel = BaseTreeViewModelFactory.GetBaseTreeViewModel( elementDefinition, this );
                // A null result drops that entry from the tree without any error.
                if( childTreeViewModel != null )
                {
                    _childNodes.Add( childTreeViewModel );
                }
            }
        }
    }
}
