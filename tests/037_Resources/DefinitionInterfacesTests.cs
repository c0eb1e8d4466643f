/*
 * Drives the parameter designer's AddDataDialog through controls found by name. The type list must
 * come from the base data types loaded by ResourcesLibrary.Utils.InitializeUtils, and an added
 * int16 member must get its size and range. A second test checks that an all-ones lower-case
 * sample-rate mask yields no rates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QACT.Tests.ObteRaTests;
using QACT_v3.OpenDspDesigners;
using Xunit;

namespace QACT.Tests.Resources
{
    public class DefinitionInterfacesTests
    {
        [Fact]
        public void ParameterDesignerAddsADataMemberOfABaseTypeFromTheInterfaceDefinitions()
        {
            ResourcesLibrary.Utils.InitializeUtils();
            using (AddDataDialog dialog = new AddDataDialog(ResourcesLibrary.Utils.BaseDataTypeXmlDef, new List<DataStruct>()))
            {
                dialog.Show();
                ComboBox types = TopologyDesignerFormTests.Find<ComboBox>(dialog, "typeComboBox");
                Assert.Equal(new[] { "int16", "uint16", "int32", "uint32" }, types.Items.Cast<string>().ToArray());

                TopologyDesignerFormTests.Find<TextBox>(dialog, "nameTxtBox").Text = "gain";
                types.SelectedItem = "int16";
                TopologyDesignerFormTests.Find<TextBox>(dialog, "defaultValueTxtBox").Text = "-1";
                TopologyDesignerFormTests.Find<Button>(dialog, "OKButton").PerformClick();

                // The OK click accepts the name, the type and the default -1, which lies within
                // the int16 range.
                Assert.True(dialog.AllDataValid);
                DataStruct data = dialog.GetNewAddedDataInfo();
                // An int16 takes 2 bytes, and its range is given as the two's-complement patterns
                // 0x8000 and 0x7FFF.
                Assert.Equal(2, data.Size);
                Assert.Equal("0x8000", data.Min);
                Assert.Equal("0x7FFF", data.Max);
            }
        }

        [Fact]
        public void AnAllOnesSampleRateMaskInLowerCaseGivesNoRate()
        {
            List<uint> rates = new List<uint>();
            new ResourcesLibrary.SampleRates().GetSampleRateList("0xffffffff", ref rates);

            // All 32 bits set in lower-case hex gives an empty list rather than every rate.
            Assert.Empty(rates);
        }
    }
}
