using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.DefinitionManagerNS;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // The session manager reading the module records of the module database.
    public class AMDBModuleTests
    {
        [Fact]
        public void ARecordAfterOneWithLoadInfoAndNoUiChunkIsReadWithItsOwnValues()
        {
            // A custom module with its load-info chunk; its UI chunk (16 bytes and the name) is left out.
            byte[] first = new AMDBModule(1, 1, 16, 0, 2, 0, 0x10001, 0, 1, 1, "a.so", "TAG1", "TAG2", "MODA").GetBytes(false);
            first = first.Take(first.Length - 16 - ConverterUtils.ConvertASCIIStringToBytes_4BytesAligned("MODA").Length).ToArray();
            // A built-in module: no load-info chunk, a UI chunk.
            byte[] second = new AMDBModule(1, 1, 16, 0, 0, 0, 0x10002, 0, 1, 1, "", "", "", "MODB").GetBytes(true);

            IAMDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            List<AMDBModule> modules = session.ParseModuleInfoContent(first.Concat(second).ToArray());

            Assert.Equal(2, modules.Count);
            Assert.Equal(new uint[] { 0x10001, 0x10002 }, modules.Select(m => m.m_ID1));
            Assert.Equal(new[] { "a.so", "" }, modules.Select(m => m.m_FileName));
            Assert.Equal(new[] { "", "MODB" }, modules.Select(m => m.m_Name));
        }

        [Fact]
        public void AnAmdbFileThatCannotBeOpenedIsReportedAsAnError()
        {
            QSMResult result = null;
            ACDBFileManager.CreateAMDBInstance(Path.Combine(Path.GetTempPath(), "qact-missing-" + Guid.NewGuid().ToString("N") + ".acdb"), new DefinitionsManager(), ref result);
            Assert.Equal(QSMResult.QSM_RESULT_TYPE.ERROR, result.Type);
        }
    }
}
