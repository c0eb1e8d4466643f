/*
 * Creates the DIRANA3 codec path designer. The controller passes the host object, the connection
 * flag and the Definitions_IDs resource to its base class. GetCodecPathDesignerView builds a
 * profile database from the host's profiles, wraps it in a view model and returns a new view bound
 * to it.
 */
using System.Collections.Generic;
using System.Text;
using System.Collections;

using obviro.mm.avt.CodecPluginHost;

using obviro.mm.avt.CodecPlugin.PluginBaseClasses.Models;
using obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner;
using System.Windows.Controls;


namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner
{
    class PathDesignerController : BaseCDSPPathDesignerController
    {
        internal PathDesignerController(ICPH_CodecPathDesigner  codecPathDesignerHostObject
                                       , bool targetConnected
                                       )
            : base(codecPathDesignerHostObject
                    , targetConnected
                    , Properties.Resources.Definitions_IDs
                    , null
                    ) {}

        public override void GetCodecPathDesignerView(IEnumerator<CodecProfile> codecProfileEnumerator, out UserControl codecDesignerViewControl)
        {
            uint profileTemplateId = 78075; //Dirana3 Decoder Profile ID : 78.075
            
            // The database is built from the given enumerator together with profileTemplateId and
            // this controller.
            CodecProfileDataBase codecProfileDataBase = CodecProfileDataBase.BuildFromEnumerator(codecProfileEnumerator, profileTemplateId, this); 

            CodecPathDesignerViewModel viewModelObject = new CodecPathDesignerViewModel(codecProfileDataBase, m_targetConnected);
            codecDesignerViewControl = new CodecPathDesignerView();            
            // The view gets its data only through DataContext; the caller receives the control
            // through the out parameter.
            codecDesignerViewControl.DataContext = viewModelObject ;

        }
    }
}
