/*
 * Wraps a list of MIDInfo; the property returns the same list object given to the constructor, so
 * changes to it show through.
 */
using obviro.mm.avt.FeaturePluginHost;
using System.Collections.Generic;

namespace obviro.mm.avt.BaseFeaturePluginNS.Utility
{
    class SimilarModulesInfo : ISimilarModulesInfo
    {
        private List<MIDInfo> _similarModules;

        public List<MIDInfo> SimilarModules { get { return _similarModules; } }

        public SimilarModulesInfo(List<MIDInfo> similarModules)
        {
            _similarModules = similarModules;
        }
    }
}
