using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static obviro.mm.avt.UtilityLib.Common;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace obviro.mm.avt.CodecFeaturePlugin.CalibrationView.ViewModels
{
    /// <summary>
    /// Converts between pasted profile text made of "{ type, value }" pairs and ActionCdc lists. It
    /// has only static members, and the private constructor blocks instances.
    /// </summary>
    class ADIESequenceActionUnitParser
    {
        private ADIESequenceActionUnitParser()
        {
            
        }

        /// <summary>
        /// Throws unless the trimmed text starts with "{" and ends with ";". Pairs come back in
        /// text order, and duplicates are kept. "{};" throws "Incorrect format" because its only
        /// piece has no comma.
        /// </summary>
        public static List<ActionCdc> ParseFromClipboardText(string oneActionUnitArray)
        {
            List<ActionCdc> parsedUnitList = new List<ActionCdc>();

            string[] strCharSeperator = new string[] { "\r" , "\n" , "\t" , " " };
            //A valid ADIE format should follow like the bellow
            /*
            {
              { 0x10, 0x9833    },
              { 0x10, 0x9834    },
          ...

          { 0x10, 0x995c    },
          { 0x10, 0x9960    },
            };
            */
            

            string strClipBoardText = oneActionUnitArray.Trim();
            if (strClipBoardText.StartsWith("{") && strClipBoardText.EndsWith(";"))
            {
                //Clean comments and empty strings .. CleanComments must be called before no injection of escape character as comments might have letter like { }
                CleanComments(ref strClipBoardText);
                // With all whitespace stripped, the text becomes one run like
                // "{{0x10,0x9833},{0x10,0x9834},};".
                foreach (string strcharacter in strCharSeperator)
                {
                    strClipBoardText = strClipBoardText.Replace(strcharacter, string.Empty);
                }

                //Individual units can be and needs to be seperated /r/n/t/s
                string[] strLongContigeousClipboardString = new string[] { "}," };

                // Readjust processing delimeter
                char[] delimeter = new char[] {','};

                //Split different Action unit blocks 
                string[] strSplittedUnits = strClipBoardText.Split(strLongContigeousClipboardString, StringSplitOptions.RemoveEmptyEntries);
                // Splitting on "}," gives "{{0x10,0x9833", "{0x10,0x9834" and "};". The closing
                // piece matches "};" exactly only when the last pair also ends with a comma.
                for (int i = 0; i < strSplittedUnits.Length; i++)
                {
                    uint uiMMapedRegisterData = 0;

                    if (strSplittedUnits[i] != "};")
                    {
                        // The limit of 2 keeps any further commas inside the value part.
                        string[] actionUnit = strSplittedUnits[i].Split(delimeter, 2);
                        if (2 != actionUnit.Length)
                        {
                            throw (new Exception("Incorrect format")); 
                        }
                        //If there are two parameters now comes the infamous preprocessing of these two parameters
                        //Remove trailier {
                        string strParameter0 = actionUnit[0];
                        // This strips the outer and the pair's own "{" together, so "{{0x10"
                        // becomes "0x10".
                        strParameter0 = strParameter0.Trim(new char[]{'{',' '});

 
                        string strParameter1 = actionUnit[1];
                        strParameter1 = strParameter1.Trim(new char[] { '}', ' ' });

                        //Ready to convert to UInt
                        uint actionType = ConverterUtils.ConvertStringToUI32(strParameter0);
                        uiMMapedRegisterData = ConverterUtils.ConvertStringToUI32(strParameter1);

                        //Fill in 
                        ActionCdc action = new ActionCdc(actionType, uiMMapedRegisterData);
                        parsedUnitList.Add(action);
                    }
                }
            }
            else
            {
                throw (new Exception("Could not understand ADIE profile format"));
            }

            return parsedUnitList;
        }

        /// <summary>
        /// Removes each "//" and everything after it up to the next "{", so only a comment followed
        /// somewhere by a brace is dropped. A comment after the last "{" stays in the text.
        /// </summary>
        private static void CleanComments(ref string strClipBoardText)
        {
            //re-Loop until all comments are removed ... If no comments are found then indexOf returns -1
            int iCommentStart = 0;
            int iNextBlockStart = 0;

            do
            {
                iCommentStart = strClipBoardText.IndexOf("//");
                if (-1 == iCommentStart)
                {
                    return;
                }

                iNextBlockStart = strClipBoardText.IndexOf("{", iCommentStart);
                if (-1 == iNextBlockStart)
                {
                    return;
                }

                strClipBoardText = strClipBoardText.Remove(iCommentStart, iNextBlockStart - iCommentStart);
            } while(iCommentStart != -1);
        }

        /// <summary>
        /// Writes "{", then one "{ 0xTYPE, 0xVALUE }," line per action, then "};", and ends each
        /// line with "\r\n". Hex is uppercase with no padding, so type 16 and value 38963 give "{
        /// 0x10, 0x9833 },".
        /// </summary>
        public static string GenerateClipboardText(IEnumerable<ActionCdc> actionList)
        {
            StringBuilder strClipboardBuilder = new StringBuilder("{\r\n");
            foreach (ActionCdc action in actionList)
            {
                StringBuilder unitActionBuilder = new StringBuilder("");
                unitActionBuilder.Append("{ " + String.Format("0x{0:X}", action.ActionType) + ", ");
                unitActionBuilder.Append(String.Format("0x{0:X}", action.ActionValue));
                unitActionBuilder.Append(" },\r\n");
                strClipboardBuilder.Append(unitActionBuilder.ToString());
            }

            strClipboardBuilder.Append("};\r\n");

            return (strClipboardBuilder.ToString());
        }
    }
}
