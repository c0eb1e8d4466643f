/*
 * Tree node for a struct array, labelled by its Name in SemiBold, with a Description setter that
 * writes through and raises DescriptionText. Its children come from the ChildrenList of
 * KeyStructureDefinition, not from the array itself. Each child is built by
 * BaseTreeViewModelFactory with this node as parent. Null results are skipped.
 */
using System.Windows;

using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ConfigurableViews.ViewModels
{
    internal class StructArrayTreeViewModel : BaseTreeViewModel
    {
        IStructArray _structArrayDefinition;
        public override string DisplayText
        {
            get
            {
                return _structArrayDefinition.Name;
            }
        }
        public override string DescriptionText
        {
            get
            {
                return _structArrayDefinition.Description;
            }
            set
            {
                _structArrayDefinition.Description = value;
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

        public StructArrayTreeViewModel( BaseTreeViewModel parentNode, IStructArray structArrayDefinition )
            : base( parentNode )
        {
            _structArrayDefinition = structArrayDefinition;
            InitializeViewModel();
        }

        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            // KeyStructureDefinition is dereferenced without a check, so it must be set before
            // this node is constructed.
            foreach( var elementDefinition in _structArrayDefinition.KeyStructureDefinition.ChildrenList )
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
