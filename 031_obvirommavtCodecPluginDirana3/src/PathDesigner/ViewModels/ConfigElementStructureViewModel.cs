/*
 * Wraps one configuration element of a connection type together with the codec parameter chosen
 * for it. GetViewModelsList builds one view model per element in the given order. Without values,
 * each element preselects its first parameter; with a value array from a decoded payload, each
 * element selects the parameter whose Value matches the value at the same index. In the second
 * case, TDM slot stereo selection elements are then narrowed to the mono or stereo variant that
 * fits the channel mode element's choice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using obviro.mm.avt.CodecPlugin.Dirana3;

namespace obviro.mm.avt.CodecPlugin.Dirana3.PathDesigner.ViewModels
{
	public class ConfigElementStructureViewModel : INotifyPropertyChanged
    {
        //
        //  Member variables
        //
        private ConfigElementStruture m_ConfigElementStrutureInstance;
        private CodecParameter m_SelectedCodecParamter;

        //
        //  for data binding
        //
        public ConfigElementStruture ConfigElementStrutureInstance
        {
            get
            {
                return m_ConfigElementStrutureInstance;
            }
            set
            {
                m_ConfigElementStrutureInstance = value;
                RaisePropertyChanged("ConfigElementStrutureInstance");
            }
        }

        public CodecParameter SelectedCodecParamter
        {
            get
            {
                return m_SelectedCodecParamter;
            }
            set
            {
                m_SelectedCodecParamter = value;
                RaisePropertyChanged("SelectedCodecParamter");
            }
        }

        //
        // event
        //
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }




        /// <summary>
        /// Instances come only from GetViewModelsList. An element with no parameters starts with
        /// SelectedCodecParamter set to null.
        /// </summary>
        private ConfigElementStructureViewModel(ConfigElementStruture configElementStructure)
            : base()
        {
            m_ConfigElementStrutureInstance = configElementStructure;
            if (m_ConfigElementStrutureInstance.configuration.CodecElementsList.Count > 0)
            {
                m_SelectedCodecParamter = m_ConfigElementStrutureInstance.configuration.CodecElementsList[0];
            }
        }

        /// <summary>
        /// Keeps the order of configElements, which is the index order used for payload values.
        /// </summary>
        public static BindingList<ConfigElementStructureViewModel> GetViewModelsList(ReadOnlyCollection<ConfigElementStruture> configElements)
        {
            BindingList<ConfigElementStructureViewModel> viewModelsList = new BindingList<ConfigElementStructureViewModel>();
            foreach (ConfigElementStruture configElementStructure in configElements)
            {
                viewModelsList.Add(new ConfigElementStructureViewModel(configElementStructure));
            }
            return viewModelsList;
        }

        /// <summary>
        /// selectedValues is indexed in step with the elements, so it must hold at least one value
        /// per element. The last element with id cdc_channel_mode_e is remembered, and each element
        /// with id cdc_tdm_slot_stereo_selection_type_e is collected for filtering.
        /// </summary>
        public static BindingList<ConfigElementStructureViewModel> GetViewModelsList(ReadOnlyCollection<ConfigElementStruture> configElements, uint[] selectedValues)
        {
            BindingList<ConfigElementStructureViewModel> viewModelsList = new BindingList<ConfigElementStructureViewModel>();
            ConfigElementStructureViewModel channelModeViewModel = null;
            List<ConfigElementStructureViewModel> tdmViewModelsList = new List<ConfigElementStructureViewModel>();
            foreach (ConfigElementStruture configElementStructure in configElements)
            {
                viewModelsList.Add(new ConfigElementStructureViewModel(configElementStructure));
            }
            for (int i = 0; i < viewModelsList.Count; i++)
            {
                ConfigElementStruture configElement = viewModelsList[i].ConfigElementStrutureInstance;
                if (configElement.Id == "cdc_channel_mode_e")
                {
                    channelModeViewModel = viewModelsList[i];
                }
                ConfigElementStruture configElementStruct = viewModelsList[i].ConfigElementStrutureInstance;
                if (configElementStruct.Id == "cdc_tdm_slot_stereo_selection_type_e")
                {
                    tdmViewModelsList.Add(viewModelsList[i]);
                }

                ConfigElementStruture configElementStructure = viewModelsList[i].ConfigElementStrutureInstance;
                foreach (CodecParameter codecParameter in configElementStructure.configuration.CodecElementsList)
                {
                    // There is no break, so the last parameter with a matching Value wins; with no
                    // match, the first parameter chosen in the constructor stays. For example,
                    // parameters with Values 0, 1, 1 and a selected value of 1 end on the third
                    // parameter.
                    if (codecParameter.Value == selectedValues[i])
                    {
                        viewModelsList[i].SelectedCodecParamter = codecParameter;
                    }
                }
            }

            // Filtering needs the channel mode's final choice, so it runs only after every
            // element's value has been applied.
            if (channelModeViewModel != null && tdmViewModelsList != null)
            {
                foreach (ConfigElementStructureViewModel tdm in tdmViewModelsList)
                {
                    tdm.FilterList(channelModeViewModel.SelectedCodecParamter);
                }
            }
            return viewModelsList;
        }

        /// <summary>
        /// Keeps the numeric Value of the current choice and switches only among entries that share
        /// that Value. When the channel mode's text contains MONO it picks an entry whose text
        /// contains MONO, otherwise one containing STEREO. For example, with a MONO mode and a
        /// current Value of 2, an entry with Value 2 and MONO in its text replaces a STEREO one.
        /// </summary>
        private void FilterList(CodecParameter SelectedCodecParam)
        {
            ConfigElementStruture configElementStructure = this.ConfigElementStrutureInstance;
            foreach (CodecParameter codecParameter in configElementStructure.configuration.CodecElementsList)
            {
                if (SelectedCodecParam.ToString().Contains("MONO"))
                {
                    if (codecParameter.Value == this.SelectedCodecParamter.Value && codecParameter.ToString().Contains("MONO"))
                    {
                        this.SelectedCodecParamter = codecParameter;
                    }
                }
                else
                {
                    if (codecParameter.Value == this.SelectedCodecParamter.Value && codecParameter.ToString().Contains("STEREO"))
                    {
                        this.SelectedCodecParamter = codecParameter;
                    }
                }
            }
        }
    }
}
