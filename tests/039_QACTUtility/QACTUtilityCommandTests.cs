using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.UtilityLib.Enums;
using obviro.mm.avt.UtilityLib.ModuleDefinitionNS;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using obviro.mm.avt.UtilityLib.Parsers;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.QACTUtility
{
    // Runs the console utility's commands through its own Main (parsing, then execution) on a
    // workspace that each test writes.
    public class QACTUtilityCommandTests
    {
        // A workspace holding one GLOBAL entry (module 0x100, param 0x200 = 11 12 13 14).
        private static string WriteWorkspace()
        {
            return WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7", WorkspaceOpenTests.Definitions, ACDBV3FileTests.WriteGlobalFile(2, false));
        }

        // The same workspace, its file of codec WCD9330 also holding the ANC table: device 0x1E
        // with the param the utility reads for that codec (0x12A5C), an entry of 0xF8 bytes (long
        // enough for the gains at 0x4C and 0xF4).
        private static string WriteAncWorkspace()
        {
            byte[] entry = new byte[0xF8];
            string acdb = ACDBV3FileTests.WriteGlobalFile(2, false, 1, BitConverter.GetBytes(entry.Length).Concat(entry).ToArray(),
                new KeyValuePair<ulong, byte[]>(ACDBChunkIds.CODECNAMECHUNKID, Encoding.ASCII.GetBytes("WCD9330")),
                new KeyValuePair<ulong, byte[]>(ACDBChunkIds.ADIEANCLUTCHUNKID, ACDBV3FileTests.U(1, 0x1E, 0x12A5C, 26)));
            string definitions = WorkspaceOpenTests.Definitions.Replace("</TABLE_LIST>", "<TABLE ID=\"0xA\" name=\"ANC\" category=\"Codec\">"
                + "<INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/><INDEX name=\"param_id\" seq=\"1\"/></TABLE></TABLE_LIST>");
            return WorkspaceOpenTests.WriteWorkspace(WorkspaceOpenTests.NewFolder(), "7", definitions, acdb);
        }

        private static int Run(out string output, params string[] args)
        {
            Type program = Assembly.Load("QACTUtility").GetType("obviro.mm.avt.utils.cmdline.QACTUtility.Program");
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            StringWriter text = new StringWriter();
            Console.SetOut(text);
            Console.SetError(text);
            try
            {
                return (int)program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
                output = text.ToString();
            }
        }

        private static byte[] Read(string wsp, uint table = 0xC, uint primary = 0x100, uint secondary = 0x200)
        {
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            byte[] data;
            Assert.Equal(QSM_RESULT.SUCCESS, session.GetData(table, new PrimaryIndices(primary), new SecondaryIndices(secondary), out data).Code);
            session.CloseFile(true);
            return data;
        }

        [Fact]
        public void HelpListsTheCommandsAndAnUnknownCommandOrAMissingArgumentIsRefused()
        {
            string output;
            Assert.Equal(0, Run(out output, "help"));
            Assert.Contains("get_data", output);
            Assert.Contains("import_from_xml", output);

            Assert.Equal(-2, Run(out output, "no_such_command"));
            Assert.Contains("Unsupported command option: no_such_command", output);

            Assert.Equal(-3, Run(out output, "export_to_xml", WriteWorkspace()));
            Assert.Contains("Invalid number of argument: 1", output);
        }

        // The licence covers no module here: get_data and set_data open the workspace and are
        // refused for the module, and set_data leaves the data as it was.
        [Fact]
        public void GetDataAndSetDataAreRefusedForAModuleTheLicenceDoesNotCover()
        {
            string wsp = WriteWorkspace();
            string output;
            Assert.Equal(-1, Run(out output, "set_data", "file=" + wsp, "table=0xC", "device=0x0", "mid=0x100", "pid=0x200", "param=gain", "val=0x1"));
            Assert.Contains("Module 0x000100 is not licensed", output);
            Assert.Equal(-1, Run(out output, "get_data", "file=" + wsp, "table=0xC", "device=0x0", "mid=0x100", "pid=0x200", "param=gain"));
            Assert.Contains("is not licensed", output);
            Assert.Equal(new byte[] { 11, 12, 13, 14 }, Read(wsp));
        }

        // The export lists the tables and leaves out the data of modules the licence does not
        // cover, so it writes no row here (the ANC table has no module either); one ANC row is put
        // into the exported file in the form the export writes rows. The import sets that row and
        // keeps the GLOBAL data.
        [Fact]
        public void ImportFromXmlSetsARowWrittenAsTheExportWritesIt()
        {
            string wsp = WriteAncWorkspace();
            string workspaceXml = File.ReadAllText(wsp);
            string xml = Path.Combine(Path.GetDirectoryName(wsp), "export.xml");
            string output;
            Assert.Equal(0, Run(out output, "export_to_xml", wsp, xml));
            string exported = File.ReadAllText(xml);
            Assert.Contains("<TABLE ID=\"0x0000000C\" name=\"GLOBAL\">", exported);
            Assert.DoesNotContain("<CAL_DATA ", exported);
            XDocument doc = XDocument.Load(xml);
            byte[] entry = Enumerable.Range(0, 0xF8).Select(i => (byte)i).ToArray();
            doc.Descendants("TABLE").Single(t => (string)t.Attribute("ID") == "0x0000000A").ReplaceNodes(
                new XElement("UNIQUE_PARAM_DATA", new XElement("DATA_INSTACE", new XAttribute("name", "0x00012A5C_0"),
                    new XAttribute("size", "0x000000F8"), new XAttribute("payload", "0x" + BitConverter.ToString(entry).Replace("-", ",0x")))),
                new XElement("CAL_DATA_LIST", new XElement("CAL_DATA",
                    new XElement("INDEX_IDs", new XAttribute("rx_ANC_Dev_id", "0x0000001E"), new XAttribute("param_id", "0x00012A5C")),
                    new XElement("INDEX_NAMES"), new XElement("DATA", new XAttribute("data_instance_name", "0x00012A5C_0")))));
            doc.Save(xml);

            Assert.Equal(0, Run(out output, "import_from_xml", xml, wsp));

            // The saved workspace is written encrypted with the program's workspace key, which
            // this checkout does not hold; its XML is written again to open the saved .acdb file.
            File.WriteAllText(wsp, workspaceXml);
            Assert.Equal(entry, Read(wsp, 0xA, 0x1E, 0x12A5C));
            Assert.Equal(new byte[] { 11, 12, 13, 14 }, Read(wsp));
        }

        // get_data and set_data find a variable by its offset in the param: 'p.band.freq' lies
        // after the uint32 'mode' and the struct's uint16 'gain' (byte 6), and 'p.trim' after
        // 'mode' and the whole struct (byte 8).
        [Fact]
        public void AVariableOffsetCountsEveryElementBeforeIt()
        {
            XDocument avs = XDocument.Parse(("<DSP ProcID='1'><MODULE_LIST><MODULE name='EQ' id='0x10002'>"
                + "<MODULE_INFO><TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES></MODULE_INFO><PARAMETER_LIST>"
                + "<PARAMETER name='BAND' pid='0x20030' maxSize='4' isSubStruct='true'>"
                + "<CONFIG_ELEMENT name='gain' type='uint16_t' default='0'/><CONFIG_ELEMENT name='freq' type='uint16_t' default='0'/></PARAMETER>"
                + "<PARAMETER name='EQ_CFG' pid='0x20031' maxSize='12'><TOOL_POLICIES><POLICY name='calibration'/></TOOL_POLICIES>"
                + "<CONFIG_ELEMENT name='mode' type='uint32_t' default='0'/><CONFIG_ELEMENT name='band' type='BAND'/>"
                + "<CONFIG_ELEMENT name='trim' type='int32_t' default='0'/></PARAMETER>"
                + "</PARAMETER_LIST></MODULE></MODULE_LIST></DSP>").Replace('\'', '"'));
            DSP_TYPE dspType;
            List<IModuleDefinition> modules;
            AvsFileParser.ParseFile(avs, out dspType, out modules);
            MethodInfo offsetOf = Assembly.Load("QACTUtility").GetType("obviro.mm.avt.utils.cmdline.QACTUtility.WHS_ANC_Info").GetMethod("compute_pid_variable_offset");

            object[] args = { modules[0], 0x20031u, "p.band.freq", 0, ELEMENT_TYPE.VOID };
            Assert.True((bool)offsetOf.Invoke(null, args));
            Assert.Equal(new object[] { 6, ELEMENT_TYPE.UINT16 }, new[] { args[3], args[4] });
            args = new object[] { modules[0], 0x20031u, "p.trim", 0, ELEMENT_TYPE.VOID };
            Assert.True((bool)offsetOf.Invoke(null, args));
            Assert.Equal(new object[] { 8, ELEMENT_TYPE.INT32 }, new[] { args[3], args[4] });
        }

        [Fact]
        public void GetAncGainFailsForADeviceNotInTheAncTable()
        {
            string output;
            Assert.Equal(-1, Run(out output, "get_anc_gain", WriteAncWorkspace(), "0x55"));
            Assert.Contains("Could not query caldata for Table ID: 0x0000000A", output);
            Assert.DoesNotContain("left_gain", output);
        }
    }
}
