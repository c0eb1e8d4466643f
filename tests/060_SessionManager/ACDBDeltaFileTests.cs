using System;
using System.Collections.Generic;
using System.IO;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using Xunit;

namespace QACT.Tests.SessionManager
{
    // Needs <InternalsVisibleTo Include="QACT.Tests" /> in 060's project file.
    public class ACDBDeltaFileTests
    {
        [Fact]
        public void ADeltaRecordWhoseIndicesHoldTheModuleIdIsReadBackWhole()
        {
            string dir = Path.Combine(Path.GetTempPath(), "qact-delta-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ACDBDeltaFileManager writer = new ACDBDeltaFileManager(0, 0);
            // Below delta format 1.0 the module and parameter travel apart from the indices; an
            // index equal to the module id is left out of the record.
            writer.SetAcdbDeltaDataWithModuleParam(0xC, new uint[] { 7, 0x100 }, 0x100, 0x200, new byte[] { 1, 2, 3 });
            string name;
            Assert.Equal(QSM_RESULT.SUCCESS, writer.SaveDeltaDataFile(new QSMFileTypeInfo(Path.Combine(dir, "cal.acdb")), dir, new AcdbVersionInfo("SWP1", 7, 0, 3), out name).Code);

            List<FileData_1_0> records;
            new ACDBDeltaFileManager().ParseAcdbDeltaDataFile(dir + "\\" + name, out records);
            Assert.Single(records);
            Assert.Equal(new uint[] { 7, 0x100, 0x200 }, records[0].Indices);
            Assert.Equal(new byte[] { 1, 2, 3 }, records[0].PayLoad);
        }
    }
}
