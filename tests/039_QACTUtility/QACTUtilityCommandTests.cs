using System;
using System.IO;
using System.Reflection;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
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

        private static byte[] ReadGlobal(string wsp)
        {
            IACDBDataProcessor session = (IACDBDataProcessor)QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            byte[] data;
            Assert.Equal(QSM_RESULT.SUCCESS, session.GetData(0xC, new PrimaryIndices(0x100u), new SecondaryIndices(0x200u), out data).Code);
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
            Assert.Equal(new byte[] { 11, 12, 13, 14 }, ReadGlobal(wsp));
        }

        // The export lists the tables and leaves out the data of modules the licence does not
        // cover; the import of that file succeeds and changes nothing.
        [Fact]
        public void ExportToXmlThenImportFromXmlKeepsTheData()
        {
            string wsp = WriteWorkspace();
            string workspaceXml = File.ReadAllText(wsp);
            string xml = Path.Combine(Path.GetDirectoryName(wsp), "export.xml");
            string output;
            Assert.Equal(0, Run(out output, "export_to_xml", wsp, xml));
            string exported = File.ReadAllText(xml);
            Assert.Contains("<TABLE ID=\"0x0000000C\" name=\"GLOBAL\">", exported);
            Assert.DoesNotContain("<CAL_DATA ", exported);
            Assert.Equal(0, Run(out output, "import_from_xml", xml, wsp));

            // The saved workspace is written encrypted with the program's workspace key, which
            // this checkout does not hold; its XML is written again to open the saved .acdb file.
            File.WriteAllText(wsp, workspaceXml);
            Assert.Equal(new byte[] { 11, 12, 13, 14 }, ReadGlobal(wsp));
        }
    }
}
