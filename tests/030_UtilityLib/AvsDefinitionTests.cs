/*
 * Checks how module definitions behave after AvsFileParser reads them from an AVS XML file.
 * WriteAvs wraps module snippets in a DSP element and writes them to a temporary file; ParseFile
 * returns a ParseResult together with the DSP type and the module list. The tests follow those
 * modules into default payloads chosen by sample rate, payload parsing and regeneration, a
 * workspace XML round trip through GenerateXml and DSPModuleDefinition, and DiffMergeEngine's
 * sorting of session modules against reference modules. GainModule is a format string whose {0}
 * supplies the gain element's basic default, so two parses can differ in that one value only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using obviro.mm.avt.DiffMergeEngineNS;
using obviro.mm.avt.UtilityLib.DefaultDataNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using Xunit;

namespace QACT.Tests.UtilityLib
{
    /// <summary>
    /// Module definitions as the program gets them: an AVS file parsed by AvsFileParser, then
    /// saved to and read from the workspace XML, turned into payloads and diffed.
    /// </summary>
    public class AvsDefinitionTests
    {
        /// <summary>
        /// The module's two policies give CALIBRATION_AND_RTC. DEBUG_ONLY has no TOOL_POLICIES and
        /// is used to show such a parameter being dropped. Values are little-endian: gain uint32,
        /// mode uint16, trim int8, with 48000 Hz defaults for gain and trim only.
        /// </summary>
        private const string GainModule =
            "<MODULE name='GAIN' displayName='Gain' id='0x10001' description='gain'>" +
            "  <MODULE_INFO><TOOL_POLICIES><POLICY name='calibration'/><POLICY name='rtc'/></TOOL_POLICIES></MODULE_INFO>" +
            "  <PARAMETER_LIST>" +
            "    <PARAMETER name='GAIN_CFG' pid='0x20001' maxSize='8'>" +
            "      <TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>" +
            "      <CONFIG_ELEMENT name='gain' type='uint32_t' min='0' max='0xFFFF' default='{0}'>" +
            "        <DEFAULTS><DEFAULT sampleRate='48000' default='0x3000'/></DEFAULTS>" +
            "      </CONFIG_ELEMENT>" +
            "      <CONFIG_ELEMENT name='mode' type='uint16_t' min='0' max='3' default='1'/>" +
            "      <CONFIG_ELEMENT name='trim' type='int8_t' min='-8' max='8' default='1'>" +
            "        <DEFAULTS><DEFAULT sampleRate='48000' default='-1'/></DEFAULTS>" +
            "      </CONFIG_ELEMENT>" +
            "    </PARAMETER>" +
            "    <PARAMETER name='DEBUG_ONLY' pid='0x20002' maxSize='4'>" +
            "      <CONFIG_ELEMENT name='x' type='uint32_t'/>" +
            "    </PARAMETER>" +
            "  </PARAMETER_LIST>" +
            "</MODULE>";

        /// <summary>
        /// The id serves as both the name suffix and the id attribute, so a malformed id such as
        /// "0xZZ" appears in the warning as MUTE_0xZZ.
        /// </summary>
        private static string MuteModule(string id) =>
            "<MODULE name='MUTE_" + id + "' id='" + id + "'>" +
            "  <MODULE_INFO><TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES></MODULE_INFO>" +
            "  <PARAMETER_LIST><PARAMETER name='MUTE' pid='0x20010' maxSize='4'>" +
            "    <TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>" +
            "    <CONFIG_ELEMENT name='mute' type='uint32_t' default='0'/>" +
            "  </PARAMETER></PARAMETER_LIST>" +
            "</MODULE>";

        /// <summary>
        /// dspAttributes goes into the DSP tag unchanged. The tests show that "ProcID='1'" parses
        /// as ADSP, "type='CDSP'" is accepted, and "Major_Version='1'" on its own is refused.
        /// </summary>
        private static string WriteAvs(string dspAttributes, params string[] modules)
        {
            // The GUID in "N" format makes the name unique, so tests never share a file.
            string path = Path.Combine(Path.GetTempPath(), "qact-avs-" + Guid.NewGuid().ToString("N") + ".xml");
            // Every single quote becomes a double quote, so the snippets can be written in C#
            // without escaping, and no attribute value can contain an apostrophe.
            File.WriteAllText(path, ("<DSP " + dspAttributes + "><MODULE_LIST>" + string.Concat(modules) + "</MODULE_LIST></DSP>").Replace('\'', '"'));
            return path;
        }

        private static List<IModuleDefinition> Parse(string path, out ParseResult result)
        {
            DSP_TYPE dspType;
            List<IModuleDefinition> modules;
            // The DSP type is discarded; callers of Parse only need the modules and the result.
            result = AvsFileParser.ParseFile(path, out dspType, out modules);
            return modules;
        }

        [Fact]
        public void AvsFileGivesModulesWithSupportedParamsAndTheirDefaultPayload()
        {
            DSP_TYPE dspType;
            List<IModuleDefinition> modules;
            ParseResult result = AvsFileParser.ParseFile(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000")), out dspType, out modules);

            Assert.Equal(ParseResult.ERROR_CODE.SUCCESS, result.Code);
            Assert.Equal(DSP_TYPE.ADSP, dspType);
            IModuleDefinition gain = Assert.Single(modules);
            Assert.Equal(0x10001u, gain.ModuleId);
            Assert.Equal(TOOL_POLICY.CALIBRATION_AND_RTC, gain.ToolPolicy);
            // A parameter with no tool policy is not built.
            IParamDefinition param = Assert.Single(gain.ParamDefinitions);
            Assert.Equal(0x20001u, param.ParamId);

            byte[] payload;
            // A null dependency gives the basic defaults. Trace: 4 + 2 + 1 = 7 bytes, rounded up
            // to 8, with 0x2000 little-endian as 00 20 00 00.
            Assert.True(param.GetDefaultPayload(null, out payload));
            // uint32 0x2000, uint16 1, int8 1, then padding to a multiple of four bytes.
            Assert.Equal(new byte[] { 0x00, 0x20, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00 }, payload);
        }

        [Fact]
        public void DefaultPayloadFollowsTheSampleRateDependencyAndFallsBackToTheBasicDefault()
        {
            ParseResult result;
            IParamDefinition param = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000")), out result)[0].ParamDefinitions[0];

            byte[] payload;
            // At 48000 Hz, gain takes 0x3000 and trim takes -1. Trim sits at byte 6, after the
            // 4-byte gain and the 2-byte mode, and -1 as an int8 is 0xFF.
            param.GetDefaultPayload(new DefaultDataDependencies(XElement.Parse("<DEPENDENCY sampleRate='48000'/>")), out payload);
            Assert.Equal(0x3000u, BitConverter.ToUInt32(payload, 0));
            Assert.Equal(0xFF, payload[6]);
            // 16000 Hz has no entry, so both elements fall back to their basic defaults: gain
            // 0x2000 and trim 1.
            param.GetDefaultPayload(new DefaultDataDependencies(XElement.Parse("<DEPENDENCY sampleRate='16000'/>")), out payload);
            Assert.Equal(0x2000u, BitConverter.ToUInt32(payload, 0));
            Assert.Equal(0x01, payload[6]);
        }

        [Fact]
        public void BadModulesAreSkippedWithAWarningAndAFileWithoutDspTypeIsRefused()
        {
            ParseResult result;
            // The module without an id is skipped and named in the warning; the valid module after
            // it is still returned.
            List<IModuleDefinition> modules = Parse(WriteAvs("type='CDSP'", "<MODULE name='NO_ID'/>", MuteModule("0x30001")), out result);
            Assert.Equal(ParseResult.ERROR_CODE.WARNING, result.Code);
            Assert.Contains("NO_ID", result.Description);
            Assert.Equal(0x30001u, Assert.Single(modules).ModuleId);

            // A DSP element with neither ProcID nor type makes the whole file invalid, and even
            // the valid module is not returned.
            modules = Parse(WriteAvs("Major_Version='1'", MuteModule("0x30001")), out result);
            Assert.Equal(ParseResult.ERROR_CODE.INVALID_FILE, result.Code);
            Assert.Empty(modules);
        }

        [Fact]
        public void AModuleWithAMalformedIdIsSkippedAndTheOtherModulesAreStillRead()
        {
            ParseResult result;
            // "0xZZ" is not hexadecimal, so that module alone is skipped with a warning.
            List<IModuleDefinition> modules = Parse(WriteAvs("ProcID='1'", MuteModule("0xZZ"), MuteModule("0x30001")), out result);

            Assert.Equal(ParseResult.ERROR_CODE.WARNING, result.Code);
            Assert.Contains("MUTE_0xZZ", result.Description);
            Assert.Equal(0x30001u, Assert.Single(modules).ModuleId);
        }

        [Fact]
        public void StructArraysWithOnlySampleRateDefaultsAreReadAndGiveThoseDefaults()
        {
            // BAND is marked isSubStruct and serves as the element type of bands and vbands. The
            // module having only two params shows BAND is not counted as a param of its own.
            // arrayDefault gives the raw array bytes.
            string module =
                "<MODULE name='EQ' id='0x10002'>" +
                "  <MODULE_INFO><TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES></MODULE_INFO>" +
                "  <PARAMETER_LIST>" +
                "    <PARAMETER name='BAND' pid='0x20030' maxSize='4' isSubStruct='true'>" +
                "      <CONFIG_ELEMENT name='gain' type='uint16_t' default='0'/>" +
                "      <CONFIG_ELEMENT name='freq' type='uint16_t' default='0'/>" +
                "    </PARAMETER>" +
                "    <PARAMETER name='EQ_CFG' pid='0x20031' maxSize='8'>" +
                "      <TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>" +
                "      <CONFIG_ELEMENT name='bands' type='BAND' arrayElements='2'>" +
                "        <DEFAULTS><DEFAULT sampleRate='48000' arrayDefault='0102030405060708'/></DEFAULTS>" +
                "      </CONFIG_ELEMENT>" +
                "    </PARAMETER>" +
                "    <PARAMETER name='EQ_VAR' pid='0x20032' maxSize='12'>" +
                "      <TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>" +
                "      <CONFIG_ELEMENT name='num' type='uint32_t' default='2'/>" +
                "      <CONFIG_ELEMENT name='vbands' type='BAND' variableArraySize='num'>" +
                "        <DEFAULTS><DEFAULT sampleRate='48000' arrayDefault='1112131415161718'/></DEFAULTS>" +
                "      </CONFIG_ELEMENT>" +
                "    </PARAMETER>" +
                "  </PARAMETER_LIST>" +
                "</MODULE>";
            ParseResult result;
            IModuleDefinition eq = Assert.Single(Parse(WriteAvs("ProcID='1'", module), out result));
            Assert.Equal(2, eq.ParamDefinitions.Count);

            DefaultDataDependencies at48k = new DefaultDataDependencies(XElement.Parse("<DEPENDENCY sampleRate='48000'/>"));
            byte[] payload;
            eq.ParamDefinitions[0].GetDefaultPayload(at48k, out payload);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, payload);
            eq.ParamDefinitions[1].GetDefaultPayload(at48k, out payload);
            // num defaults to 2, written as 02 00 00 00, followed by the 8 bytes of the vbands
            // array default. That is 12 bytes, matching maxSize.
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18 }, payload);
            // With no basic array default, another rate falls back to the listed one.
            eq.ParamDefinitions[1].GetDefaultPayload(null, out payload);
            // Twelve bytes means the 48000 Hz array default was still used when no dependency was
            // given.
            Assert.Equal(12, payload.Length);
        }

        [Fact]
        public void ABasicElementShownInTheBasicViewIsSavedToWorkspaceXmlAndReadBack()
        {
            // Only the mode element gets policy='basic' and inBasicView='true'; the rest of
            // GainModule is unchanged.
            string module = string.Format(GainModule, "0x2000").Replace("name='mode' type='uint16_t'", "name='mode' type='uint16_t' policy='basic' inBasicView='true'");
            ParseResult result;
            IModuleDefinition gain = Parse(WriteAvs("ProcID='1'", module), out result)[0];

            XElement node;
            Assert.True(gain.GenerateXml(out node));
            // The generated XML is reparsed from text, so the comparison covers what a saved
            // workspace would hold.
            IModuleDefinition reread = new DSPModuleDefinition(XElement.Parse(node.ToString()), null);
            Dictionary<IParamDescription, DIFF_TYPE> paramDiffs;
            Assert.Equal(DIFF_CODE.SAME, reread.CompareTo(DSP_TYPE.ADSP, gain, out paramDiffs));
        }

        [Fact]
        public void PayloadSetIntoAParamComesBackOutUnchanged()
        {
            ParseResult result;
            IParamDefinition param = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000")), out result)[0].ParamDefinitions[0];
            // gain 0x1234, mode 2, trim 0xFE (that is -2, within -8..8), and one padding byte.
            byte[] written = { 0x34, 0x12, 0x00, 0x00, 0x02, 0x00, 0xFE, 0x00 };
            string error;

            // The padding byte is part of the comparison, so regeneration must reproduce it
            // exactly.
            Assert.True(param.ParsePayload(written, out error), error);
            byte[] read;
            Assert.True(param.GeneratePayload(out read));
            Assert.Equal(written, read);
        }

        [Fact]
        public void PayloadEndingBeforeTheLastElementIsRefusedUnlessWhatIsLeftTakesNoBytes()
        {
            ParseResult result;
            IParamDefinition param = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000")), out result)[0].ParamDefinitions[0];
            // Six bytes stop before trim. Four bytes stop on a word boundary but still leave mode
            // and trim, which both take bytes, so both inputs are refused.
            string error;

            // gain and mode only: trim is left out.
            Assert.False(param.ParsePayload(new byte[] { 0x34, 0x12, 0x00, 0x00, 0x02, 0x00 }, out error));
            Assert.Contains("not long enough", error);
            // gain only, on a four-byte boundary.
            Assert.False(param.ParsePayload(new byte[] { 0x34, 0x12, 0x00, 0x00 }, out error));

            string module =
                "<MODULE name='EQ' id='0x10002'>" +
                "  <MODULE_INFO><TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES></MODULE_INFO>" +
                "  <PARAMETER_LIST><PARAMETER name='EQ_VAR' pid='0x20032' maxSize='12'>" +
                "    <TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>" +
                "    <CONFIG_ELEMENT name='num' type='uint32_t' default='2'/>" +
                "    <CONFIG_ELEMENT name='gains' type='uint16_t' variableArraySize='num'/>" +
                "  </PARAMETER></PARAMETER_LIST>" +
                "</MODULE>";
            // num is a uint32 that sets the length of the uint16 array gains. With num 0, the four
            // bytes of num are the whole payload.
            IParamDefinition eqVar = Parse(WriteAvs("ProcID='1'", module), out result)[0].ParamDefinitions[0];
            // An empty dynamic array at the end takes no bytes.
            Assert.True(eqVar.ParsePayload(new byte[] { 0, 0, 0, 0 }, out error), error);
            byte[] read;
            Assert.True(eqVar.GeneratePayload(out read));
            // The regenerated payload keeps num at 0 and adds no array bytes; it does not switch
            // back to num's default of 2.
            Assert.Equal(new byte[] { 0, 0, 0, 0 }, read);
        }

        [Fact]
        public void ModuleSavedToWorkspaceXmlReadsBackTheSame()
        {
            ParseResult result;
            IModuleDefinition gain = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000")), out result)[0];

            XElement node;
            Assert.True(gain.GenerateXml(out node));
            IModuleDefinition reread = new DSPModuleDefinition(XElement.Parse(node.ToString()), null);

            Dictionary<IParamDescription, DIFF_TYPE> paramDiffs;
            Assert.Equal(DIFF_CODE.SAME, reread.CompareTo(DSP_TYPE.ADSP, gain, out paramDiffs));
            // The tool policy is checked in addition to the CompareTo result.
            Assert.Equal(gain.ToolPolicy, reread.ToolPolicy);
        }

        [Fact]
        public void DiffOfSessionAgainstReferenceSortsModulesIntoSameNewDifferentAndNotFound()
        {
            ParseResult result;
            // Session and reference share GAIN with different gain defaults (0x2000 and 0x4000)
            // and both have 0x30001. 0x30002 is only in the session and 0x30003 only in the
            // reference.
            List<IModuleDefinition> session = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x2000"), MuteModule("0x30001"), MuteModule("0x30002")), out result);
            List<IModuleDefinition> reference = Parse(WriteAvs("ProcID='1'", string.Format(GainModule, "0x4000"), MuteModule("0x30001"), MuteModule("0x30003")), out result);

            Dictionary<DIFF_TYPE, IList<IModuleDefinition>> byType;
            Dictionary<uint, Dictionary<IParamDescription, DIFF_TYPE>> paramDiffs;
            Dictionary<IModuleDefinition, IModuleDefinition> replaced;
            IList<uint> deprecated, stubbed;
            // The replaced, deprecated and stubbed outputs are not checked here.
            new DiffMergeEngine().DiffModuleDefinitions(DSP_TYPE.ADSP, session, reference, out byType, out paramDiffs, out replaced, out deprecated, out stubbed);

            // A module only in the reference is NEW, and a module only in the session is
            // NOT_FOUND.
            Assert.Equal(0x30001u, Assert.Single(byType[DIFF_TYPE.SAME]).ModuleId);
            Assert.Equal(0x30003u, Assert.Single(byType[DIFF_TYPE.NEW]).ModuleId);
            Assert.Equal(0x10001u, Assert.Single(byType[DIFF_TYPE.DIFFERENT]).ModuleId);
            Assert.Equal(0x30002u, Assert.Single(byType[DIFF_TYPE.NOT_FOUND]).ModuleId);
            // Param diffs are keyed by module id. GAIN has one entry because DEBUG_ONLY was never
            // built.
            KeyValuePair<IParamDescription, DIFF_TYPE> changedParam = Assert.Single(paramDiffs[0x10001u]);
            Assert.Equal(DIFF_TYPE.DIFFERENT, changedParam.Value);
        }
    }
}
