/*
 * Turns a group index XML element into an index plus lists of groups, subgroups, RTM plot types
 * and channels, and exposes the lists read-only. The static factory reads child elements by name
 * and ignores unknown ones. If a child lacks its attribute or fails to convert, the factory logs
 * the error and returns null. Clone builds an instance with its own copies of the lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.Diagnostics.Logging;
using obviro.mm.avt.Diagnostics;
using System.Xml.Linq;

namespace obviro.mm.avt.UtilityLib.ParamDefinitionNS
{
    /// <summary>
    /// To represent the group index node in xml file
    /// </summary>
    public class GroupIndexInfo
    {
        #region public properties

        /// <summary>
        /// Gets the index
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Gets the groups list
        /// </summary>
        public ReadOnlyCollection<string> GroupsList
        {
            get
            {
                // AsReadOnly wraps the live list, so callers see later changes but cannot make
                // any.
                return _groupsList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the subgroups list
        /// </summary>
        public ReadOnlyCollection<string> SubGroupsList
        {
            get
            {
                return _subGroupsList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the list of plot types to be used to create this rtm
        /// </summary>
        public ReadOnlyCollection<string> RtmPlotTypesList
        {
            get
            {
                return _rtmPlotTypesList.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the audio channel
        /// </summary>
        public ReadOnlyCollection<uint?> ChannelList
        {
            get
            {
                return _channelList.AsReadOnly();
            }
        }

        #endregion

        #region private stuff

        #region data members

        /// <summary>
        /// Stays 0 when there is no INDEX child; with several, the last one wins.
        /// </summary>
        private int _index;

        private List<string> _groupsList;

        private List<string> _subGroupsList;

        /// <summary>
        /// stores the list of PLOTTYPE for rtm
        /// </summary>
        private List<string> _rtmPlotTypesList;

        /// <summary>
        /// stores the list of audio channels
        /// </summary>
        private List<uint?> _channelList;

        #endregion

        #region methods

        /// <summary>
        /// The constructor is private, so only the factory and Clone create instances, and all
        /// lists start empty.
        /// </summary>
        private GroupIndexInfo()
        {
            _groupsList = new List<string>();
            _subGroupsList = new List<string>();
            _rtmPlotTypesList = new List<string>();
            _channelList = new List<uint?>();
        }

        #endregion
        #endregion

        #region public methods

        /// <summary>
        /// Used to create the groupindex object
        /// </summary>
        /// <param name="groupIndexElement"></param>
        /// <returns></returns>
        public static GroupIndexInfo GetGroupIndexInfoInstance(XElement groupIndexElement)
        {
            GroupIndexInfo resInstance = null;
            try
            {
                resInstance = new GroupIndexInfo();

                // Lists keep document order, and repeated GROUP, SUBGROUP, RTMPLOTTYPES or CHANNEL
                // elements each add one entry.
                foreach (XElement groupIndexChild in groupIndexElement.Elements())
                {
                    switch (groupIndexChild.Name.LocalName)
                    {
                        case "INDEX":
                            // A missing attribute makes .Value throw on null, which ends the parse
                            // in the catch below.
                            resInstance._index = ConverterUtils.ConvertIDStrToInt32(groupIndexChild.Attribute("index").Value);
                            break;

                        case "GROUP":
                            resInstance._groupsList.Add(groupIndexChild.Attribute("group").Value);
                            break;

                        case "SUBGROUP":
                            resInstance._subGroupsList.Add(groupIndexChild.Attribute("subgroup").Value);
                            break;

                        case "RTMPLOTTYPES":
                            resInstance._rtmPlotTypesList.Add(groupIndexChild.Attribute("plottype").Value);
                            break;

                        case "CHANNEL":
                            uint? channelNum = ConverterUtils.ConvertStringToUI32(groupIndexChild.Attribute("channel").Value);
                            // 0 and null become null, so there is still one entry per CHANNEL
                            // element. Example: channels 2, 0, 3 give 2, null, 3.
                            channelNum = ((channelNum != null) && (channelNum > 0)) ? channelNum : null;
                            resInstance._channelList.Add(channelNum);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogEx(LogMsgTypes.Error, "GroupIndexParser", 
                    "Encountered Exception = " + ex.Message + " while parsing the GroupIndex Elements", ex.StackTrace);
                // Callers receive null instead of a partly filled instance.
                resInstance = null;
            }

            return resInstance;
        }

        //Creates a copy of this group index info
        public GroupIndexInfo Clone()
        {
            GroupIndexInfo resInstance = new GroupIndexInfo();

            resInstance._index = _index;
            // The new lists hold the same string and nullable uint entries, so changing either
            // instance's lists leaves the other unchanged.
            resInstance._groupsList.AddRange(_groupsList);
            resInstance._subGroupsList.AddRange(_subGroupsList);
            resInstance._rtmPlotTypesList.AddRange(_rtmPlotTypesList);
            resInstance._channelList.AddRange(_channelList);

            return resInstance;
        }

        #endregion
    }
}
