/*
 * Runs a dialog for editing three hard-clipper values: a clip saturation point, a boost clip point
 * and a boost amount. The values travel between a payload map keyed by parameter id, an
 * IParamDefinition that parses and generates the payload, and three text boxes. On open, the
 * payload is parsed into the definition and copied into the boxes. On OK, each box is
 * range-checked, the text is written back into the definition, and a fresh payload map replaces
 * pid_Map. The saturation box and its slider mirror each other through their change handlers.
 */
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace obviro.mm.avt.CVC_VOLUME_FeaturePlugin.View.UserControls
{
    /// <summary>
    /// Interaction logic for HardClipperUC.xaml
    /// </summary>
    public partial class HardClipperUC : Window
    {
        /// <summary>
        /// Holds the constructor's map until OK succeeds; after that it holds the regenerated map,
        /// which is empty if payload generation failed. Cancel leaves it unchanged.
        /// </summary>
        public Dictionary<uint, byte[]> pid_Map
        {
            get { return m_pidMap; }
            set { m_pidMap = value; }
        }

        /// <summary>
        /// Clip points are limited to -90..0 and boost to 0..20, enforced by CheckValue.
        /// </summary>
        private double CLIP_MIN = -90;
        private double CLIP_MAX = 0;
        private double BOOST_MIN = 0;
        private double BOOST_MAX = 20;

        Dictionary<uint, byte[]> m_pidMap = new Dictionary<uint, byte[]>();
        private IParamDefinition m_pidParamDef;

        private string LOG_TAG = "CVC_VOLUME_SPEC_VIEW";

        public HardClipperUC(Dictionary<uint, byte[]> interfaceIdToPayloadMap, IParamDefinition paramPIDDef)
        {
            // The definition must be assigned before UpdatePayloadToView runs, because that method
            // skips parsing when the definition is null.
            InitializeComponent();
            m_pidMap = interfaceIdToPayloadMap;
            m_pidParamDef = paramPIDDef;
            UpdatePayloadToView(interfaceIdToPayloadMap);
        }

        private void UpdateUIValuesFromXmlInstance()
        {
            double nValue = 0;
            IConfigElement elem1Obj = null;
            try
            {
                // The three values are taken as consecutive entries starting at the first element
                // whose name contains "CLIP_POINT", in the order saturation, boost clip, boost.
                // SetValuesintoParamdef relies on the same order.
                elem1Obj = (m_pidParamDef.ElementsList.FirstOrDefault(
                    item => ((IConfigElement)item).Name.Contains("CLIP_POINT")) as IConfigElement);
                int idx = m_pidParamDef.ElementsList.IndexOf(elem1Obj);

                elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
                nValue = elem1Obj.GetDbValue();
                txtBoxClipSat.Text = nValue.ToString();

                elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
                nValue = elem1Obj.GetDbValue();
                txtBoxBoostClip.Text = nValue.ToString();

                elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
                nValue = elem1Obj.GetDbValue();
                txtBoxBoost.Text = nValue.ToString();
            }
            catch (Exception e)
            {
                // A missing element or a short list ends up here, leaving the remaining boxes with
                // their previous text.
                Logger.Instance.Log(LogMsgTypes.Error, LOG_TAG, e.ToString());
            }
        }

        public bool GetPayloadFromView(out Dictionary<uint, byte[]> PID_DataMap)
        {
            SetValuesintoParamdef();
            PID_DataMap = new Dictionary<uint, byte[]>();
            byte[] arrPayload;
            // The entry is only added when generation succeeds, yet true is returned either way.
            if (m_pidParamDef.GeneratePayload(out arrPayload))
            {
                PID_DataMap.Add(m_pidParamDef.ParamId, arrPayload);
            }
            return true;
        }

        public bool UpdatePayloadToView(Dictionary<uint, byte[]> interfaceIdToPayloadMap)
        {
            try
            {
                // Parsing only happens when the map carries this definition's id. Otherwise the
                // boxes show whatever values the definition already holds.
                if (m_pidParamDef != null && interfaceIdToPayloadMap.ContainsKey(m_pidParamDef.ParamId))
                {
                    String strErr = string.Empty;

                    if (!m_pidParamDef.ParsePayload(interfaceIdToPayloadMap[m_pidParamDef.ParamId], out strErr))
                    {
                        Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogLevels.Default,
                            LogMsgTypes.Error, LOG_TAG, strErr);
                    }
                }
                UpdateUIValuesFromXmlInstance();
            }
            catch (Exception e)
            {
                Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogLevels.Default,
                    LogMsgTypes.Error, LOG_TAG, e.ToString());
            }
            return true;
        }

        private void SetValuesintoParamdef()
        {
            IConfigElement elem1Obj = null;


            // Unlike the read path, exceptions are not caught here, so they reach OKButton_Click.
            elem1Obj = (m_pidParamDef.ElementsList.FirstOrDefault(
                item => ((IConfigElement)item).Name.Contains("CLIP_POINT")) as IConfigElement);
            int idx = m_pidParamDef.ElementsList.IndexOf(elem1Obj);

            elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
            elem1Obj.SetDbValue(txtBoxClipSat.Text);

            elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
            elem1Obj.SetDbValue(txtBoxBoostClip.Text);

            elem1Obj = m_pidParamDef.ElementsList[idx++] as IConfigElement;
            elem1Obj.SetDbValue(txtBoxBoost.Text);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            double checkedValue = 0;
            // CheckValue returns true for bad input, so any failing box stops OK and keeps the
            // dialog open. An out-of-range entry has already been clamped by that call, so the
            // user sees the corrected text and can press OK again.
            bool retValue = CheckValue(txtBoxBoost, BOOST_MIN, BOOST_MAX, out checkedValue);
            if (retValue)
            {
                return;
            }
            retValue = CheckValue(txtBoxBoostClip, CLIP_MIN, CLIP_MAX, out checkedValue);
            if (retValue)
            {
                return;
            }

            retValue = CheckValue(txtBoxClipSat, CLIP_MIN, CLIP_MAX, out checkedValue);
            if (retValue)
            {
                return;
            }

            // The old map reference is dropped and replaced by the newly generated one, which
            // callers then read through pid_Map.
            m_pidMap = null;
            GetPayloadFromView(out m_pidMap);
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            int nValue = Convert.ToInt32(e.NewValue);
            string sValue = nValue.ToString();
            // Comparing text first avoids rewriting the box, which would fire
            // txtBoxClipSat_TextChanged and bounce the value back to the slider.
            if (sValue != txtBoxClipSat.Text.ToString())
            {
                txtBoxClipSat.Text = nValue.ToString();
            }
        }

        private void txtBoxClipSat_TextChanged(object sender, TextChangedEventArgs args)
        {
            {
                TextBox txtBoxControl = sender as TextBox;
                double doubleValue = 0;

                // Only an in-range value moves the slider. A clamped value rewrites the text,
                // which re-enters this handler and then passes the check.
                bool retValue = CheckValue(txtBoxControl, CLIP_MIN, CLIP_MAX, out doubleValue);
                if (retValue == false)
                {
                    int sliderValue = Convert.ToInt32(doubleValue);
                    if (sliderMixClip.Value != sliderValue)
                    {
                        sliderMixClip.Value = sliderValue;
                    }
                }
            }
        }

        private void txtBoxBoostClip_TextChanged(object sender, TextChangedEventArgs args)
        {
            {
                TextBox txtBoxControl = sender as TextBox;
                double doubleValue = 0;

                // The result is ignored; the call is made only for its side effects of clamping
                // the text or setting the tooltip.
                CheckValue(txtBoxControl, CLIP_MIN, CLIP_MAX, out doubleValue);

            }
        }

        private void txtBoxBoost_TextChanged(object sender, TextChangedEventArgs args)
        {
            {
                TextBox txtBoxControl = sender as TextBox;
                double doubleValue = 0;

                CheckValue(txtBoxControl, BOOST_MIN, BOOST_MAX, out doubleValue);
            }
        }

        private bool CheckValue(TextBox txtBox, double minVal, double maxValue, out double txtBoxValue)
        {
            bool result = true;
            double doubleValue = 0;
            txtBoxValue = 0;
            // Text that is not a number gets a tooltip and focus, leaves the text as it is, and
            // returns true.
            if (!double.TryParse(txtBox.Text, out doubleValue))
            {
                txtBox.ToolTip = "Enter an valid number";
                txtBox.Focus();
            }
            else
            {
                // The range test uses the rounded value, while the unrounded value is what gets
                // returned. For example, against a maximum of 20, 20.4 rounds to 20 and passes,
                // returning 20.4. 20.6 rounds to 21 and is clamped to "20". Convert.ToInt32 rounds
                // halves to even, so 20.5 becomes 20 and passes.
                int roundedValue = Convert.ToInt32(doubleValue);
                if (roundedValue < minVal)
                {
                    txtBox.Text = minVal.ToString();
                }
                else if (roundedValue > maxValue)
                {
                    txtBox.Text = maxValue.ToString();
                }
                else
                {
                    // False means the value is valid; only in this case is txtBoxValue set to the
                    // parsed number, otherwise it stays 0.
                    result = false;
                    txtBoxValue = doubleValue;
                }
            }
            return result;
        }
    }
}
