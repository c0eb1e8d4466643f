using System;
using System.Windows.Controls;

namespace obviro.mm.avt.CodecPlugin.PathDesigner
{
    /// <summary>
    /// This enum defines the Channel Information used by both WDSP and ADIE.
    /// </summary>
    public enum ChannelInfo
    {
        /// <summary>
        /// No Channel Information
        /// </summary>
        NONE = 0,

        /// <summary>
        /// Single channel
        /// </summary>
        MONO= 1,

        /// <summary>
        /// Dual channel audio
        /// </summary>
        STEREO,

        /// <summary>
        /// 3 channel Information
        /// </summary>
        CHANNELS_3,

        /// <summary>
        /// 4 channel Information
        /// </summary>
        CHANNELS_4,

        /// <summary>
        /// 5 channel Information
        /// </summary>
        CHANNELS_5,

        /// <summary>
        /// 6 channel Information
        /// </summary>
        CHANNELS_6,

        /// <summary>
        /// 7 channel Information
        /// </summary>
        CHANNELS_7,

        /// <summary>
        /// 8 channel Information
        /// </summary>
        CHANNELS_8,

        
    }

    /// <summary>
    /// This enum defines the direction information of the signal FLOW
    /// </summary>
    public enum DirectionInfo
    {
        /// <summary>
        /// Signal flow is from ADIE codec to other device (RX Path)
        /// </summary>
		ADIE_CODEC_RX = 0,

        /// <summary>
        /// Signal flow is from other device to ADIE codec(TX Path)
        /// </summary>
		ADIE_CODEC_TX = 1,

    }

    /// <summary>
    /// This interface extends user controls used by the CodecPathDesigner window.
    /// </summary>
    public interface ICodecProfileModifier
    {
        /// <summary>
        /// This event is triggered when user switches Codec Profile.
        /// </summary>
        void SelectedCodecProfileChanged(CodecProfile codecProfileDefinition);
    }

    /// <summary>
    /// This enum defines the various parameter types possible in WCD command parameter.
    /// </summary>
    public enum ParameterType
    { 
        /// <summary>
        /// Parameter is not defined.
        /// </summary>
        NONE,

        /// <summary>
        /// Parameter type is input.
        /// </summary>
        INPUT,

        /// <summary>
        /// Parameter is dropdown.
        /// </summary>
        DROPDOWN,

        /// <summary>
        /// Parameter is an on/off value.
        /// </summary>
        BOOLEAN
    }


    /// <summary>
    /// This enum defines the Command Types used by the WCD command.
    /// </summary>
    public enum CommandID
    {
        /// <summary>
        /// Triggers the event
        /// </summary>
        EVENT,

        /// <summary>
        /// End of WCD command processing
        /// </summary>
        END_OF_ENABLE,

        /// <summary>
        /// End of WCD command processing
        /// </summary>
        END_OF_DISABLE,

        /// <summary>
        /// Indicates a specified delay should occur in the execution of a command.
        /// </summary>
        DELAY,

        /// <summary>
        /// Updates a value.
        /// </summary>
        UPDATE_VAL,
    }


    ///<summary>
    ///<para>Syntax :</para>
    ///public void CodecProfileAdded( CodecProfile codecProfile );
    ///</summary>
    ///<param name="codecProfile">Refers to <see cref="CodecProfile"/>object, that has been added.</param> 

    public delegate void CodecProfileAdded (CodecProfile codecProfile);

    ///<summary>
    ///<para>Syntax :</para>
    ///public void CodecProfileUpdated(CodecProfile codecProfile);
    ///</summary>
    ///<param name="codecProfile">Refers to <see cref="CodecProfile"/>object, that has been updated.</param>
    public delegate void CodecProfileUpdated(CodecProfile codecProfile);
}
