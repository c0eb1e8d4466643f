using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ACDBFileConversionUtility3;
using ACDBFileConversionUtility3.ACDB_Conversions;
using ACDBFileConversionUtility3.SWP_Conversions;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS.ACDBV3FileNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.QSM_Interfaces.ACDBDataProcessor;
using QACT.Tests.SessionManager;
using Xunit;

namespace QACT.Tests.ACDBFileConversion
{
    // Needs <InternalsVisibleTo Include="QACT.Tests" /> in 001's project file.
    public class AvSyncCorrectionTests
    {
        private const uint AVSyncDelayProperty = 77549;

        // An MSM8953.LA.1.0 8.0.4 file of the given type holding only its version, codec name and
        // device category.
        private static string WriteAcdb(uint fileType)
        {
            return ACDBV3FileTests.WriteFile(2, fileType, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("MSM8953.LA.1.0"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, ACDBV3FileTests.U(8, 0, 4, 0));
                chunk(ACDBChunkIds.CODECNAMECHUNKID, Encoding.ASCII.GetBytes("WCD9335"));
                chunk(ACDBChunkIds.DEVCATCHUNKID, ACDBV3FileTests.U(1).Concat(Encoding.ASCII.GetBytes("Handset")).ToArray());
            });
        }

        // Opens a workspace holding an audio/voice and a global file, and adds to the audio/voice
        // file a device that supports 16 and 48 kHz (sample rate mask 0x108) and whose AV sync
        // delays still list 44.1 kHz between them (and, unless without16k, list 16 kHz). Returns
        // that file and the device.
        internal static IACDBFileManager OpenFileWithDevice(out DeviceProperties device, bool without16k = false)
        {
            string dir = WorkspaceOpenTests.NewFolder();
            string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", "<DEFINITIONS><TABLE_LIST /><INDEX_LIST /><DEVICE_PROPERTIES /><GLOBAL_PROPERTIES /><PROCID_LIST /><VOCODER_LIST /></DEFINITIONS><ADSP />",
                WriteAcdb(ACDBFileTypes.AUDIOVOICE), WriteAcdb(ACDBFileTypes.GLOBAL));
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            List<IACDBFileManager> files;
            ((IQACTSessionManager)session).GetACDBFileManagers(out files);
            IACDBFileManager file = files.Single(f => f.FileInfo.FileType == FILE_CATEGORY.AUDIOVOICE);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DEVICE_INFO><DEV_INFO name=\"SampleRateMask\" value=\"0x00000108\"/></DEVICE_INFO>");
            AVSyncDelayList delays = new AVSyncDelayList();
            delays.Add(new AVSyncDelay(48000, 5));
            delays.Add(new AVSyncDelay(44100, 9));
            if (!without16k)
                delays.Add(new AVSyncDelay(16000, 7));
            device = new DeviceProperties(0x20, 1);
            device.AddPropertyData(0x113B7, new DeviceSpecificInfo(0, doc.DocumentElement));
            device.AddPropertyData(AVSyncDelayProperty, delays);
            Assert.Equal(QSM_RESULT.SUCCESS, file.AddDeviceProperties(device));
            return file;
        }

        private static uint[][] Delays(DeviceProperties device)
        {
            return ((AVSyncDelayList)device.GetPropertyData(AVSyncDelayProperty)).AvSyncList.Select(d => new[] { d.SampleRate, d.Delay }).ToArray();
        }

        // The AV sync step of the 8.0.4 conversions (the shared one and MSM8937's own copy): the
        // rate the device no longer supports is dropped, and each supported rate keeps its delay.
        // A supported rate with no stored delay gets none when the file has no codec info (a
        // device file never has), and the rebuild reads only the pairs written.
        [Fact]
        public void AvSyncCorrectionKeepsTheDelayOfEachSupportedRate()
        {
            DeviceProperties device;
            Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(OpenFileWithDevice(out device));
            Assert.Equal(new[] { new uint[] { 48000, 5 }, new uint[] { 16000, 7 } }, Delays(device));

            Convert_MSM8937_LA_8_0_4_to_SDM439_LA_11_0_1.CorrectAVSyncDelayData(OpenFileWithDevice(out device));
            Assert.Equal(new[] { new uint[] { 48000, 5 }, new uint[] { 16000, 7 } }, Delays(device));

            Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.CorrectAVSyncDelayData(OpenFileWithDevice(out device, true));
            Assert.Equal(new[] { new uint[] { 48000, 5 } }, Delays(device));

            Convert_MSM8937_LA_8_0_4_to_SDM439_LA_11_0_1.CorrectAVSyncDelayData(OpenFileWithDevice(out device, true));
            Assert.Equal(new[] { new uint[] { 48000, 5 } }, Delays(device));
        }
    }

    public class EvsMigrationTests
    {
        // The 8952 EVS migration looks the list up by the table 24 primary indices (tx device, rx
        // device); the rx device's property lists its tx devices, so it must be keyed that way.
        [Fact]
        public void TheDynamicModuleListIsKeyedTxDeviceThenRxDevice()
        {
            DeviceProperties rxDevice;
            IACDBFileManager file = AvSyncCorrectionTests.OpenFileWithDevice(out rxDevice);
            VfsidDeviceConfigData txDevice = new VfsidDeviceConfigData(0x10);
            txDevice.add(new List<uint> { 3, 5 });
            VfsidDeviceConfigList modules = new VfsidDeviceConfigList();
            modules.Add(txDevice);
            rxDevice.AddPropertyData((uint)ACDBFileManagerPropIDEnum.PROP_ID_FLUENCE_DYNAMIC_MODULE_IDS_LIST, modules);

            Dictionary<DevPair, List<uint>> map = Convert_8952_LA_6_0_3_to_APQ8076_9_0_2.getFsidList(file);
            Assert.Equal(new List<uint> { 3, 5 }, map[new DevPair(0x10, rxDevice.DeviceId)]);
        }
    }

    public class TdmConversionTests
    {
        // A global file at SDM855.LA.1.0 12.0.revision; with tdm, it holds the TDM group
        // property (0x131EA) with one group configuration (44 bytes, group id 0x9100).
        private static string WriteGlobal(uint revision, bool tdm)
        {
            byte[] config = ACDBV3FileTests.U(1, 0x9100, 0, 0, 0, 0, 1, 8000, 16, 0x100001, 1);
            byte[] payload = ACDBV3FileTests.U(1).Concat(config).ToArray();
            return ACDBV3FileTests.WriteFile(2, ACDBFileTypes.GLOBAL, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes("SDM855.LA.1.0"));
                chunk(ACDBChunkIds.SWVERSCHUNKID, ACDBV3FileTests.U(12, 0, revision));
                chunk(ACDBChunkIds.DATAPOOLCHUNKID, ACDBV3FileTests.U((uint)payload.Length).Concat(payload).ToArray());
                chunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, tdm ? ACDBV3FileTests.U(1, 0x131EA, 0) : ACDBV3FileTests.U(0));
            });
        }

        // Converts a workspace of two global files, the first holding the TDM group property and
        // the last not, and returns the session.
        private static IQACTSessionManager Convert(uint revision, ACDBConverter converter)
        {
            string dir = WorkspaceOpenTests.NewFolder();
            string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", "<DEFINITIONS><TABLE_LIST /><INDEX_LIST /><DEVICE_PROPERTIES /><GLOBAL_PROPERTIES />"
                + "<GROUP_DEV_CONFIG_ID_LIST><GROUP_DEV_ID_LIST /></GROUP_DEV_CONFIG_ID_LIST><GROUP_DEV_CONFIG_PORT_ID_LIST><PORT_ID_LIST /></GROUP_DEV_CONFIG_PORT_ID_LIST>"
                + "<AFEPORT_LIST /><PROCID_LIST /><VOCODER_LIST /></DEFINITIONS><ADSP />",
                WriteGlobal(revision, true), WriteGlobal(revision, false));
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            Assert.True(converter.ConvertVers((IQACTSessionManager)session));
            return (IQACTSessionManager)session;
        }

        private static XmlNode Definitions(IQACTSessionManager session, string name)
        {
            XmlNode node;
            session.GetDefinitionsNodeListXml(name, out node);
            return node;
        }

        // The TDM group property is a global property, so it is found in the global file; the
        // definitions gain the quinary TDM ids (12.0.7) and the lane list (12.0.8) when any file
        // holds it, not only the last one.
        [Fact]
        public void TheTdmStepsFindTheGroupPropertyInAnyGlobalFile()
        {
            IQACTSessionManager session = Convert(6, new Convert_12_0_6_to_12_0_7());
            Assert.Equal(2, Definitions(session, "GROUP_DEV_CONFIG_ID_LIST").SelectNodes("*/GROUP_DEV_ID").Count);
            Assert.Equal(16, Definitions(session, "AFEPORT_LIST").ChildNodes.Count);
            List<IACDBFileManager> files;
            session.GetACDBFileManagers(out files);
            byte[] tdm;
            files[0].GetGlobalPropertyData(0x131EA, out tdm);
            Assert.Equal(3u, BitConverter.ToUInt32(tdm, 0));

            session = Convert(7, new Convert_12_0_7_to_12_0_8());
            Assert.NotNull(Definitions(session, "GLOBAL_PROPERTIES").SelectSingleNode("GROUP_TDM_LANE_CONFIG_LIST[@paramID='0x00013364']"));
        }
    }

    public class SwpVersionStampTests
    {
        // A file of the given type at the given software version holding the chunks that its
        // type needs to open, all empty.
        private static string WriteFile(uint fileType, string swpName, params uint[] version)
        {
            return ACDBV3FileTests.WriteFile(2, fileType, false, chunk =>
            {
                chunk(ACDBChunkIds.SWNAMECHUNKID, Encoding.ASCII.GetBytes(swpName));
                chunk(ACDBChunkIds.SWVERSCHUNKID, ACDBV3FileTests.U(version));
                chunk(ACDBChunkIds.CODECNAMECHUNKID, Encoding.ASCII.GetBytes("WCD9306"));
                if (fileType == ACDBFileTypes.AMDB)
                {
                    chunk(ACDBChunkIds.AMDBBUILTINCHUNKID, new byte[0]);
                    chunk(ACDBChunkIds.AMDBCUSTOMCHUNKID, new byte[0]);
                }
                else if (fileType == ACDBFileTypes.AUDIOVOICE)
                {
                    chunk(ACDBChunkIds.DEVCATCHUNKID, ACDBV3FileTests.U(1).Concat(Encoding.ASCII.GetBytes("Handset")).ToArray());
                }
                else
                {
                    chunk(ACDBChunkIds.DATAPOOLCHUNKID, ACDBV3FileTests.U(0));
                    chunk(ACDBChunkIds.GLOBALPROPLUTCHUNKID, ACDBV3FileTests.U(0));
                }
            });
        }

        // Converts a workspace of an AMDB, an audio/voice and a global file at the given version
        // and returns each file's type and new version.
        private static string[] Convert(SWPConverter converter, string swpName, params uint[] version)
        {
            string dir = WorkspaceOpenTests.NewFolder();
            string wsp = WorkspaceOpenTests.WriteWorkspace(dir, "7", WorkspaceOpenTests.Definitions, WriteFile(ACDBFileTypes.AMDB, swpName, version),
                WriteFile(ACDBFileTypes.AUDIOVOICE, swpName, version), WriteFile(ACDBFileTypes.GLOBAL, swpName, version));
            IACDBDataProcessor session = QACTSessionManagerUtility.CreateInstance();
            Assert.Equal(QSM_RESULT.SUCCESS, session.OpenFile(wsp, true).Code);
            converter.ConvertVers((IQACTSessionManager)session);
            List<IACDBFileManager> files;
            ((IQACTSessionManager)session).GetACDBFileManagers(out files);
            return files.Select(f => f.FileInfo.FileType + ": " + f.FileInfo.VersionInfo.SWPName + " "
                + f.FileInfo.VersionInfo.Major + "." + f.FileInfo.VersionInfo.Minor + "." + f.FileInfo.VersionInfo.Revision).ToArray();
        }

        // The 8916 WP and 8952 LA conversions stamp the AMDB version on the AMDB file alone: the
        // files listed after it get the target version.
        [Fact]
        public void OnlyTheAmdbFileGetsTheAmdbVersion()
        {
            Assert.Equal(new[] { "AMDB: AMDB 0.1.5", "AUDIOVOICE: MSM8916.WP.1.0 9.0.5", "GLOBAL: MSM8916.WP.1.0 9.0.5" },
                Convert(new Convert_8916_8_0_3_WP_to_8916_9_0_5_WP(), "MSM8916.WP.1.0", 8, 0, 3));
            Assert.Equal(new[] { "AMDB: AMDB 0.1.2", "AUDIOVOICE: APQ8076.LA.1.0 9.0.2", "GLOBAL: APQ8076.LA.1.0 9.0.2" },
                Convert(new Convert_8952_LA_6_0_3_to_APQ8076_9_0_2(), "MSM8952.LA.1.0", 6, 0, 3));
        }
    }
}
