/*
 * Checks how copied name/value pairs are matched to an instance's pairs. CalculatePerfection
 * grades two names as Perfect, Fuzzy or Rouge. NameNodeMapper uses those grades to fill
 * Candidates, a map from each instance pair to the copied pair it takes, and sets MatchPerfection
 * on each matched instance pair. Copied pairs that relate to no instance name, and instance pairs
 * that nothing relates to, stay out of the map.
 */
using System.Collections.Generic;
using obviro.mm.avt.GenericControls.GenericTreeView;
using Xunit;
using Match = obviro.mm.avt.GenericControls.GenericTreeView.NameValuePair.MatchPerfectionType;

namespace QACT.Tests.GenericControls
{
    /// <summary>
    /// The name matching that InstanceDataMerger uses to paste copied name/value pairs into an
    /// instance: NameValuePair.CalculatePerfection and NameNodeMapper.
    /// </summary>
    public class InstanceDataMergerTests
    {
        [Fact]
        public void NamesMatchPerfectlyIgnoringCaseAndUnderscoresAndFuzzilyOnALongCommonRun()
        {
            Assert.Equal(Match.Perfect, NameValuePair.CalculatePerfection("Rx_Gain_Level", "rxgainlevel"));
            // "AecEnableFlag" lies wholly inside "AecEnableFlags2", and "Gain" sits at the end of
            // "RxGain". Both are graded Fuzzy, not Perfect.
            Assert.Equal(Match.Fuzzy, NameValuePair.CalculatePerfection("AecEnableFlag", "AecEnableFlags2"));
            Assert.Equal(Match.Fuzzy, NameValuePair.CalculatePerfection("Gain", "RxGain"));
            // Rouge is the no-match grade: "Gain" and "Delay" share no long run.
            Assert.Equal(Match.Rouge, NameValuePair.CalculatePerfection("Gain", "Delay"));
            Assert.Equal(Match.Rouge, NameValuePair.CalculatePerfection("_", "Gain"));
        }

        [Fact]
        public void MapperPairsEachCopiedValueWithTheNearestNameAndDropsUnrelatedOnes()
        {
            NameValuePair gain = new NameValuePair("Iface.Gain", "1");
            NameValuePair delay = new NameValuePair("Iface.Delay", "2");
            NameValuePair mute = new NameValuePair("Mute", "0");
            List<NameValuePair> instance = new List<NameValuePair> { gain, delay, mute };

            NameValuePair copiedDelay = new NameValuePair("Iface.Delay", "20");
            NameValuePair copiedGain = new NameValuePair("Iface.Gains", "10");
            NameValuePair copiedOther = new NameValuePair("Qq", "30");

            // The instance list comes first and the copied list second.
            NameNodeMapper mapper = new NameNodeMapper(instance, new List<NameValuePair> { copiedDelay, copiedGain, copiedOther });

            // Only two of the three instance pairs get a candidate. "Qq" relates to no instance
            // name, and "Mute" has no copied counterpart.
            Assert.Equal(2, mapper.Candidates.Count);
            Assert.Same(copiedDelay, mapper.Candidates[delay]);
            Assert.Equal(Match.Perfect, delay.MatchPerfection);
            // "Iface.Gains" is not an exact name, but it still lands on Iface.Gain with a Fuzzy
            // grade.
            Assert.Same(copiedGain, mapper.Candidates[gain]);
            Assert.Equal(Match.Fuzzy, gain.MatchPerfection);
            Assert.False(mapper.Candidates.ContainsKey(mute));
        }

        [Fact]
        public void MapperTakesListsWithTheSameNamesInTheSameOrderOneToOne()
        {
            NameValuePair a = new NameValuePair("A", "1");
            NameValuePair b = new NameValuePair("B", "2");
            NameValuePair copiedA = new NameValuePair("A", "10");
            NameValuePair copiedB = new NameValuePair("B", "20");

            // With the same names in the same order, each copied pair goes to the instance pair at
            // its own position.
            NameNodeMapper mapper = new NameNodeMapper(new List<NameValuePair> { a, b }, new List<NameValuePair> { copiedA, copiedB });

            Assert.Same(copiedA, mapper.Candidates[a]);
            Assert.Same(copiedB, mapper.Candidates[b]);
        }
    }
}
