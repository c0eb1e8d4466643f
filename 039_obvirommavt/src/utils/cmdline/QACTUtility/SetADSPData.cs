/*
 * Defines six command-line commands, each derived from RTCBaseCommand, that read or write the
 * real-time data of one module parameter on a phone connected over a COM port. Every command
 * follows the same path. ParseArguments turns positional strings into numeric identifiers and, for
 * set commands, a payload. ExecuteCommand connects, checks the module ID with IsModuleWhiteListed,
 * builds a TABLE_INDEX dictionary and calls GetDataRTC or SetDataRTC on the inherited controller.
 * PrintcommandOutput then reports on the console. Payload is the state these steps share: set
 * commands fill it while parsing, from a hex string or a binary file, and get commands fill it
 * while executing and then print it as hex or write it to a file; the v2 commands also send a
 * module instance ID.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using obviro.mm.avt.UtilityLib.ConverterUtility;
using obviro.mm.avt.QACT.Controller;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{
    #region Public handler methods
    /// <summary>
    /// Writes a payload given on the command line as a hex string into one module parameter.
    /// ParseArguments accepts exactly six positional arguments, in the order shown in the first
    /// usage line: port, ServiceID, COPPID or POPPID, MID, PID and payload.
    /// </summary>
    [CMDUsageAttrib(new string[] {  "set_ADSP_RTC_data <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID> <PID payload>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "PID: PID for which data is being queried",
                                     "PID Payload: Payload in ASCII HexString format",
                                     "Example    : QACTUtility.exe set_ADSP_RTC_data COM31  0x07 0x02 0x00010BFE 0x00010C29 25000000E503000002000000"
                                  })]
    [CMDOptionAttrib("srd", "set_ADSP_RTC_data", 6, 5, HelpText = "Set ADSP RTC data for a MID/PID")]
    internal class SetADSPRTCDataCommand : RTCBaseCommand
    {
        #region Public properties
        // Stored exactly as typed and passed unchanged to ConnectToPhone; this class does not
        // check its format.
        public string COMPort { get; private set; }
        // If its conversion throws, the setter is skipped and the value stays 0. ParseArguments
        // then returns false, so a caller that checks that result never uses the 0.
        public uint ServiceID { get; private set; }
        public uint COPPorPOPPID { get; private set; }
        public uint MID { get; private set; }
        public uint PID { get; private set; }
        // Filled only by ParseArguments and sent unchanged by ExecuteCommand; a new instance whose
        // payload conversion threw keeps null here.
        public byte[] Payload { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Starts true and is only ever set to false. A single bad field fails the whole parse,
            // while the remaining fields are still attempted.
            bool result = true;
            // Any other count, zero included, skips every conversion and reports the count. For
            // example, five arguments produce "Invalid number of argument: 5".
            if (args.Length == 6)
            {
                                                         
                COMPort = args[0];
                try
                {                    
                    // Each field has its own try block, so a bad value does not stop later fields
                    // from being parsed. Every catch overwrites errorMessage, so the caller sees
                    // only the last failing field: if ServiceID and PID both throw, the message is
                    // "Invalid PID".
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {                    
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {                    
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }
                try
                {                    
                    PID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }
                try
                {
                    // Any exception type from the hex conversion is reported the same way, as
                    // "Invalid Payload"; the exception text is dropped.
                    Payload = ConverterUtils.ConvertHexStringToBytes(args[5]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Payload";
                    result = false;
                }
                // True only if all five conversions above completed without throwing.
                return result;
            }
            
            errorMessage = "Invalid number of argument: " + args.Length;            
            return false;
        }

        // Uses the fields set by ParseArguments, so it has to run after a successful parse.
        // errorMessage is cleared first, so a fully successful run returns true with an empty
        // message.
        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;            
            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            // The message written by ConnectToPhone is passed back unchanged, and nothing else is
            // attempted.
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                // Only the module ID is checked, not the service, handle or parameter ID;
                // IsModuleWhiteListed supplies the error text through errorMessage.
                return false;
            }            

            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            // These four keys tell the controller where the parameter sits. There is no INSTANCE
            // key here, unlike the v2 commands. Dictionary.Add throws on a repeated key, so each
            // TABLE_INDEX value must appear only once.
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);
            
            //Set the RTC data
            QACTRESULT ret = m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, Payload);

            // Only RESULT.SUCCESS counts as success. Any other result passes the controller's own
            // ret.Message back to the caller.
            if (ret.Result == RESULT.SUCCESS)
            {
                result = true;
            }
            else
            {                
                result = false;
                errorMessage = ret.Message;
            }           

            // Runs after both outcomes of SetDataRTC, so the connection is released whether the
            // write succeeded or failed.
            DisconnectFromPhone();
            return result;
        }

        // Output goes only to the console; OutputMessage is never assigned. When m_ConnectedDevice
        // is null, nothing is printed and false is returned.
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }

            // Payload is null here only if ParseArguments never produced one, because
            // ExecuteCommand does not change it.
            if (Payload == null)
            {
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {
                Console.WriteLine("Data set to ADSP.");
            }
            return true;
        }
        #endregion        
    }   
    #endregion

    #region Public handler methods

    /// <summary>
    /// Reads one parameter and saves its raw bytes to the file path given as the sixth argument.
    /// Parsing and the index keys match SetADSPRTCDataCommand, minus the payload.
    /// </summary>
    [CMDUsageAttrib(new string[] {  "get_ADSP_RTC_data_ex <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID> <PID data file>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "PID: PID for which data is being queried",
                                     "PID data file: A binary file path into which PID payload to be written",                                     
                                     "Example    : QACTUtility.exe get_ADSP_RTC_data_ex COM31 0x00000007 0x00000002 0x00010C2A 0x00010C49 D:\\PID_data.bin"
                                  })]
    [CMDOptionAttrib("grdex", "get_ADSP_RTC_data_ex", 6, 5, HelpText = "Get ADSP RTC data for a MID/PID into a binary file.Payload will be written in little endian format.")]
    internal class GetADSPRTCDataExCommand : RTCBaseCommand
    {
        #region Public properties
        public string COMPort { get; private set; }
        public UInt32 ServiceID { get; private set; }
        public UInt32 COPPorPOPPID { get; private set; }
        public UInt32 MID { get; private set; }
        public UInt32 PID { get; private set; }
        public String PIDFileName { get; private set; }
        // Private and set only by ExecuteCommand. It holds the controller's bytes after a
        // successful read and null after a failed one, which is how PrintcommandOutput tells the
        // two apart.
        byte[] Payload { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Same scheme as the other parsers: every field is tried, result only drops to false,
            // and the last failing field's message wins.
            bool result = true;
            if (args.Length == 6)
            {               
                COMPort = args[0];               
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }
                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }                
                // The path is stored unchecked. A bad path therefore shows up only in
                // PrintcommandOutput, after the data has already been read from the device.
                PIDFileName = args[5];
                return result;
            }
            
            // Reached for any count other than six, including an empty array.
            errorMessage = "Invalid number of argument: " + args.Length;            
            return false;
        }

        // Same connect, whitelist check, index and disconnect sequence as the set command, but it
        // reads instead of writes.
        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;
            
            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                return false;
            }

            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);

            //Retrieve the RTC data
            byte[] data = null;
            // data starts as null and is filled through the ref argument. If the controller does
            // not assign it, Payload can still end up null on a success result.
            QACTRESULT ret = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, ref data);

            if (ret.Result == RESULT.SUCCESS)
            {
                // Payload is copied only on success, so PrintcommandOutput never writes partial
                // output from a failed call.
                Payload = data;
                result = true;
            }
            else
            {
                // Cleared on failure, so PrintcommandOutput prints the failure message instead of
                // writing bytes left over from an earlier run of the same instance.
                Payload = null;
                result = false;
                errorMessage = ret.Message;
            }            

            // Disconnects on both branches, after the read result has been recorded in Payload and
            // errorMessage.
            DisconnectFromPhone();
            return result;
        }

        // Writes the file only when a payload exists, and returns false only when there is no
        // device or the file write throws.
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }

            if (Payload == null)
            {
                // A failed read still returns true from this method; the failure itself was
                // already reported by ExecuteCommand's result.
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {                
                try
                {
                    // FileMode.Create makes a new file or truncates an existing one, so any
                    // earlier contents at that path are replaced, not appended to.
                    BinaryWriter binWriter = new BinaryWriter(File.Open(PIDFileName, FileMode.Create));                                        
                    // BinaryWriter.Write(byte[]) writes the array as-is, with no length prefix.
                    // The file holds exactly Payload.Length bytes in the order the controller
                    // returned them, and that is the order the help text calls little endian.
                    binWriter.Write(Payload);                    
                    // Closing the writer flushes it and closes the FileStream it wraps, releasing
                    // the file before the success message is printed.
                    binWriter.Close();
                    Console.WriteLine("PID data written to file:" + PIDFileName);
                }
                catch (Exception ex)
                {
                    // Any exception from opening or writing ends up here, and its text is shown
                    // with the path. Returning false marks the output step as failed even though
                    // the device read worked.
                    Console.WriteLine("Failed to write payload to file:" + PIDFileName + "\r\n" + ex.Message);
                    return false;
                }
            }
            return true;
        }
        #endregion        
    }   

    #endregion

    #region Public handler methods
    
    /// <summary>
    /// Writes a parameter from the raw contents of a binary file. The file is read during
    /// ParseArguments, so the payload bytes are fixed before any connection to the phone is made.
    /// </summary>
    [CMDOptionAttrib("srdex", "set_ADSP_RTC_data_ex", 6, 5, HelpText = "Set ADSP RTC data for a MID/PID from a binary file. Payload should be in little endian format.")]
    [CMDUsageAttrib(new string[] {  "set_ADSP_RTC_data_ex <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID> <PID data file>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "PID: PID for which data is being queried",
                                     "PID data file: A binary file path from which PID payload to be read",
                                     "Example    : QACTUtility.exe set_ADSP_RTC_data_ex COM31  0x07 0x02 0x00010BFE 0x00010C29 D:\\PID_data.bin"
                                  })]
    internal class SetADSPRTCDataExCommand : RTCBaseCommand
    {
        #region Public properties
        public string COMPort { get; private set; }
        public UInt32 ServiceID { get; private set; }
        public UInt32 COPPorPOPPID { get; private set; }
        public UInt32 MID { get; private set; }
        public UInt32 PID { get; private set; }
        // Set only when the file exists, so it stays null when ParseArguments reports a missing
        // file.
        public String PIDFileName { get; private set; }
        // Private and filled only in ParseArguments from the file's bytes; ExecuteCommand sends it
        // unchanged.
        byte[] Payload { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Same per-field scheme: later failures overwrite errorMessage, and result only drops
            // to false.
            bool result = true;
            if (args.Length == 6)
            {
                COMPort = args[0];          
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }
                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }                
                try
                {
                    // File.Exists returns false instead of throwing for a missing or invalid path,
                    // so that case gets its own message rather than landing in the catch below.
                    if (File.Exists(args[5]))
                    {
                        PIDFileName = args[5];
                        // FileMode.Open requires the file to exist. If it disappears between the
                        // check and the open, the exception is caught below.
                        BinaryReader binReader = new BinaryReader(File.Open(PIDFileName, FileMode.Open));

                        // Reads the whole file in one call, using the stream length as the count.
                        // An empty file gives a zero-length, non-null payload, which is then sent
                        // as is.
                        Payload = binReader.ReadBytes((int)binReader.BaseStream.Length);
                    }
                    else
                    {
                        errorMessage = "Could not find the file: " + args[5];
                        result = false;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the numeric fields, the exception text is kept here and appended on a
                    // new line after the path.
                    errorMessage = "Failed to read PID data from file: " + args[5];
                    errorMessage = errorMessage + "\r\n" + ex.Message;
                    result = false;
                }
                return result;
            }
            
            errorMessage = "Invalid number of argument: " + args.Length;            
            return false;
        }

        // Identical to SetADSPRTCDataCommand.ExecuteCommand; only where Payload came from is
        // different.
        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;
            
            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                return false;
            }
            
            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            // Four keys and no INSTANCE entry, the same as the other commands without a v2 suffix.
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);

            //Set the RTC data
            QACTRESULT ret = m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, Payload);

            if (ret.Result == RESULT.SUCCESS)
            {
                result = true;
            }
            else
            {                
                result = false;
                errorMessage = ret.Message;
            }            

            DisconnectFromPhone();
            return result;
        }

        // The message does not depend on Payload. Only a missing m_ConnectedDevice stops it.
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }            

            Console.WriteLine("Data set to ADSP.");
            
            return true;
        }
        #endregion
    }

    #endregion
        
    #region Public handler methods

    /// <summary>
    /// Reads one parameter of a specific module instance and prints it as hex on the console. It
    /// takes six arguments: compared with the v1 layout, the instance ID sits at args[4] and the
    /// PID moves to args[5], with no payload or file.
    /// </summary>
    [CMDUsageAttrib(new string[] {  "get_ADSP_RTC_datav2 <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <IID> <PID>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "IID: Module instance ID",
                                     "PID: PID for which data is being queried",
                                     "Example    : QACTUtility.exe get_ADSP_RTC_datav2 COM31 0x00000007 0x00000002 0x00010C2A 0x0 0x00010C49"
                                  })]
    [CMDOptionAttrib("grdv2", "get_ADSP_RTC_datav2", 6, 5, HelpText = "Get ADSP RTC data for a MID/PID")]
    internal class GetADSPRTCDataCommandv2 : RTCBaseCommand
    {
        #region Public properties
        public string COMPort { get; private set; }
        public UInt32 ServiceID { get; private set; }
        public UInt32 COPPorPOPPID { get; private set; }
        public UInt32 MID { get; private set; }
        // IID goes into the index under TABLE_INDEX.INSTANCE; it is the one key the v1 commands do
        // not send.
        public UInt32 IID { get; private set; }
        public UInt32 PID { get; private set; }
        // Filled only by ExecuteCommand; null after a failed read, which PrintcommandOutput
        // reports as a failure.
        public byte[] Payload { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Same scheme as the v1 parsers, with one extra field in the middle of the argument
            // list.
            bool result = true;
            if (args.Length == 6)
            {
                COMPort = args[0];
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }

                try
                {
                    // args[4] is the instance ID here, while the v1 get-to-file command reads its
                    // PID from the same position.
                    IID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Module instance ID";
                    result = false;
                }

                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[5]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }
                return result;
            }

            // Any count other than six lands here.
            errorMessage = "Invalid number of argument: " + args.Length;
            return false;
        }

        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;

            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                return false;
            }

            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            // Five keys, with INSTANCE added next to MODULE, so the controller can address one
            // instance of the module.
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.INSTANCE, IID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);

            //Retrieve the RTC data
            byte[] data = null;
            // data is filled through the ref argument; it is copied into Payload only when the
            // result is SUCCESS.
            QACTRESULT ret = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, ref data);

            if (ret.Result == RESULT.SUCCESS)
            {
                Payload = data;
                result = true;
            }
            else
            {
                // Cleared on failure, so printing a stale hex string from a previous run of the
                // same instance is impossible.
                Payload = null;
                result = false;
                errorMessage = ret.Message;
            }

            // Disconnects after the read on both branches.
            DisconnectFromPhone();
            return result;
        }

        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }

            if (Payload == null)
            {
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {
                // Prints the bytes as one hex string using the shared converter, the same textual
                // form the set commands accept as their payload argument.
                Console.WriteLine(ConverterUtils.ConvertBytesToHexString(Payload));
            }
            return true;
        }
        #endregion
    }
    #endregion

    #region Public handler methods

    /// <summary>
    /// Writes a hex-string payload into one parameter of a specific module instance. It takes seven
    /// arguments: port, ServiceID, COPPID or POPPID, MID, IID, PID and payload.
    /// </summary>
    [CMDUsageAttrib(new string[] {  "set_ADSP_RTC_datav2 <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <IID> <PID> <PID payload>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "IID: Module instance ID",
                                     "PID: PID for which data is being queried",
                                     "PID Payload: Payload in ASCII HexString format",
                                     "Example    : QACTUtility.exe set_ADSP_RTC_datav2 COM31  0x07 0x02 0x00010BFE 0x0 0x00010C29 25000000E503000002000000"
                                  })]
    [CMDOptionAttrib("srdv2", "set_ADSP_RTC_datav2", 7, 5, HelpText = "Set ADSP RTC data for a MID/PID")]
    internal class SetADSPRTCDataCommandv2 : RTCBaseCommand
    {
        #region Public properties
        public string COMPort { get; private set; }
        public UInt32 ServiceID { get; private set; }
        public UInt32 COPPorPOPPID { get; private set; }
        public UInt32 MID { get; private set; }
        public UInt32 IID { get; private set; }
        public UInt32 PID { get; private set; }
        // Filled from args[6] at parse time and sent unchanged by ExecuteCommand.
        public byte[] Payload { get; private set; }

        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Same scheme: each field is tried, result stays false after any failure, and the last
            // error message wins.
            bool result = true;
            // Seven arguments are required here, one more than SetADSPRTCDataCommand, because of
            // the instance ID.
            if (args.Length == 7)
            {
                COMPort = args[0];
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }

                try
                {
                    // The instance ID comes before the PID, so the PID and payload move to args[5]
                    // and args[6].
                    IID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Module instace ID";
                    result = false;
                }

                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[5]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }
                try
                {
                    // The payload is the last argument. Any exception from the hex conversion is
                    // reported as "Invalid Payload".
                    Payload = ConverterUtils.ConvertHexStringToBytes(args[6]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Payload";
                    result = false;
                }
                return result;
            }

            errorMessage = "Invalid number of argument: " + args.Length;
            return false;
        }

        // Same connect, whitelist check, index and disconnect sequence as the other commands, but
        // with a five-key index.
        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;
            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                return false;
            }

            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            // The keys match GetADSPRTCDataCommandv2, so a value read with that command can be
            // written back to the same instance.
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.INSTANCE, IID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);

            //Set the RTC data
            QACTRESULT ret = m_RTCController.SetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, Payload);

            // Only SUCCESS is accepted; for any other result the controller's message becomes
            // errorMessage.
            if (ret.Result == RESULT.SUCCESS)
            {
                result = true;
            }
            else
            {
                result = false;
                errorMessage = ret.Message;
            }

            // Disconnects whether SetDataRTC succeeded or not.
            DisconnectFromPhone();
            return result;
        }

        // The outcome depends only on the device reference and on whether a payload was parsed;
        // OutputMessage stays unassigned.
        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }

            if (Payload == null)
            {
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {
                Console.WriteLine("Data set to ADSP.");
            }
            return true;
        }
        #endregion
    }
    #endregion

    #region Public handler methods

    /// <summary>
    /// Reads one parameter of a specific module instance into a binary file. Parsing accepts seven
    /// arguments in the order port, ServiceID, COPPID or POPPID, MID, IID, PID and file path.
    /// </summary>
    [CMDUsageAttrib(new string[] {  "get_ADSP_RTC_data_exv2 <COMPortNumber> <ServiceID> <COPPID or POPPID> <MID> <PID> <PID data file>",
                                     "PortNumber : COM port number on which phone connected",
                                     "ServiceID  : ServiceID of COPP/POPP session obtained from command: get_active_ADSP_RTC_info " ,
                                     "COPPID or POPPID : COPPID, if the Module is part of COPP or POPPID, if module is part of POPP. COPPID/POPPID can be obtained from command: get_active_ADSP_RTC_info",
                                     "MID: Module ID for which data is being queried",
                                     "IID: Module instance ID for which data is being queried",
                                     "PID: PID for which data is being queried",
                                     "PID data file: A binary file path into which PID payload to be written",                                     
                                     "Example    : QACTUtility.exe get_ADSP_RTC_data_exv2 COM31 0x00000007 0x00000002 0x00010C2A 0x0 0x00010C49 D:\\PID_data.bin"
                                  })]
    [CMDOptionAttrib("grdexv2", "get_ADSP_RTC_data_exv2", 7, 5, HelpText = "Get ADSP RTC data for a MID/PID into a binary file.Payload will be written in little endian format.")]
    internal class GetADSPRTCDataExCommandv2 : RTCBaseCommand
    {
        #region Public properties
        public string COMPort { get; private set; }
        public UInt32 ServiceID { get; private set; }
        public UInt32 COPPorPOPPID { get; private set; }
        public UInt32 MID { get; private set; }
        public UInt32 IID { get; private set; }
        public UInt32 PID { get; private set; }
        // Taken from args[6] without checking; it is opened only in PrintcommandOutput.
        public String PIDFileName { get; private set; }
        // Private; set by ExecuteCommand to the bytes read, or to null when the read fails.
        byte[] Payload { get; set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Parse arguments
        /// </summary>
        /// <param name="args">Arguments to parse</param>
        /// <param name="errorMessage">Error message recieved while parsing.</param>
        /// <returns>Returns true on successful parsing of arguments. Else return false.</returns>
        public override bool ParseArguments(string[] args, ref string errorMessage)
        {
            // Same scheme as the other parsers; the file path itself cannot fail here, because it
            // is only stored.
            bool result = true;
            if (args.Length == 7)
            {
                COMPort = args[0];
                try
                {
                    ServiceID = ConverterUtils.ConvertStringToUI32(args[1]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid ServiceID";
                    result = false;
                }
                try
                {
                    COPPorPOPPID = ConverterUtils.ConvertStringToUI32(args[2]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid COPPID or POPPID";
                    result = false;
                }
                try
                {
                    MID = ConverterUtils.ConvertStringToUI32(args[3]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid MID";
                    result = false;
                }
                try
                {
                    // Instance ID at args[4], so the PID and path are at args[5] and args[6].
                    IID = ConverterUtils.ConvertStringToUI32(args[4]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid Module instance ID";
                    result = false;
                }
                try
                {
                    PID = ConverterUtils.ConvertStringToUI32(args[5]);
                }
                catch (Exception)
                {
                    errorMessage = "Invalid PID";
                    result = false;
                }
                // Stored as-is. Problems with the path are reported only after the device read has
                // finished.
                PIDFileName = args[6];
                return result;
            }

            // Any count other than seven, including the six-argument v1 layout, is rejected with
            // the count in the message.
            errorMessage = "Invalid number of argument: " + args.Length;
            return false;
        }

        public override bool ExecuteCommand(ref string errorMessage)
        {
            errorMessage = "";
            bool result = true;

            //Connect to phone
            result = ConnectToPhone(COMPort, ref errorMessage);
            if (result == false)
            {
                return result;
            }

            //Check for access restriction
            if (IsModuleWhiteListed(MID, ref errorMessage) == false)
            {
                return false;
            }

            //Prepare index parameter set
            Dictionary<TABLE_INDEX, UInt32> indexParamSet = new Dictionary<TABLE_INDEX, UInt32>();
            // Five keys including INSTANCE, the same set that GetADSPRTCDataCommandv2 uses.
            indexParamSet.Add(TABLE_INDEX.AV_SERVICE_ID, ServiceID);
            indexParamSet.Add(TABLE_INDEX.AV_HANDLE_ID, COPPorPOPPID);
            indexParamSet.Add(TABLE_INDEX.MODULE, MID);
            indexParamSet.Add(TABLE_INDEX.INSTANCE, IID);
            indexParamSet.Add(TABLE_INDEX.PARAM, PID);

            //Retrieve the RTC data
            byte[] data = null;
            // Fills data through the ref argument; Payload takes it only on success.
            QACTRESULT ret = m_RTCController.GetDataRTC(RTC_MODULE_TYPE.AV, indexParamSet, ref data);

            if (ret.Result == RESULT.SUCCESS)
            {
                Payload = data;
                result = true;
            }
            else
            {
                // Null on failure, so PrintcommandOutput prints the failure message and does not
                // create or truncate the file.
                Payload = null;
                result = false;
                errorMessage = ret.Message;
            }

            // Releases the connection after the read on both branches.
            DisconnectFromPhone();
            return result;
        }

        public override bool PrintcommandOutput(ref string OutputMessage)
        {
            if (m_ConnectedDevice == null)
            {
                return false;
            }

            // When the read failed, the file is left untouched and true is returned; only an
            // exception during the write returns false.
            if (Payload == null)
            {
                Console.WriteLine("Failed to query data from ADSP");
            }
            else
            {
                try
                {
                    // FileMode.Create truncates an existing file at this path, so a new read
                    // replaces an older dump completely.
                    BinaryWriter binWriter = new BinaryWriter(File.Open(PIDFileName, FileMode.Create));
                    // Writes exactly the bytes received, with no length prefix or conversion, so
                    // the file size equals Payload.Length.
                    binWriter.Write(Payload);
                    binWriter.Close();
                    Console.WriteLine("PID data written to file:" + PIDFileName);
                }
                catch (Exception ex)
                {
                    // Catches failures to open, write or close the file, and shows the path
                    // together with the exception text.
                    Console.WriteLine("Failed to write payload to file:" + PIDFileName + "\r\n" + ex.Message);
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
    #endregion
}
