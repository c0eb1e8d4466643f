/*
 * Holds fixed IDs and byte offsets for ANC calibration data, a helper that finds a named
 * variable's byte offset inside a parameter's payload, and two commands. HelpCommand prints usage
 * for all commands or for one named command. SetANCGainDeltaCommand parses a file, an ANC device
 * ID and two signed deltas. It then opens an offline session and picks the parameter ID and gain
 * offsets from the first seven characters of the codec name. It reads the ANC table block, adds
 * the deltas to the left and right 32-bit gains in place, writes the block back, then saves and
 * closes. ParseArguments must succeed before ExecuteCommand, which reads the properties it sets.
 */
using System;
using System.Collections.Generic;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using ACDBFileManagerNS = com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;

namespace obviro.mm.avt.utils.cmdline.QACTUtility
{

  /// <summary>
  /// Constants for device configuration lookups, plus the payload offset helper.
  /// </summary>
  static class WHS_ANC_Info
  {

    public static uint WHS_DEVICE_CONFIG_MID = 0x13277;
    public static uint WHS_DEVICE_CONFIG_PID = 0x13278;

    /*****************************************
     * * compute_pid_variable_offset
     * * This function computes the offset of the variable in the given PID. The first part of the name is skipped:
     * * x.variablename looks the variable up at the top level, x.structname.variablename looks it up inside the struct
     ***************************************/
    public static bool compute_pid_variable_offset( UtilityLib.ModuleDefinitionNS.IModuleDefinition mod_def,
                                                    UInt32 PID,
                                                    String PID_Variable,
                                                    out Int32 offset,
                                                    out UtilityLib.ParamDefinitionNS.ELEMENT_TYPE type)
    {
      // offset grows by each skipped element's generated payload length. On success it is the byte
      // position of the variable within the PID's payload.
      byte[] payloadBytes = null;
      offset = 0;
      type = UtilityLib.ParamDefinitionNS.ELEMENT_TYPE.VOID;

      String structname="";
      String varnametolookfor="";
      
      // Names are split on dots and compared in lowercase. 'x.gain' searches top-level elements,
      // 'x.cfg.gain' searches inside the struct named cfg, and a name without a dot returns false
      // at once. Parts after the third are ignored.
      String[] splitvarname = PID_Variable.Split(new Char[] { '.' });
      if (splitvarname.Length > 2)
      {
        structname = splitvarname[0];
        structname = splitvarname[1].ToLower();
        varnametolookfor = splitvarname[2].ToLower();
      }
      else if (splitvarname.Length > 1)
      {
        structname = splitvarname[0].ToLower();
        structname = "";
        varnametolookfor = splitvarname[1].ToLower();        
      }
      else
      {
        return false;
      }

      // Offsets depend on the element order in this list, since each earlier element adds its
      // payload length.
      IList<obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition> pd_list = mod_def.ParamDefinitions;
      // Iterate through Parameter Definitions
      foreach (obviro.mm.avt.UtilityLib.ParamDefinitionNS.IParamDefinition pd in pd_list)
      {
        // Definitions with another parameter ID add nothing to the offset.
        if (pd.ParamId == PID)
        {
          IList<obviro.mm.avt.UtilityLib.ParamDefinitionNS.IBaseElement> ele_list = pd.ElementsList;

          // Iterate through Elements
          foreach (obviro.mm.avt.UtilityLib.ParamDefinitionNS.IBaseElement ele in ele_list)
          {
            // If structname or subvariable is to be checked in the structure
            if (structname != "")
            {

              // Check for struct element
              if (ele is obviro.mm.avt.UtilityLib.ParamDefinitionNS.IStruct)
              {
                obviro.mm.avt.UtilityLib.ParamDefinitionNS.IStruct strct = ele as obviro.mm.avt.UtilityLib.ParamDefinitionNS.IStruct;

                // Once the matching struct is scanned without a hit, the later elements still add
                // their sizes, as every element before the struct does.
                if (strct.Name.ToLower() == structname)
                {
                  // Iterate through child elements of struct
                  foreach (obviro.mm.avt.UtilityLib.ParamDefinitionNS.IBaseElement child in strct.ChildrenList)
                  {
                    // Check for config element
                    if (child is obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement)
                    {
                      obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement cfgele = child as obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement;
                      // Example: the struct's first two children have 4-byte and 2-byte payloads
                      // and the third is the target. The offset is then 6 plus the sizes of all
                      // elements before the struct.
                      if (cfgele.Name.ToLower() == varnametolookfor)
                      {
                        type = cfgele.ElementType;
                        return true;
                      }
                      else
                      {
                        cfgele.GeneratePayload(out payloadBytes);
                        offset += payloadBytes.Length;
                      }
                    }
                    else if (child is obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray)
                    {
                      obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray cfgelearray = child as obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray;
                      // Array items are compared one by one, so an item's offset also counts the
                      // earlier items of the same array.
                      foreach (obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement cfgele in cfgelearray.ConfigElementsList)
                      {
                        if (cfgele.Name.ToLower() == varnametolookfor)
                        {
                          type = cfgele.ElementType;
                          return true;
                        }
                        else
                        {
                          cfgele.GeneratePayload(out payloadBytes);
                          offset += payloadBytes.Length;
                        }
                      }
                    }
                    // A struct nested before the variable still takes its room in the payload
                    else
                    {
                      child.GeneratePayload(out payloadBytes);
                      offset += payloadBytes.Length;
                    }
                  }
                
                }
                // This structure is not required (but we have to jump its size still)
                else
                {
                  ele.GeneratePayload(out payloadBytes);
                  offset += payloadBytes.Length;
                }
              }
              // Plain elements and arrays outside the struct still take their room in the payload
              else
              {
                ele.GeneratePayload(out payloadBytes);
                offset += payloadBytes.Length;
              }
              
            }
            // structname and subvariable name is not mentioned, simple variable
            else
            {
              // Check for config element
              if (ele is obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement)
              {
                obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement cfgele = ele as obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement;
                if (cfgele.Name.ToLower() == varnametolookfor)
                {
                  type = cfgele.ElementType;
                  return true;
                }
                else
                {
                  cfgele.GeneratePayload(out payloadBytes);
                  offset += payloadBytes.Length;
                }
              }
              else if (ele is obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray)
              {
                obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray cfgelearray = ele as obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElementArray;
                foreach (obviro.mm.avt.UtilityLib.ParamDefinitionNS.IConfigElement cfgele in cfgelearray.ConfigElementsList)
                {
                  if (cfgele.Name.ToLower() == varnametolookfor)
                  {
                    type = cfgele.ElementType;
                    return true;
                  }
                  else
                  {
                    cfgele.GeneratePayload(out payloadBytes);
                    offset += payloadBytes.Length;
                  }
                }
              }
              // A struct before the variable still takes its room in the payload
              else
              {
                ele.GeneratePayload(out payloadBytes);
                offset += payloadBytes.Length;
              }
            }
          }
        }
      }

      // Reached when no element matched. offset then holds the summed size of everything scanned,
      // and type stays VOID.
      return false;
    }
  }

  /// <summary>
  /// Fixed location of the ANC gains: the table ID, the parameter ID for each codec family, and the
  /// byte offsets of the left and right gains inside that parameter's data block.
  /// </summary>
  static class B_Family_ADIE_ANC_Info
  {
    public static UInt32 ANCTblID = 10;
    public static UInt32 ANC_taiko_PID = 0x12A5C;
    public static UInt32 ANC_tasha_PID = 0x131A4;
    /// <summary>
    /// These offsets are used for WCD9330 and WCD9320 data; WCD9335 uses the _tasha pair below.
    /// </summary>
    public static int leftGainOffset = 0x4C;
    public static int rightGainOffset = 0xF4;

    public static int leftGainOffset_tasha = 0x0094;
    public static int rightGainOffset_tasha = 0x01E0;

    /// <summary>
    /// Each gain is a four-byte integer, matching the sizeof(Int32) used when copying.
    /// </summary>
    public static int AncGainSize = 0x4;
  }

  [CMDUsageAttrib(
    new String[]{"help [CommandName]",
                "CommandName    : Name of the command for which help need to be displayed",
                "Example        : QACTUtility.exe help export_to_xml",
    })]
  [CMDOptionAttrib(
    "h", "help", 1, 100,
    HelpText = "Display help for a command")]
  class HelpCommand : OfflineBaseCommand
  {
    // Null when no command name was given.
    private String CommandName
    {
      get;
      set;
    }

    // Zero arguments asks for help on every command, one argument names a command, and more is an
    // error.
    public override Boolean ParseArguments(String[] args, ref String errorMessage)
    {
      if (args.Length == 0)
      {
        this.CommandName = null;
      }
      else if (args.Length == 1)
      {
        this.CommandName = args[0];
      }
      else
      {
        errorMessage = "Invalid number of argument: " + args.Length;
        return false;
      }

      return true;
    }

    // Prints usage through CommandLineArgumentManager. No session is opened, even though the class
    // derives from the offline base.
    public override bool ExecuteCommand(ref string errorMessage)
    {
      bool result = false;

      if (this.CommandName == null)
      {
        // Success depends on the printer returning zero. Any other return leaves the result false
        // with errorMessage unchanged.
        if (CommandLineArgumentManager.PrintAllCmdUsage() == 0)
        {
          result = true;
        }
      }
      else
      {
        if (CommandLineArgumentManager.PrintACommandUsage(this.CommandName) == 0)
        {
          result = true;
        }
      }

      return result;
    }

    public override Boolean PrintcommandOutput(ref String OutputMessage)
    {
      return true;
    }
  }
  [CMDUsageAttrib(
    new String[]{"set_anc_gain_delta <InputFilePath> <ANC_device_ID> <[+/-]><left_gain_delta> <[+/-]><right_gain_delta>",
                "InputFilePath    : Input file path of  *.qwsp or *.acdb",
                "ANC_device_ID    : an ANC device ID",
                "+/-              : delta value will be increased or decrease",
                "left_gain_delta  : a hex value will be increased/decreased for left ANC gain",
                "right_gain_delta : a hex value will be increased/decreased for right ANC gain",
                "Example          : QACTUtility.exe set_anc_gain_delta D:\\workspace.qwsp 0x1E +0x2 -0x2"
    })]
  [CMDOptionAttrib(
    "sagd", "set_anc_gain_delta", 4, 100,
   HelpText = "Increase/decrease ANC gain values for a selected ANC device ID")]
  class SetANCGainDeltaCommand : OfflineBaseCommand
  {
    // Set only by ParseArguments and read by ExecuteCommand.
    String InputFilePath
    {
      get;
      set;
    }
    UInt32 ANCDeviceID
    {
      get;
      set;
    }
    Int32 ANCGainDeltaLeft
    {
      get;
      set;
    }

    Int32 ANCGainDeltaRight
    {
      get;
      set;
    }

    // Exactly four arguments are required: file, device ID, left delta and right delta. Any other
    // count fails.
    public override Boolean ParseArguments(String[] args, ref String errorMessage)
    {
      if (args.Length == 4)
      {
        String inputFilePath = args[0];
        // A relative path is resolved against the current working directory before the existence
        // check, and the full path is what gets stored.
        if (!System.IO.Path.IsPathRooted(inputFilePath))
        {
          inputFilePath = System.IO.Path.GetFullPath(inputFilePath);
        }

        if (!System.IO.File.Exists(inputFilePath))
        {
          errorMessage = "Invalid input file path: '" + inputFilePath + "'";
          return false;
        }

        // The extension check is case-sensitive, so a file ending in .ACDB is rejected.
        if (!inputFilePath.EndsWith(".acdb") && !inputFilePath.EndsWith(".qwsp"))
        {
          errorMessage = "Invalid input file format. Only *.acdb, *.qwsp formats are supported.";
          return false;
        }

        this.InputFilePath = inputFilePath;

        String anc_id = args[1];
        try
        {
          // Any exception from the converter becomes an invalid-ID message.
          this.ANCDeviceID = obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToUInt32(anc_id);
        }
        catch (System.Exception)
        {
          errorMessage = "Invalid ANC Device ID: " + anc_id;
          return false;
        }

        String sleftgaindelta = args[2];

        // A leading sign is stripped and applied after conversion. '-0x2' passes '0x2' to the
        // converter and negates its result, while '+0x2' or '0x2' keep the result as is.
        int sign = 1;
        if (sleftgaindelta.StartsWith("-"))
        {
          sign = -1;
          sleftgaindelta = sleftgaindelta.Remove(0, 1);
        }
        else if (sleftgaindelta.StartsWith("+"))
        {
          sleftgaindelta = sleftgaindelta.Remove(0, 1);
        }
        try
        {
          this.ANCGainDeltaLeft = sign * obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToInt32(sleftgaindelta);
        }
        catch (System.Exception)
        {
          errorMessage = "Invalid left ANC gain delta: " + args[2];
          return false;
        }

        // The right delta is parsed the same way, with sign reset to positive first.
        String srightgaindelta = args[3];
        sign = 1;
        if (srightgaindelta.StartsWith("-"))
        {
          sign = -1;
          srightgaindelta = srightgaindelta.Remove(0, 1);
        }
        else if (srightgaindelta.StartsWith("+"))
        {
          srightgaindelta = srightgaindelta.Remove(0, 1);
        }
        try
        {
          this.ANCGainDeltaRight = sign * obviro.mm.avt.UtilityLib.ConverterUtility.ConverterUtils.ConvertIDStrToInt32(srightgaindelta);
        }
        catch (System.Exception)
        {
          errorMessage = "Invalid right ANC gain delta: " + args[3];
          return false;
        }

        return true;
      }
      else
      {
        errorMessage = "Invalid number of argument: " + args.Length;
      }

      return false;
    }

    // errorMessage is cleared first, so an empty message with a true result means success.
    public override Boolean ExecuteCommand(ref string errorMessage)
    {
      errorMessage = "";
      Boolean ret = true;

      // An open failure returns straight away with the session's message.
      ret = CreateOfflineSession(this.InputFilePath, ref errorMessage);

      if (!ret)
      {
        return ret;
      }

      List<CalDataTable> listOfActiveTables;
      m_QSMObject.GetTableList(out listOfActiveTables);

      List<ACDBFileManagerNS.IACDBFileInfo> listOfIACDBFileInfo = null;
      m_QSMObject.GetACDBFilesInfo(out listOfIACDBFileInfo);

      // Index map for the ANC table: the device ID from the command line plus the codec-dependent
      // parameter ID.
      Dictionary<ACDBFileManagerNS.TABLE_INDEX, UInt32> tableId2DeviceIDMap =
        new Dictionary<ACDBFileManagerNS.TABLE_INDEX, UInt32>();

      // Only the first ACDB file's codec name decides the layout. A name starting with 'WCD9335'
      // picks the tasha PID and offsets, and 'WCD9330' or 'WCD9320' picks the taiko ones. Any
      // other prefix fails the command.
      if (listOfIACDBFileInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
      {
        tableId2DeviceIDMap.Add(ACDBFileManagerNS.TABLE_INDEX.DEVICE, this.ANCDeviceID);
        tableId2DeviceIDMap.Add(ACDBFileManagerNS.TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_tasha_PID);
      }
      else if (listOfIACDBFileInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9330" || listOfIACDBFileInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9320")
      {
        tableId2DeviceIDMap.Add(ACDBFileManagerNS.TABLE_INDEX.DEVICE, this.ANCDeviceID);
        tableId2DeviceIDMap.Add(ACDBFileManagerNS.TABLE_INDEX.PARAM, B_Family_ADIE_ANC_Info.ANC_taiko_PID);
      }
      else
      {
        errorMessage = "This command is not supported for codec: " + listOfIACDBFileInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString();
        return false;
      }
      // Built once and reused for both GetData and SetData, so the block is written to the same
      // entry it was read from.
      ACDBFileManagerNS.Indices cal_indices = new ACDBFileManagerNS.Indices(tableId2DeviceIDMap);

      Byte[] data = null;
      // GetData returns the whole parameter block for these indices. Anything but SUCCESS skips
      // the edit and leads to a close without saving.
      QSMResult result = m_QSMObject.GetData(B_Family_ADIE_ANC_Info.ANCTblID,
                                              cal_indices,
                                             out data);

      if (result.Code != QSM_RESULT.SUCCESS)
      {
        errorMessage = result.LogMessage;
        ret = false;
      }
      else
      {

        if (listOfIACDBFileInfo[0].VersionInfo.CodecName.Substring(0, 7).ToString() == "WCD9335")
        {
          // Gains are read as 32-bit integers in the machine's byte order at fixed offsets. The
          // block must therefore be at least 0x1E4 bytes long for WCD9335 data.
          int oldAncLeftGain = BitConverter.ToInt32(data, B_Family_ADIE_ANC_Info.leftGainOffset_tasha);
          int oldAncRightGain = BitConverter.ToInt32(data, B_Family_ADIE_ANC_Info.rightGainOffset_tasha);

          // Example: an old left gain of 0x10 with a delta of -0x2 becomes 0x0E, written back over
          // the same four bytes.
          int newAncLeftGain = oldAncLeftGain + ANCGainDeltaLeft;
          int newAncRightGain = oldAncRightGain + ANCGainDeltaRight;

          Byte[] leftGainByteArray = BitConverter.GetBytes(newAncLeftGain);
          Byte[] rightGainByteArray = BitConverter.GetBytes(newAncRightGain);

          Buffer.BlockCopy(leftGainByteArray, 0, data, B_Family_ADIE_ANC_Info.leftGainOffset_tasha, sizeof(Int32));
          Buffer.BlockCopy(rightGainByteArray, 0, data, B_Family_ADIE_ANC_Info.rightGainOffset_tasha, sizeof(Int32));
        }
        else
        {

          // Same edit at the WCD9330/WCD9320 offsets; here the block needs at least 0xF8 bytes.
          int oldAncLeftGain = BitConverter.ToInt32(data, B_Family_ADIE_ANC_Info.leftGainOffset);
          int oldAncRightGain = BitConverter.ToInt32(data, B_Family_ADIE_ANC_Info.rightGainOffset);

          int newAncLeftGain = oldAncLeftGain + ANCGainDeltaLeft;
          int newAncRightGain = oldAncRightGain + ANCGainDeltaRight;

          Byte[] leftGainByteArray = BitConverter.GetBytes(newAncLeftGain);
          Byte[] rightGainByteArray = BitConverter.GetBytes(newAncRightGain);

          Buffer.BlockCopy(leftGainByteArray, 0, data, B_Family_ADIE_ANC_Info.leftGainOffset, sizeof(Int32));
          Buffer.BlockCopy(rightGainByteArray, 0, data, B_Family_ADIE_ANC_Info.rightGainOffset, sizeof(Int32));
        }
        // The edited block is written back in full. The file is saved only if this step and every
        // earlier step succeeded.
        result = m_QSMObject.SetData(B_Family_ADIE_ANC_Info.ANCTblID, cal_indices, data, false);

        if (result.Code != QSM_RESULT.SUCCESS)
        {
          errorMessage = result.LogMessage;
          ret = false;
        }
      }
      // Any earlier failure makes ret false, so the session closes without saving. A failed
      // step, save or close returns false; only a failed save or close replaces errorMessage.
      ret = SaveAndCloseSession(!ret, ref errorMessage) && ret;

      return ret;

    }
  }


}
