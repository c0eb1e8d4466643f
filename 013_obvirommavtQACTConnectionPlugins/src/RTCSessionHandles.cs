/*
 * Holds the results of an RTC session-handle query in several layouts and renders them for output.
 * Each class keeps lists of audio COPP entries, voice POPP entries or both, and these lists are
 * filled through internal setters. The GetAll methods hand the lists out as interface lists.
 * GetQACTUtilityFormat and GetXMLFormat walk the lists in order and let each entry format itself,
 * joining the pieces under use-case headings. The layouts differ in entry types and in which use
 * cases they carry: RTCSessionHandlesV1 and V2 cannot list voice entries through the interface,
 * and ANCRTCSessionHandlesV3 holds only voice entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.QACT.ConnectionPlugins.MSMConnectionPlugin
{
    /// <summary>
    /// Common base for every handle layout. Both format methods return an empty string unless a
    /// derived class overrides them, so an empty result may mean the format is not implemented.
    /// </summary>
    public abstract class RTCSessionHandlesBase : IRtcSessionHandle
    {
        /// <summary>
        /// Derived classes return null when their audio list is unset; ANCRTCSessionHandlesV3,
        /// which has no audio list, throws NotSupportedException.
        /// </summary>
        public abstract IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles();

        /// <summary>
        /// Same contract for voice entries; RTCSessionHandlesV1 and its subclass throw
        /// NotSupportedException.
        /// </summary>
        public abstract IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles();

        /// <summary>
        /// Get XML format of the RTC handles query result using XML.Linq
        /// </summary>
        /// <returns>string in Gen_Cal XML format</returns>
        public virtual string GetXMLFormat()
        {
            return String.Empty;
        }

        public virtual string GetQACTUtilityFormat()
        {
            //
            // Return empty string if not implemented in derived class.
            //
            return String.Empty; 
        }
    }

    /// <summary>
    /// Layout with AudioRTCCOPPHandles entries and VoiceRTCPOPPInfo entries; both lists may be
    /// null, and each method reads null as having no entries.
    /// </summary>
    public class RTCSessionHandlesV1 : RTCSessionHandlesBase
    {
        /// <summary>
        /// Can be set only from inside this assembly; null is allowed and is read as no entries.
        /// </summary>
        public List<AudioRTCCOPPHandles> AudioRTCCOPPInfoList
        {
            get;
            internal set;
        }

        public List<VoiceRTCPOPPInfo> VoiceRTCPOPPInfoList
        {
            get;
            internal set;
        }

        public override IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles()
        {
            // A null list yields null rather than an empty list, so callers must check for null.
            if (AudioRTCCOPPInfoList == null)
            {
                return null;
            }

            // ToList builds a new list on each call, so changes to the returned list do not reach
            // AudioRTCCOPPInfoList.
            return AudioRTCCOPPInfoList.ToList<IAudioRtcCoppInfo>();
        }

        public override IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles()
        {
            // This layout does not expose its voice entries through IVoiceRtcPoppInfo, so this
            // always throws; VoiceRTCPOPPInfoList can still be read directly.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Builds an Audio block and then a Voice block, with a blank line between them. Example:
        /// two COPP entries and a null voice list give Usecase Audio, COPPCount 2, the two entries'
        /// text, an empty line, Usecase Voice and POPPCount 0.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder outputString = new StringBuilder();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Audio") );

            //
            // Add lines for COPP Info
            //

            if (AudioRTCCOPPInfoList != null)
            {
                // The count comes before the entries it describes; an empty list writes 0, the
                // same as a null list, and adds no entry text.
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", AudioRTCCOPPInfoList.Count) );

                foreach (AudioRTCCOPPHandles DSPCalInfo in AudioRTCCOPPInfoList)
                {
                    // Each entry formats itself; AppendLine adds a line break after whatever text
                    // it returns.
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", 0) );
            }

            // Blank line that separates the audio block from the voice block.
            outputString.AppendLine();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Voice") );

            //
            // Add lines for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", VoiceRTCPOPPInfoList.Count) );

                foreach (VoiceRTCPOPPInfo DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                // A null voice list still produces the Voice heading and a zero count, so the
                // output always has both sections.
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", 0) );
            }

            return outputString.ToString();
        }

        /// <summary>
        /// Produces a DSP_Calibration element with an AUDIO_RTC child followed by a VOICE_RTC
        /// child, each with a name attribute equal to its element name. Both children are present
        /// even when their list is null or empty; in that case they are empty elements.
        /// </summary>
        public override string GetXMLFormat()
        {
            XDocument XMLDoc = new XDocument();
            XElement RootXMLElem = new XElement("DSP_Calibration");
            XMLDoc.Add(RootXMLElem);

            XElement voiceUseCase, AudioUseCase;
            XElement DspInfo;

            //
            // Add element for COPP Info
            //

            AudioUseCase = new XElement("AUDIO_RTC", new XAttribute("name", "AUDIO_RTC"));

            // Attaching the use-case element before filling it works because the root holds this
            // same instance, so entries added later appear under it.
            RootXMLElem.Add(AudioUseCase);

            if (AudioRTCCOPPInfoList != null)
            {
                foreach (AudioRTCCOPPHandles DSPCalInfo in AudioRTCCOPPInfoList)
                {
                    // Each entry builds its own element and passes it back through the out
                    // parameter; entries keep their list order.
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    AudioUseCase.Add(DspInfo);
                }
            }

            //
            // Add element for POPP Info
            //

            voiceUseCase = new XElement("VOICE_RTC", new XAttribute("name", "VOICE_RTC"));

            RootXMLElem.Add(voiceUseCase);

            if (VoiceRTCPOPPInfoList != null)
            {
                foreach (VoiceRTCPOPPInfo DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    voiceUseCase.Add(DspInfo);
                }
            }

            // XDocument.ToString returns indented markup without an XML declaration.
            return XMLDoc.ToString();
        }
    }

    /// <summary>
    /// Inherits all storage, listing and formatting from RTCSessionHandlesV1 unchanged, including
    /// the NotSupportedException for voice listing.
    /// </summary>
    public class RTCSessionHandlesV2 : RTCSessionHandlesV1
    {
        //
        // nothing special for this version of RTC handles.
        //
    }

    /// <summary>
    /// Like RTCSessionHandlesV1, but voice entries are VoiceRTCPOPPInfoV2 and can be listed through
    /// IVoiceRtcPoppInfo; the text and XML layouts match V1.
    /// </summary>
    public class RTCSessionHandlesV3 : RTCSessionHandlesBase
    {
        public List<AudioRTCCOPPHandles> AudioRTCCOPPInfoList
        {
            get;
            internal set;
        }

        /// <summary>
        /// Every method here reads null as no voice entries.
        /// </summary>
        public List<VoiceRTCPOPPInfoV2> VoiceRTCPOPPInfoList
        {
            get;
            internal set;
        }

        public override IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles()
        {
            if (AudioRTCCOPPInfoList == null)
            {
                return null;
            }

            return AudioRTCCOPPInfoList.ToList<IAudioRtcCoppInfo>();
        }

        public override IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles()
        {
            if (VoiceRTCPOPPInfoList == null)
            {
                return null;
            }

            // Returns a new list on each call; the entries are the same ones held in
            // VoiceRTCPOPPInfoList.
            return VoiceRTCPOPPInfoList.ToList<IVoiceRtcPoppInfo>();
        }

        /// <summary>
        /// Produces the same two-block text as RTCSessionHandlesV1, with each voice line supplied
        /// by VoiceRTCPOPPInfoV2.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder outputString = new StringBuilder();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Audio") );

            //
            // Add lines for COPP Info
            //

            if (AudioRTCCOPPInfoList != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", AudioRTCCOPPInfoList.Count) );

                foreach (AudioRTCCOPPHandles DSPCalInfo in AudioRTCCOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", 0) );
            }

            outputString.AppendLine();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Voice") );

            //
            // Add lines for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                // Example: three voice entries write POPPCount 3, followed by three entry lines.
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", VoiceRTCPOPPInfoList.Count) );

                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", 0) );
            }

            return outputString.ToString();
        }

        /// <summary>
        /// Builds the same DSP_Calibration tree as RTCSessionHandlesV1; AUDIO_RTC and VOICE_RTC are
        /// always present, though possibly empty.
        /// </summary>
        public override string GetXMLFormat()
        {
            XDocument XMLDoc = new XDocument();
            XElement RootXMLElem = new XElement("DSP_Calibration");
            XMLDoc.Add(RootXMLElem);

            XElement voiceUseCase, AudioUseCase;
            XElement DspInfo;

            //
            // Add element for COPP Info
            //

            AudioUseCase = new XElement("AUDIO_RTC", new XAttribute("name", "AUDIO_RTC"));

            RootXMLElem.Add(AudioUseCase);

            if (AudioRTCCOPPInfoList != null)
            {
                foreach (AudioRTCCOPPHandles DSPCalInfo in AudioRTCCOPPInfoList)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    AudioUseCase.Add(DspInfo);
                }
            }

            //
            // Add element for POPP Info
            //

            voiceUseCase = new XElement("VOICE_RTC", new XAttribute("name", "VOICE_RTC"));

            RootXMLElem.Add(voiceUseCase);

            if (VoiceRTCPOPPInfoList != null)
            {
                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    voiceUseCase.Add(DspInfo);
                }
            }

            return XMLDoc.ToString();
        }
    }

    /// <summary>
    /// Voice-only layout. GetAllAudioRtcInfoHandles always throws, the text output has only a Voice
    /// block, and the XML has VOICE_RTC as its root, with no DSP_Calibration or AUDIO_RTC element.
    /// </summary>
    public class ANCRTCSessionHandlesV3 : RTCSessionHandlesBase
    {
        public List<VoiceRTCPOPPInfoV2> VoiceRTCPOPPInfoList
        {
            get;
            internal set;
        }

        public override IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles()
        {
            throw new NotSupportedException();
        }

        public override IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles()
        {
            if (VoiceRTCPOPPInfoList == null)
            {
                return null;
            }

            return VoiceRTCPOPPInfoList.ToList<IVoiceRtcPoppInfo>();
        }

        /// <summary>
        /// Example: a null list yields just the Usecase Voice line and POPPCount 0, with no Audio
        /// block and no blank separator.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder outputString = new StringBuilder();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Voice") );
            
            //
            // Add lines for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", VoiceRTCPOPPInfoList.Count) );

                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                // A null list writes a zero count rather than leaving the line out.
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", 0) );
            }

            return outputString.ToString();
        }

        public override string GetXMLFormat()
        {
            XDocument XMLDoc = new XDocument();
            // VOICE_RTC becomes the document root; an XDocument accepts only one root element, so
            // nothing else is added at this level.
            XElement voiceUseCase = new XElement("VOICE_RTC", new XAttribute("name", "VOICE_RTC"));
            XMLDoc.Add(voiceUseCase);

            XElement DspInfo;

            //
            // Add element for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    // Entries are appended in list order directly under the root.
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    voiceUseCase.Add(DspInfo);
                }
            }

            return XMLDoc.ToString();
        }
    }

    /// <summary>
    /// Carries the same two use cases as RTCSessionHandlesV3, but its audio entries are
    /// AudioRTCCOPPTopologyHandlesInfoV2, kept in AudioRTCCOPPInfoV2List.
    /// </summary>
    public class RTCSessionHandlesV4 : RTCSessionHandlesBase
    {
        /// <summary>
        /// Null is read as no audio entries; the property name differs from the
        /// AudioRTCCOPPInfoList used by the older layouts.
        /// </summary>
        public List<AudioRTCCOPPTopologyHandlesInfoV2> AudioRTCCOPPInfoV2List
        {
            get;
            internal set;
        }

        public List<VoiceRTCPOPPInfoV2> VoiceRTCPOPPInfoList
        {
            get;
            internal set;
        }

        public override IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles()
        {
            if (AudioRTCCOPPInfoV2List == null)
            {
                return null;
            }

            // Returns a new list on each call, so adding to or removing from it leaves
            // AudioRTCCOPPInfoV2List unchanged.
            return AudioRTCCOPPInfoV2List.ToList<IAudioRtcCoppInfo>();
        }

        public override IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles()
        {
            if (VoiceRTCPOPPInfoList == null)
            {
                return null;
            }

            return VoiceRTCPOPPInfoList.ToList<IVoiceRtcPoppInfo>();
        }

        /// <summary>
        /// The text layout matches the older versions; only the audio entry type, and so each audio
        /// entry's text, differs.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder outputString = new StringBuilder();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Audio") );

            //
            // Add lines for COPP Info
            //

            if (AudioRTCCOPPInfoV2List != null)
            {
                // An empty list and a null list both give COPPCount 0 and no audio entry lines.
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", AudioRTCCOPPInfoV2List.Count) );

                foreach (AudioRTCCOPPTopologyHandlesInfoV2 DSPCalInfo in AudioRTCCOPPInfoV2List)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", 0) );
            }

            outputString.AppendLine();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Voice") );

            //
            // Add lines for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", VoiceRTCPOPPInfoList.Count) );

                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", 0) );
            }

            return outputString.ToString();
        }

        /// <summary>
        /// Builds DSP_Calibration with AUDIO_RTC and VOICE_RTC children, in that order, from the V2
        /// audio entries and the voice entries.
        /// </summary>
        public override string GetXMLFormat()
        {
            XDocument XMLDoc = new XDocument();
            XElement RootXMLElem = new XElement("DSP_Calibration");
            XMLDoc.Add(RootXMLElem);

            XElement voiceUseCase, AudioUseCase;
            XElement DspInfo;

            //
            // Add element for COPP Info
            //

            AudioUseCase = new XElement("AUDIO_RTC", new XAttribute("name", "AUDIO_RTC"));

            RootXMLElem.Add(AudioUseCase);

            if (AudioRTCCOPPInfoV2List != null)
            {
                foreach (AudioRTCCOPPTopologyHandlesInfoV2 DSPCalInfo in AudioRTCCOPPInfoV2List)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    AudioUseCase.Add(DspInfo);
                }
            }

            //
            // Add element for POPP Info
            //

            voiceUseCase = new XElement("VOICE_RTC", new XAttribute("name", "VOICE_RTC"));

            RootXMLElem.Add(voiceUseCase);

            if (VoiceRTCPOPPInfoList != null)
            {
                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    voiceUseCase.Add(DspInfo);
                }
            }

            return XMLDoc.ToString();
        }
    }

    /// <summary>
    /// Its members and behaviour match RTCSessionHandlesV4's, but it derives from
    /// RTCSessionHandlesBase rather than V4, so a type check for RTCSessionHandlesV4 does not match
    /// it.
    /// </summary>
    public class RTCSessionHandlesV5 : RTCSessionHandlesBase
    {
        public List<AudioRTCCOPPTopologyHandlesInfoV2> AudioRTCCOPPInfoV2List
        {
            get;
            internal set;
        }

        public List<VoiceRTCPOPPInfoV2> VoiceRTCPOPPInfoList
        {
            get;
            internal set;
        }

        /// <summary>
        /// Returns null when the audio list is unset; otherwise a new list of the same entries.
        /// </summary>
        public override IList<IAudioRtcCoppInfo> GetAllAudioRtcInfoHandles()
        {
            if (AudioRTCCOPPInfoV2List == null)
            {
                return null;
            }

            return AudioRTCCOPPInfoV2List.ToList<IAudioRtcCoppInfo>();
        }

        public override IList<IVoiceRtcPoppInfo> GetAllVoiceRtcInfoHandles()
        {
            if (VoiceRTCPOPPInfoList == null)
            {
                return null;
            }

            return VoiceRTCPOPPInfoList.ToList<IVoiceRtcPoppInfo>();
        }

        /// <summary>
        /// Example: one audio entry and two voice entries give Usecase Audio, COPPCount 1, one
        /// entry, a blank line, Usecase Voice, POPPCount 2 and two entries.
        /// </summary>
        public override string GetQACTUtilityFormat()
        {
            StringBuilder outputString = new StringBuilder();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Audio") );

            //
            // Add lines for COPP Info
            //

            if (AudioRTCCOPPInfoV2List != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", AudioRTCCOPPInfoV2List.Count) );

                foreach (AudioRTCCOPPTopologyHandlesInfoV2 DSPCalInfo in AudioRTCCOPPInfoV2List)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("COPPCount", 0) );
            }

            outputString.AppendLine();

            //
            // Add line for usecase
            //

            outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("Usecase", "Voice") );

            //
            // Add lines for POPP Info
            //

            if (VoiceRTCPOPPInfoList != null)
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", VoiceRTCPOPPInfoList.Count) );

                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    outputString.AppendLine( DSPCalInfo.GetQACTUtilityFormat() );
                }
            }
            else
            {
                outputString.AppendLine( QACTUtilityConverter.WriteNameValueToString("POPPCount", 0) );
            }

            return outputString.ToString();
        }

        /// <summary>
        /// Both use-case elements appear even when their lists are null, and entries keep their
        /// list order.
        /// </summary>
        public override string GetXMLFormat()
        {
            XDocument XMLDoc = new XDocument();
            XElement RootXMLElem = new XElement("DSP_Calibration");
            XMLDoc.Add(RootXMLElem);

            XElement voiceUseCase, AudioUseCase;
            XElement DspInfo;

            //
            // Add element for COPP Info
            //

            AudioUseCase = new XElement("AUDIO_RTC", new XAttribute("name", "AUDIO_RTC"));

            RootXMLElem.Add(AudioUseCase);

            if (AudioRTCCOPPInfoV2List != null)
            {
                foreach (AudioRTCCOPPTopologyHandlesInfoV2 DSPCalInfo in AudioRTCCOPPInfoV2List)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    AudioUseCase.Add(DspInfo);
                }
            }

            //
            // Add element for POPP Info
            //

            voiceUseCase = new XElement("VOICE_RTC", new XAttribute("name", "VOICE_RTC"));

            RootXMLElem.Add(voiceUseCase);

            if (VoiceRTCPOPPInfoList != null)
            {
                foreach (VoiceRTCPOPPInfoV2 DSPCalInfo in VoiceRTCPOPPInfoList)
                {
                    DSPCalInfo.GetXMLFormat(out DspInfo);
                    voiceUseCase.Add(DspInfo);
                }
            }

            return XMLDoc.ToString();
        }
    }
}
