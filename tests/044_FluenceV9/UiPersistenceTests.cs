/*
 * Tests the UI persistence managers through UiPersistenceDataManagerFactory. The factory takes a
 * stored payload and returns a manager for it, along with an error string. One test writes with
 * the V1 manager, reloads through the factory, edits the returned manager and writes again, then
 * checks that the per-parameter payloads, preset name, distances and custom mic coordinates all
 * come back. The other test cuts a V2 payload short and expects the factory to report CorruptData
 * and hand back an empty manager.
 */
using obviro.mm.avt.FP_FluenceV9.CalibrationView.UiPersistence;
using Xunit;

namespace QACT.Tests.FluenceV9
{
    public class UiPersistenceTests
    {
        [Fact]
        public void V1DataIsReadIntoV2AndCustomMicsSurviveTheV2RoundTrip()
        {
            UiPersistenceDataManagerV1 v1 = new UiPersistenceDataManagerV1();
            v1.AddUIPersistenceData(0x10EC3, new byte[] { 1, 2, 3 });
            v1.CurrentPresetSelection = "Square";
            v1.Distances = new[] { 2.5, 4.0 };
            byte[] v1Data;
            v1.GeneratePayload(out v1Data);

            string error;
            IUiPersistenceDataManager fromV1 = UiPersistenceDataManagerFactory.GetUiPersistenceDataManagerInstance(v1Data, out error);
            // Success is marked by an empty string, not by null.
            Assert.Equal(string.Empty, error);
            Assert.Equal("Square", fromV1.CurrentPresetSelection);
            Assert.Equal(new[] { 2.5, 4.0 }, fromV1.Distances);

            // Custom mic coordinates are added only after the V1 load, so the reload checks that
            // the rewritten payload carries them, including the signed Y of -2 on M1.
            fromV1.CurrentPresetSelection = "Custom";
            fromV1.CustomPresetData = new[] { new MicCoordinates(1, -2, 0.5, "M1"), new MicCoordinates(0, 0, 3, "M2") };
            byte[] v2Data;
            fromV1.GeneratePayload(out v2Data);

            IUiPersistenceDataManager reloaded = UiPersistenceDataManagerFactory.GetUiPersistenceDataManagerInstance(v2Data, out error);
            Assert.Equal(string.Empty, error);
            byte[] payload;
            Assert.True(reloaded.GetUIPersistenceData(0x10EC3, out payload));
            Assert.Equal(new byte[] { 1, 2, 3 }, payload);
            Assert.Equal("Custom", reloaded.CurrentPresetSelection);
            Assert.Equal(2, reloaded.CustomPresetData.Length);
            Assert.Equal(-2, reloaded.CustomPresetData[0].Y);
            Assert.Equal("M2", reloaded.CustomPresetData[1].MicName);
        }

        [Fact]
        public void CutShortDataIsReportedCorruptAndGivesAnEmptyManager()
        {
            IUiPersistenceDataManager manager = new UiPersistenceDataManagerV2();
            manager.AddUIPersistenceData(7, new byte[] { 9, 9 });
            byte[] data;
            manager.GeneratePayload(out data);
            // Dropping the last 3 bytes makes the payload end early. The factory must report this
            // through the error string, without an exception escaping to the test.
            System.Array.Resize(ref data, data.Length - 3);

            string error;
            IUiPersistenceDataManager result = UiPersistenceDataManagerFactory.GetUiPersistenceDataManagerInstance(data, out error);
            Assert.Equal("CorruptData", error);
            Assert.Empty(result.ParamIdToPayloadMap);
        }
    }
}
