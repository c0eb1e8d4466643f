/*
 * Shows one config-element array as a tree node with one child view model per array element, each
 * built by ConfigElementsViewModelsFactory and numbered through IndexStr. When the array is an
 * IDynamicArray, the node subscribes to its length-changed event. It then adds or trims trailing
 * child nodes and refreshes the "name[length]" caption, and Dispose detaches that handler. Values
 * can be imported from a .txt, .csv or .bin file. Text files become strings that SetValuesForArray
 * writes element by element, binary files are parsed element by element, and either path refreshes
 * the view from the payload before the node's invalid-data and modified state is updated.
 * Invalid-data reports from children roll up, so the node stays in error while any child does.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.InstanceDataMerger;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels.CofigElementViewModels;
using obviro.mm.avt.GenericControls.GenericTreeViewEx.Utility;
using obviro.mm.avt.UtilityLib.ParamDefinitionNS;

namespace obviro.mm.avt.GenericControls.GenericTreeViewEx.ViewModels
{
    internal class ConfigElementArrayTextBoxTreeViewModel : ContainerTreeViewModel
    {
        /// <summary>
        /// Path.GetExtension returns the extension with its dot, and the switch compares exactly,
        /// so ".TXT" or ".Csv" fall to the default case.
        /// </summary>
        private const string TXT_FILE_EXTENSION = ".txt";
        private const string CSV_FILE_EXTENSION = ".csv";
        private const string BIN_FILE_EXTENSION = ".bin";

        private ILogger _logger;
        private IConfigElementArray _configElementArray;
        /// <summary>
        /// Caption of the form "Gains[8]", rebuilt by UpdateConfigArrayInfoStr at start-up and
        /// after every handled length change.
        /// </summary>
        private string _configArrayInfoStr;
        private string _errorMessage;

        /// <summary>
        /// Prefers DisplayName and falls back to Name when DisplayName is null or empty.
        /// </summary>
        public override string DisplayText
        {
            get
            {
                if (!string.IsNullOrEmpty(_configElementArray.DisplayName))
                {
                    return _configElementArray.DisplayName;
                }
                return _configElementArray.Name;
            }
        }

        public string ConfigArrayInfoStr
        {
            get
            {
                return _configArrayInfoStr;
            }
            set
            {
                _configArrayInfoStr = value;
                // Raising the change notification is what makes a bound view pick up the new
                // caption.
                RaisePropertyChanged("ConfigArrayInfoStr");
            }
        }

        /// <summary>
        /// Always uses Name, not DisplayName, so the automation id does not change when a display
        /// name is set.
        /// </summary>
        public override string AutomationIdStr
        {
            get
            {
                return _configElementArray.Name;
            }
        }

        /// <summary>
        /// Hands back whatever bytes the array writes into its out parameter.
        /// </summary>
        public override byte[] GetPayload()
        {
            byte[] payload;
            _configElementArray.GeneratePayload(out payload);
            return payload;
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            // Only the class and subclasses set this; each set notifies the view.
            protected set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// _configElementArray must be assigned before InitializeViewModel runs, because building
        /// the children, the caption and the event subscription all read it.
        /// </summary>
        public ConfigElementArrayTextBoxTreeViewModel(IConfigElementArray configElementArray, BaseTreeViewModel parentNode)
            : base(parentNode)
        {
            _logger = Logger.Instance;
            _configElementArray = configElementArray;

            InitializeViewModel();
        }

        #region Data Changed Event Handling
        /// <summary>
        /// Called with a child's new invalid-data state. Setting to true marks this node at once,
        /// but clearing only happens when no child still holds invalid data. For example, with two
        /// invalid children, fixing one leaves this node in error until the second is fixed too.
        /// </summary>
        protected override void childNode_OnInvalidDataAddedRemoved(bool isInvalidDataPresent)
        {
            // Skips repeat notifications so the event is raised upward only on a real state
            // change.
            if (isInvalidDataPresent == HasInvalidData)
                return;

            if (isInvalidDataPresent)
            {
                HasInvalidData = true;
                ErrorMessage = GetErrorMessage();
                RaiseInvalidDataAddedRemovedEvent(true);
            }
            else
            {
                // Another child may still be invalid, so the node is cleared only if none is.
                var Item = _childNodes.FirstOrDefault(item => item.HasInvalidData == true);
                if (Item == null)
                {
                    ErrorMessage = null;
                    HasInvalidData = false;
                    RaiseInvalidDataAddedRemovedEvent(false);
                }
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Filtered elements are skipped silently, and a null view model is only logged. The index
        /// counter advances only for ConfigElementTreeViewModel children, so their IndexStr values
        /// run 0, 1, 2 among those children. For example, elements A (filtered), B and C give B "0"
        /// and C "1".
        /// </summary>
        protected override void InitializeViewModel()
        {
            base.InitializeViewModel();

            //Create View Models for Child Elements
            _toolTipString = _configElementArray.Description;
            _isToolTipEnabled = !string.IsNullOrEmpty(_toolTipString);

            int index = 0;
            List<BaseTreeViewModel> viewModels = new List<BaseTreeViewModel>();
            foreach (var configItemElement in _configElementArray.ConfigElementsList)
            {
                {
                    BaseTreeViewModel viewModel = null;
                    bool isElementFiltered;

                    viewModel = ConfigElementsViewModelsFactory.GetConfigElementsViewModel(configItemElement, this, out isElementFiltered);
                    if (!isElementFiltered)
                    {
                        if (viewModel != null)
                        {
                            var configElementViewModel = viewModel as ConfigElementTreeViewModel;
                            if (configElementViewModel != null)
                            {
                                configElementViewModel.IndexStr = index.ToString();
                                ++index;
                            }
                            viewModels.Add(viewModel);
                        }
                        else
                        {
                            _logger.Log(LogMsgTypes.Error, "GenericTreeViewEx", "Unable to Create a ViewModel for ConfigElement for Name = " + configItemElement.Name);
                        }
                    }
                }
            }

            // Children are added as one batch after the loop rather than one at a time.
            AddChildNodes(viewModels);
            UpdateConfigArrayInfoStr();

            // Subscription pairs with the unsubscribe in Dispose; only dynamic arrays raise length
            // changes.
            if (_configElementArray is IDynamicArray)
            {
                var dynamicArray = _configElementArray as IDynamicArray;
                dynamicArray.OnDynamicArrayLengthChanged += dynamicArray_OnDynamicArrayLengthChanged;
            }
        }
        #endregion

        private void UpdateConfigArrayInfoStr()
        {
            if (!string.IsNullOrEmpty(_configElementArray.DisplayName))
            {
                ConfigArrayInfoStr = _configElementArray.DisplayName + "[" + _configElementArray.ArrayLength + "]";
            }
            else
            {
                ConfigArrayInfoStr = _configElementArray.Name + "[" + _configElementArray.ArrayLength + "]";
            }
        }

        /// <summary>
        /// Keeps child nodes in step with a dynamic array's length; the caption is refreshed at the
        /// end.
        /// </summary>
        void dynamicArray_OnDynamicArrayLengthChanged(IDynamicArray dynamicArray, int previousLength, int presentLength)
        {
            if (previousLength == presentLength)
                return;

            // Acts only when there is one child per old element. If elements were filtered out at
            // build time the counts differ, and the method returns without touching children or
            // the caption.
            if (_childNodes.Count != previousLength)
            {
                return;
            }

            if (previousLength < presentLength)
            {
                List<BaseTreeViewModel> viewModels = new List<BaseTreeViewModel>();
                // New nodes use the real array index for IndexStr. For example, growing from 4 to
                // 6 builds nodes for elements 4 and 5, labelled "4" and "5".
                for (int index = previousLength; index < presentLength; ++index)
                {
                    bool isElementFiltered;
                    var viewModel = ConfigElementsViewModelsFactory.GetConfigElementsViewModel(_configElementArray.ConfigElementsList[index], this, out isElementFiltered);
                    if (!isElementFiltered && viewModel != null)
                    {
                        // Fresh nodes are filled from the current payload so they show values
                        // right away.
                        viewModel.RefreshViewFromPayload();
                        var configElementViewModel = viewModel as ConfigElementTreeViewModel;
                        if (configElementViewModel != null)
                        {
                            configElementViewModel.IndexStr = index.ToString();
                        }
                        viewModels.Add(viewModel);
                    }
                }
                AddChildNodes(viewModels);
            }
            else
            {
                // Shrinking removes from the end. For example, going from 6 to 4 removes the last
                // 2 nodes.
                int numNodesToRemove = previousLength - presentLength;
                RemoveChildNodesFromLast(numNodesToRemove);
            }
            UpdateConfigArrayInfoStr();
        }

        /// <summary>
        /// Text shown when the node is in error, built from the array's allowed minimum and
        /// maximum.
        /// </summary>
        private string GetErrorMessage()
        {
            return "Valid Min = " + _configElementArray.GetMinValue() + " and Max = " + _configElementArray.GetMaxValue();
        }

        /// <summary>
        /// Detaching the handler stops the array from calling back into a disposed node.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_configElementArray is IDynamicArray)
            {
                var dynamicArray = _configElementArray as IDynamicArray;
                dynamicArray.OnDynamicArrayLengthChanged -= dynamicArray_OnDynamicArrayLengthChanged;
            }
        }

        /// <summary>
        /// Reports this node as an "Array" that is not a container.
        /// </summary>
        internal override bool GetCopyPasteInfo(out string nodeType, out bool isContainerViewModel)
        {
            nodeType = "Array";
            isContainerViewModel = false;
            return true;
        }

        /// <summary>
        /// Each child receives the caller's prefix unchanged; the array adds no prefix of its own.
        /// </summary>
        internal override void AddNameValuePairsToList(IList<NameValuePair> nameValuePairsList, bool onlyBasic, string prefix)
        {
            foreach (var childNode in ChildNodes)
            {
                childNode.AddNameValuePairsToList(nameValuePairsList, onlyBasic, prefix);
            }
        }

        /// <summary>
        /// Returns false without changing node state when the file does not exist. Otherwise the
        /// import result decides the node state.
        /// </summary>
        public bool ImportCalibrationDataFromFile(string fileName, out string errorMsg)
        {
            if (File.Exists(fileName))
            {
                bool retVal = false;
                string fileExtension = Path.GetExtension(fileName);
                switch (fileExtension)
                {
                    case TXT_FILE_EXTENSION:
                        retVal = ImportCalibrationDataFromTXTFile(fileName, out errorMsg);
                        break;
                    case CSV_FILE_EXTENSION:
                        retVal = ImportCalibrationDataFromCSVFile(fileName, out errorMsg);
                        break;
                    case BIN_FILE_EXTENSION:
                        retVal = ImportCalibrationDataFromBINFile(fileName, out errorMsg);
                        break;
                    default:
                        errorMsg = "Unknown File Extension = " + fileExtension + ". Please use either of txt,csv,bin to import the data";
                        break;
                }

                // Any failure, including an unknown extension, sets the node to unmodified and
                // invalid and shows the min/max message. Success marks it modified, clears the
                // error and also raises the data-modified event.
                if (retVal == false)
                {
                    ModifiedStatus = MODIFIED_STATUS.UNMODIFIED;
                    HasInvalidData = true;
                    ErrorMessage = GetErrorMessage();
                    RaiseInvalidDataAddedRemovedEvent(true);
                }
                else
                {
                    ModifiedStatus = MODIFIED_STATUS.MODIFIED;
                    HasInvalidData = false;
                    ErrorMessage = null;
                    RaiseInvalidDataAddedRemovedEvent(false);
                    RaiseDataModifiedEvent();
                }
                return retVal;
            }
            else
            {
                errorMsg = "Unable to find the File at the Location = " + fileName;
                return false;
            }
        }

        /// <summary>
        /// Each line is one value, in element order. A blank line becomes an empty string passed to
        /// SetValue.
        /// </summary>
        bool ImportCalibrationDataFromTXTFile(string fileName, out string errorMsg)
        {
            List<string> valuesStrList = new List<string>();

            using (StreamReader fileReader = new StreamReader(fileName))
            {
                while (!fileReader.EndOfStream)
                {
                    valuesStrList.Add(fileReader.ReadLine());
                }
            }

            return SetValuesForArray(valuesStrList, out errorMsg);
        }

        bool ImportCalibrationDataFromCSVFile(string fileName, out string errorMsg)
        {
            List<string> valuesStrList = new List<string>();
            using (StreamReader fileReader = new StreamReader(fileName))
            {
                string fileContentStr = fileReader.ReadToEnd();
                // Splits on commas and both line-break characters, then drops empty pieces. For
                // example, "1,2\r\n3" splits into "1", "2", "", "3", and filtering leaves "1",
                // "2", "3".
                string[] fileContentArray = fileContentStr.Split(',', '\r', '\n');
                //Remove "" from the string
                valuesStrList = fileContentArray.Where(item => !string.IsNullOrEmpty(item)).ToList();
            }

            return SetValuesForArray(valuesStrList, out errorMsg);
        }

        /// <summary>
        /// Parses each element in turn from the shared offset, which ParsePayloadForConfigElement
        /// advances through the ref argument. On the first failure it reports bytes consumed and
        /// elements done, and returns before refreshing the view. On success errorMsg also carries
        /// a summary.
        /// </summary>
        bool ImportCalibrationDataFromBINFile(string fileName, out string errorMsg)
        {
            var fileContent = File.ReadAllBytes(fileName);
            int offset = 0;
            int numElementsParsed = 0;
            foreach (var configElement in _configElementArray.ConfigElementsList)
            {
                var retVal = DSPParamDefinition.ParsePayloadForConfigElement(configElement, fileContent, false, ref offset);
                if (retVal == false)
                {
                    errorMsg = "Parsed " + offset + " Bytes to import the Calibration Data for " + numElementsParsed + " Elements. Encountered error while parsing data for " + (numElementsParsed + 1) + "th Element";
                    return false;
                }
                ++numElementsParsed;
            }
            errorMsg = "Parsed " + offset + " Bytes to import the Calibration Data for " + numElementsParsed + " Elements";
            RefreshViewFromPayload();
            return true;
        }

        /// <summary>
        /// Pairs values with elements by position, up to the shorter of the value list and the
        /// child count. For example, 10 values and 8 children set 8 elements, and elements past the
        /// end of a short list keep their old values. A failed SetValue adds a line to the error
        /// text and the loop carries on.
        /// </summary>
        bool SetValuesForArray(List<string> valuesStrList, out string errorMsg)
        {
            bool successfulUpdate = true;
            StringBuilder errors = new StringBuilder();
            int numElements = Math.Min(valuesStrList.Count, ChildNodes.Count);
            for (int index = 0; index < numElements; ++index)
            {
                //Create Value
                if (!_configElementArray.ConfigElementsList[index].SetValue(valuesStrList[index]))
                {
                    errors.AppendLine("Unable to Set Value " + valuesStrList[index] + " for ConfigElement at Index" + index);
                    successfulUpdate = false;
                }
            }
            // The view is refreshed even after partial failure, so any values that were set are
            // shown.
            RefreshViewFromPayload();
            errorMsg = errors.ToString();
            return successfulUpdate;
        }
    }
}
