/*
 * Static holder class that nests ActionCdc, a mutable pair of unsigned 32-bit values: an action
 * type and its value. The clipboard parser builds these from parsed pairs, and the generator
 * writes each pair back out in hexadecimal.
 */
using System;
using System .Linq ;

namespace obviro.mm.avt.UtilityLib
{
    public static class Common
    {

        #region Embedded Typed: ActionCdc -- User defined Action structure with 32 bit action and associated 32 bit values follows
         /// <summary>
         /// The constructor requires both values, and the setters still allow later changes.
         /// </summary>
         public class ActionCdc
        {
             uint m_actionType = 0;
            uint m_actionValue = 0;

            public uint ActionType
            {
                get { return m_actionType; }
                set {m_actionType = value;}
            }

            public uint ActionValue
            {
                get { return m_actionValue; }
                set { m_actionValue = value; }
            }

            public ActionCdc(uint actionType, uint actionValue)
            {
                m_actionType = actionType;
                m_actionValue = actionValue;
            }

        }

        #endregion
    }
}
