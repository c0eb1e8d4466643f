/*
 * Exports the tuning data of a freshly opened workspace to XML. It then splices in a payload
 * instance whose declared size does not match its bytes and expects the import to return a
 * partial-failure warning.
 */
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // Tuning data exported to XML and imported back through the session manager.
    public class TuningDataXmlTests
    {
        [Fact]
        public void AnImportFileWhosePayloadSizeDisagreesIsReportedAsAPartialFailure()
        {
            string dir = WorkspaceOpenTests.NewFolder();
            string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", WorkspaceOpenTests.Definitions, ACDBV3FileTests.WriteGlobalFile(2, false));
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            string xml = Path.Combine(dir, "tuning.xml");
            Assert.Equal(QSM_RESULT.SUCCESS, session.ExportTuningDataToXML(xml).Code);

            // One payload instance that declares 5 bytes but holds 4.
            string text = File.ReadAllText(xml);
            // The Replace below does nothing unless the export holds an empty UNIQUE_PARAM_DATA
            // element. This assert keeps the test from importing an unchanged file.
            Assert.Contains("<UNIQUE_PARAM_DATA />", text);
            File.WriteAllText(xml, text.Replace("<UNIQUE_PARAM_DATA />", "<UNIQUE_PARAM_DATA><DATA_INSTACE name=\"P_0\" size=\"0x00000005\" payload=\"0x01,0x02,0x03,0x04\" /></UNIQUE_PARAM_DATA>"));

            // The size mismatch yields a warning code, not an error.
            Assert.Equal(QSM_RESULT.WARNING_IMPORT_XML_PARTIAL_FAILURE, session.ImportTuningDataFromXML(xml).Code);
        }
    }
}
