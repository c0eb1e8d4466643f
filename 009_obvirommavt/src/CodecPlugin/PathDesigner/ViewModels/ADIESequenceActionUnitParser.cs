/*
 * Converts between clipboard text laid out like a C-style initializer, such as "{ { 0x1, 0x2 },
 * };", and a list of ActionCdc type/value pairs. ParseFromClipboardText checks the outer shape and
 * strips comments with CleanComments. It then removes all whitespace and splits the text into one
 * pair per entry. GenerateClipboardText writes the same layout back, so its output can be parsed
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using obviro.mm.avt.UtilityLib.ConverterUtility;

using static obviro.mm.avt.UtilityLib.Common;

namespace obviro.mm.avt.CodecPlugin.PathDesigner.ViewModels
{
    class ADIESequenceActionUnitParser
    {
        private ADIESequenceActionUnitParser()
        {
        }

        static public List<ActionCdc> ParseFromClipboardText(string oneActionUnitArray)
        {
            List<ActionCdc> ActionUnit = new List<ActionCdc>();

            // Whitespace is dropped before splitting so the "}," separator matches whatever the
            // spacing or line endings.
            string[] removeSpaceChars = new string[] { "\r", "\n", "\t", " " };
            string ActionUnitArray = oneActionUnitArray.Trim();

            // Only the outer shape is checked here. Other text throws, and malformed entries throw
            // further down.
            if (ActionUnitArray.StartsWith("{") && ActionUnitArray.EndsWith(";"))
            {
                CleanComments(ref ActionUnitArray);
                foreach (string characterToRemove in removeSpaceChars)
                {
                    ActionUnitArray = ActionUnitArray.Replace(characterToRemove, string.Empty);
                }

                string[] eachActionUnit = new string[] { "}," };
                // Example: "{ {0x1, 0x2},\r\n};" becomes "{{0x1,0x2},};" and splits into
                // "{{0x1,0x2" and "};". The first gives type 0x1 and value 0x2, and the closing
                // "};" is skipped below.
                string[] eachActionUnitArray = ActionUnitArray.Split(eachActionUnit, System.StringSplitOptions.RemoveEmptyEntries);

                char[] splitAddrValueChar = new char[] { ',' };

                for (int i = 0; i < eachActionUnitArray.Length; i++)
                {
                    uint dwActioncValue = 0x00000000;
                    if (eachActionUnitArray[i] != "};")
                    {
                        // Limiting the split to two parts leaves any further commas in the value
                        // text, where the conversion decides whether it is valid.
                        string[] actionCtypeValue = eachActionUnitArray[i].Split(splitAddrValueChar, 2);
                        if (actionCtypeValue.Length != 2)
                        {
                            throw new Exception("Incorrect format");
                        }
                        string strActionType = actionCtypeValue[0];
                        // Trimming '{' removes both the list's opening brace on the first entry
                        // and the entry's own brace.
                        strActionType = strActionType.Trim(new char[] { '{', ' ' });
                        string strActionValue = actionCtypeValue[1];
                        strActionValue = strActionValue.Trim(new char[] { '}', ' ' });
                        uint dwActioncType = ConverterUtils.ConvertStringToUI32(strActionType);
                        dwActioncValue = ConverterUtils.ConvertStringToUI32(strActionValue);
                        ActionCdc currentAction = new ActionCdc(dwActioncType, dwActioncValue);
                        ActionUnit.Add(currentAction);
                    }
                }            
            }
            else
            {
                throw new Exception("Could not understand ADIE profile format");
            }
            return ActionUnit;
        }
        /// <summary>
        /// Deletes text from each "//" up to, but not including, the next "{". It stops once no
        /// "//" is left, or when a "//" has no "{" after it, in which case that comment stays in
        /// the text.
        /// </summary>
        static void CleanComments(ref string strClipBoardText)
        {
            int nCommentStartIndex;
            int nCommentStopIndex = 0;
            do
            {
                nCommentStartIndex = strClipBoardText.IndexOf("//");
                if (nCommentStartIndex == -1)
                {
                    return;
                }

                nCommentStopIndex = strClipBoardText.IndexOf("{", nCommentStartIndex);
                if (nCommentStopIndex == -1)
                {
                    return;
                }

                strClipBoardText = strClipBoardText.Remove(nCommentStartIndex, nCommentStopIndex - nCommentStartIndex);
            }
            while (nCommentStartIndex != -1);
        }

        static public string GenerateClipboardText(IEnumerable<ActionCdc> actionList)
        {          
            StringBuilder retVal = new System.Text.StringBuilder("{\r\n");
            StringBuilder strTemp;
            foreach (ActionCdc oneActionUnit in actionList)
            {
                strTemp = new StringBuilder("");
                // Numbers are written in uppercase hex without zero padding, for example 0x1F.
                // Every entry, including the last, ends with "},", which is the separator the
                // parser splits on.
                strTemp.Append("{ " + String.Format("0x{0:X}", oneActionUnit.ActionType) + ", ");
                strTemp.Append(String.Format("0x{0:X}", oneActionUnit.ActionValue));
                strTemp.Append(" },\r\n");
                retVal.Append(strTemp.ToString());
            }
            retVal.Append("};\r\n");
            return retVal.ToString();
        }
    }
}
