/*
 * Event arguments carrying only a CPKymera_Events value fixed at construction; Event is virtual,
 * so derived argument classes can override it.
 */
using System;

namespace obviro.mm.avt.QACT.ConnectionPlugins.Kymera_ConnectionPlugin
{
    public class CPKymeraBaseEventArg : EventArgs
    {
        private CPKymera_Events m_EventType;

        public virtual CPKymera_Events Event
        {
            get { return m_EventType; }
        }

        public CPKymeraBaseEventArg(CPKymera_Events EventType)
        {
            m_EventType = EventType;
        }
    }
}
