/*
 * Defines an internal numbering of module variants and a plugin class that MEF can discover under
 * the IFeaturePlugin contract. The class is tagged with a long list of numeric
 * FeaturePluginAttribute values. At construction it hands the two resource definitions to
 * BaseFeaturePlugin. It then builds one calibration view from the base class's supported-module
 * list. Its overridden members return a fixed description and the stored calibration and
 * diff/merge handles.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using obviro.mm.avt.BaseFeaturePluginNS;
using obviro.mm.avt.FeaturePlugin;
using obviro.mm.avt.CVCSendFeaturePlugin.Properties;
using obviro.mm.avt.CVCSendFeaturePlugin.CalibrationView;

namespace obviro.mm.avt.CVCSendFeaturePlugin
{
    /// <summary>
    /// No member after UNKNOWN has an explicit value, so each one is the previous value plus one,
    /// which is what the trailing comments record. Inserting, removing or reordering a member
    /// shifts every later number, and any stored or transmitted value would then name a different
    /// module.
    /// </summary>
    enum ECNS_MODULE
    {
        /// <summary>
        /// Zero is also the default value of any uninitialised field of this enum type, so an unset
        /// value reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        S1M_HS_NB,  //=1
        S1M_HS_WB,  //=2
        S2M_HSE_NB,  //=3
        S2M_HSE_WB, //=4
        S2M_HSB_NB,  //=5
        S2M_HSB_WB, //=6
        S1M_SPKR_NB,  //=7
        S1M_SPKR_WB, //=8
        S2M_SPKRB_NB, //=9
        S2M_SPKRB_WB, //=10
        S1M_AUTO_NB, //=11
        S1M_AUTO_WB,  //=12
        S2M_AUTO_NB, //=13
        S2M_AUTO_WB,  //=14
        S3M_SPKRB_NB, //=15
        S3M_SPKRB_WB, //=16
        S4M_SPKRB_NB,  //=17
        S4M_SPKRB_WB, //=18
        S3M_HSE_NB, //=19
        S3M_HSE_WB, //=20
        S3M_HSB_NB,  //=21
        S3M_HSB_WB,  //=22
        S3M_SPKRCIRC_NB, //=23
        S3M_SPKRCIRC_WB,  //=24
        S4M_SPKRCIRC_NB,  //=25
        S4M_SPKRCIRC_WB, //=26
        S1M_AUTO_UWB,  //=27
        S1M_AUTO_SWB,  //=28
        S1M_AUTO_FB,  //=29
        S2M_AUTO_UWB, //=30
        S2M_AUTO_SWB, //=31
        S2M_AUTO_FB,  //=32
        S1M_HS_UWB, //=33
        S1M_HS_SWB,  //=34
        S1M_HS_FB,   //=35
        S2M_HSE_UWB,  //=36
        S2M_HSE_SWB, //=37
        S2M_HSE_FB,  //=38
        S2M_HSB_UWB,  //=39
        S2M_HSB_SWB, //=40
        S2M_HSB_FB,  //=41
        S3M_HSE_UWB, //=42
        S3M_HSE_SWB,  //=43
        S3M_HSE_FB,  //=44
        S3M_HSB_UWB, //=45
        S3M_HSB_SWB, //=46
        S3M_HSB_FB,  //=47
        S1M_SPKR_UWB,  //=48
        S1M_SPKR_SWB,  //=49
        S1M_SPKR_FB, //=50
        S2M_SPKRB_UWB,  //=51
        S2M_SPKRB_SWB, //=52
        S2M_SPKRB_FB,  //=53
        S3M_SPKRB_UWB, //=54
        S3M_SPKRB_SWB, //=55
        S3M_SPKRB_FB, //=56
        S4M_SPKRB_UWB, //=57
        S4M_SPKRB_SWB, //=58
        S4M_SPKRB_FB, //=59
        S3M_SPKRCIRC_UWB,  //=60
        S3M_SPKRCIRC_SWB, //=61
        S3M_SPKRCIRC_FB, //=62
        S4M_SPKRCIRC_UWB,  //=63
        S4M_SPKRCIRC_SWB, //=64
        S4M_SPKRCIRC_FB, //=65
        /// <summary>
        /// This is the only VA entry in this block, and it has no NB counterpart; it takes the last
        /// slot, 66, after all the UWB, SWB and FB entries.
        /// </summary>
        S3M_SPKRCIRC_VA_WB,  //=66

        /// <summary>
        /// The second block repeats the first block's names with a _DOWNLOAD suffix but in a
        /// different order, so the gap between a module and its twin is not constant. The first 26
        /// entries keep the gap at 66, as in S1M_HS_NB = 1 and S1M_HS_NB_DOWNLOAD = 67.
        /// </summary>
        S1M_HS_NB_DOWNLOAD,  //=67
        S1M_HS_WB_DOWNLOAD,  //=68
        S2M_HSE_NB_DOWNLOAD,  //=69
        S2M_HSE_WB_DOWNLOAD, //=70
        S2M_HSB_NB_DOWNLOAD,  //=71
        S2M_HSB_WB_DOWNLOAD, //=72
        S1M_SPKR_NB_DOWNLOAD,  //=73
        S1M_SPKR_WB_DOWNLOAD, //=74
        S2M_SPKRB_NB_DOWNLOAD, //=75
        S2M_SPKRB_WB_DOWNLOAD, //=76
        S1M_AUTO_NB_DOWNLOAD, //=77
        S1M_AUTO_WB_DOWNLOAD,  //=78
        S2M_AUTO_NB_DOWNLOAD, //=79
        S2M_AUTO_WB_DOWNLOAD,  //=80
        S3M_SPKRB_NB_DOWNLOAD, //=81
        S3M_SPKRB_WB_DOWNLOAD, //=82
        S4M_SPKRB_NB_DOWNLOAD,  //=83
        S4M_SPKRB_WB_DOWNLOAD, //=84
        S3M_HSE_NB_DOWNLOAD, //=85
        S3M_HSE_WB_DOWNLOAD, //=86
        S3M_HSB_NB_DOWNLOAD,  //=87
        S3M_HSB_WB_DOWNLOAD,  //=88
        S3M_SPKRCIRC_NB_DOWNLOAD, //=89
        S3M_SPKRCIRC_WB_DOWNLOAD,  //=90
        S4M_SPKRCIRC_NB_DOWNLOAD,  //=91
        S4M_SPKRCIRC_WB_DOWNLOAD, //=92
        /// <summary>
        /// The VA twin comes straight after the NB/WB entries, giving a gap of 27 from 66 to 93.
        /// Every entry after it is shifted by one, for example S1M_AUTO_UWB = 27 and
        /// S1M_AUTO_UWB_DOWNLOAD = 94, a gap of 67.
        /// </summary>
        S3M_SPKRCIRC_VA_WB_DOWNLOAD,  //=93
        S1M_AUTO_UWB_DOWNLOAD,  //=94
        S1M_AUTO_SWB_DOWNLOAD,  //=95
        S1M_AUTO_FB_DOWNLOAD,  //=96
        S2M_AUTO_UWB_DOWNLOAD, //=97
        S2M_AUTO_SWB_DOWNLOAD, //=98
        S2M_AUTO_FB_DOWNLOAD,  //=99
        S1M_HS_UWB_DOWNLOAD, //=100
        S1M_HS_SWB_DOWNLOAD,  //=101
        S1M_HS_FB_DOWNLOAD,   //=102
        S2M_HSE_UWB_DOWNLOAD,  //=103
        S2M_HSE_SWB_DOWNLOAD, //=104
        S2M_HSE_FB_DOWNLOAD,  //=105
        S2M_HSB_UWB_DOWNLOAD,  //=106
        S2M_HSB_SWB_DOWNLOAD, //=107
        S2M_HSB_FB_DOWNLOAD,  //=108
        S3M_HSE_UWB_DOWNLOAD, //=109
        S3M_HSE_SWB_DOWNLOAD,  //=110
        S3M_HSE_FB_DOWNLOAD,  //=111
        S3M_HSB_UWB_DOWNLOAD, //=112
        S3M_HSB_SWB_DOWNLOAD, //=113
        S3M_HSB_FB_DOWNLOAD,  //=114
        S1M_SPKR_UWB_DOWNLOAD,  //=115
        S1M_SPKR_SWB_DOWNLOAD,  //=116
        S1M_SPKR_FB_DOWNLOAD, //=117
        S2M_SPKRB_UWB_DOWNLOAD,  //=118
        S2M_SPKRB_SWB_DOWNLOAD, //=119
        S2M_SPKRB_FB_DOWNLOAD,  //=120
        S3M_SPKRB_UWB_DOWNLOAD, //=121
        S3M_SPKRB_SWB_DOWNLOAD, //=122
        S3M_SPKRB_FB_DOWNLOAD, //=123
        S4M_SPKRB_UWB_DOWNLOAD, //=124
        S4M_SPKRB_SWB_DOWNLOAD, //=125
        S4M_SPKRB_FB_DOWNLOAD, //=126
        S3M_SPKRCIRC_UWB_DOWNLOAD,  //=127
        S3M_SPKRCIRC_SWB_DOWNLOAD, //=128
        S3M_SPKRCIRC_FB_DOWNLOAD, //=129
        S4M_SPKRCIRC_UWB_DOWNLOAD,  //=130
        S4M_SPKRCIRC_SWB_DOWNLOAD, //=131
        S4M_SPKRCIRC_FB_DOWNLOAD, //=132
    };

    // Each attribute carries one unsigned number, and the class holds many instances, so the
    // attribute type must allow repeated use. The numbers fall into two ranges, 28 to 125 and
    // 16387 to 16518, and are not in numeric order. Export registers the class under the
    // IFeaturePlugin interface rather than its concrete type, so MEF consumers find it through
    // that contract.
    [FeaturePluginAttribute(92u)]
    [FeaturePluginAttribute(100u)]
    [FeaturePluginAttribute(101u)]
    [FeaturePluginAttribute(16406u)]
    [FeaturePluginAttribute(16405u)]
    [FeaturePluginAttribute(16404u)]
    [FeaturePluginAttribute(16403u)]
    [FeaturePluginAttribute(35u)]
    [FeaturePluginAttribute(36u)]
    [FeaturePluginAttribute(37u)]
    [FeaturePluginAttribute(38u)]
    [FeaturePluginAttribute(39u)]
    [FeaturePluginAttribute(40u)]
    [FeaturePluginAttribute(41u)]
    [FeaturePluginAttribute(42u)]
    [FeaturePluginAttribute(45u)]
    [FeaturePluginAttribute(46u)]
    [FeaturePluginAttribute(28u)]
    [FeaturePluginAttribute(30u)]
    [FeaturePluginAttribute(32u)]
    [FeaturePluginAttribute(33u)]
    [FeaturePluginAttribute(68u)]
    [FeaturePluginAttribute(69u)]
    [FeaturePluginAttribute(70u)]
    [FeaturePluginAttribute(71u)]
    [FeaturePluginAttribute(75u)]
    [FeaturePluginAttribute(76u)]
    [FeaturePluginAttribute(77u)]
    [FeaturePluginAttribute(78u)]
    [FeaturePluginAttribute(79u)]
    [FeaturePluginAttribute(80u)]
    [FeaturePluginAttribute(81u)]
    [FeaturePluginAttribute(82u)]
    [FeaturePluginAttribute(86u)]
    [FeaturePluginAttribute(87u)]
    [FeaturePluginAttribute(88u)]
    [FeaturePluginAttribute(89u)]
    [FeaturePluginAttribute(90u)]
    [FeaturePluginAttribute(91u)]
    [FeaturePluginAttribute(93u)]
    [FeaturePluginAttribute(94u)]
    [FeaturePluginAttribute(95u)]
    [FeaturePluginAttribute(96u)]
    [FeaturePluginAttribute(97u)]
    [FeaturePluginAttribute(98u)]
    [FeaturePluginAttribute(99u)]
    [FeaturePluginAttribute(102u)]
    [FeaturePluginAttribute(103u)]
    [FeaturePluginAttribute(104u)]
    [FeaturePluginAttribute(105u)]
    [FeaturePluginAttribute(106u)]
    [FeaturePluginAttribute(107u)]
    [FeaturePluginAttribute(108u)]
    [FeaturePluginAttribute(109u)]
    [FeaturePluginAttribute(110u)]
    [FeaturePluginAttribute(111u)]
    [FeaturePluginAttribute(112u)]
    [FeaturePluginAttribute(113u)]
    [FeaturePluginAttribute(114u)]
    [FeaturePluginAttribute(115u)]
    [FeaturePluginAttribute(116u)]
    [FeaturePluginAttribute(117u)]
    [FeaturePluginAttribute(118u)]
    [FeaturePluginAttribute(119u)]
    [FeaturePluginAttribute(120u)]
    [FeaturePluginAttribute(121u)]
    [FeaturePluginAttribute(122u)]
    [FeaturePluginAttribute(123u)]
    [FeaturePluginAttribute(124u)]
    [FeaturePluginAttribute(125u)]
    [FeaturePluginAttribute(16402u)]
    [FeaturePluginAttribute(16432u)]
    [FeaturePluginAttribute(16407u)]
    [FeaturePluginAttribute(16461u)]
    [FeaturePluginAttribute(16387u)]
    [FeaturePluginAttribute(16409u)]
    [FeaturePluginAttribute(16410u)]
    [FeaturePluginAttribute(16398u)]
    [FeaturePluginAttribute(16399u)]
    [FeaturePluginAttribute(16400u)]
    [FeaturePluginAttribute(16401u)]
    [FeaturePluginAttribute(16411u)]
    [FeaturePluginAttribute(16412u)]
    [FeaturePluginAttribute(16413u)]
    [FeaturePluginAttribute(16414u)]
    [FeaturePluginAttribute(16415u)]
    [FeaturePluginAttribute(16416u)]
    [FeaturePluginAttribute(16417u)]
    [FeaturePluginAttribute(16418u)]
    [FeaturePluginAttribute(16419u)]
    [FeaturePluginAttribute(16420u)]
    [FeaturePluginAttribute(16421u)]
    [FeaturePluginAttribute(16422u)]
    [FeaturePluginAttribute(16518u)]
    [FeaturePluginAttribute(16423u)]
    [FeaturePluginAttribute(16424u)]
    [FeaturePluginAttribute(16425u)]
    [FeaturePluginAttribute(16426u)]
    [FeaturePluginAttribute(16427u)]
    [FeaturePluginAttribute(16428u)]
    [FeaturePluginAttribute(16429u)]
    [FeaturePluginAttribute(16430u)]
    [FeaturePluginAttribute(16431u)]
    [FeaturePluginAttribute(16408u)]
    [FeaturePluginAttribute(16433u)]
    [FeaturePluginAttribute(16434u)]
    [FeaturePluginAttribute(16435u)]
    [FeaturePluginAttribute(16436u)]
    [FeaturePluginAttribute(16437u)]
    [FeaturePluginAttribute(16438u)]
    [FeaturePluginAttribute(16439u)]
    [FeaturePluginAttribute(16440u)]
    [FeaturePluginAttribute(16441u)]
    [FeaturePluginAttribute(16442u)]
    [FeaturePluginAttribute(16443u)]
    [FeaturePluginAttribute(16444u)]
    [FeaturePluginAttribute(16445u)]
    [FeaturePluginAttribute(16446u)]
    [FeaturePluginAttribute(16447u)]
    [FeaturePluginAttribute(16448u)]
    [FeaturePluginAttribute(16449u)]
    [FeaturePluginAttribute(16450u)]
    [FeaturePluginAttribute(16451u)]
    [FeaturePluginAttribute(16452u)]
    [FeaturePluginAttribute(16453u)]
    [FeaturePluginAttribute(16454u)]
    [FeaturePluginAttribute(16455u)]
    [FeaturePluginAttribute(16456u)]
    [FeaturePluginAttribute(16457u)]
    [FeaturePluginAttribute(16458u)]
    [FeaturePluginAttribute(16459u)]
    [FeaturePluginAttribute(16460u)]
    [Export(typeof(IFeaturePlugin))]
    public class FeaturePlugin : BaseFeaturePlugin
    {
        // Returned unchanged by the Description property.
        private const string DESCRIPTION = "This is a CVCSend Feature Plugin which can be used to generate the view for CVCSend Modules";

        // Created once in the constructor, so every read of hCalibrationView gets this same
        // instance for the plugin's lifetime.
        IFP_CalibrationView _calibrationViewHandle;
        // Held as is and handed out by hDiffMerge.
        IFP_DiffMerge      _diffMergeHandle;

        // Marks this as the constructor MEF uses to build the exported part; with no parameters,
        // MEF supplies nothing. The base constructor receives the module and interface definitions
        // from the project resources and runs before the body below.
        [ImportingConstructor]
        public FeaturePlugin() :
            base(Resources.ModuleDefinitions, Resources.InterfaceDefinitions)
        {
            // _supportedModulesReadOnlyList is inherited and read only after the base constructor
            // has finished, so the view receives whatever that constructor left in it. This has to
            // stay in the constructor body: a field initializer runs before the base constructor
            // and would read the list too early.
            _calibrationViewHandle = new FPCalibrationView(_supportedModulesReadOnlyList);
        }

        #region IPlugin Members

        // Overrides the base member with the constant text above.
        public override string Description
        {
            get { return DESCRIPTION; }
        }

        #endregion


        #region IFeaturePlugin Members


        // The handle is fixed at construction and never changes here, so callers may keep the
        // reference.
        public override IFP_CalibrationView hCalibrationView
        {
            get { return _calibrationViewHandle; }
        }

        // Returns the stored field directly, with no creation or caching step in this getter.
        public override IFP_DiffMerge hDiffMerge
        {
            get { return _diffMergeHandle; }
        }
       
        #endregion
    }

    
}
