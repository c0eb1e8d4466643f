/*
 * Holds a name, a numeric ID, a Hide flag and a list of Index items. The constructor copies each
 * given item into the object's own list, so adding to or removing from the caller's list later
 * does not change this one. Passing a null list throws at the foreach. Hide starts false, and
 * items stays public, so callers can edit it directly.
 */
using System;
using System.Collections.Generic;
using ResourcesLibrary;
using obviro.mm.avt.UtilityLib.ConverterUtility;

namespace QACT_v3
{
    /// <summary>
    /// Index Info
    /// </summary>
    public class IndexInfo
    {
        private string m_name;
        private uint m_id;
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        private bool hide=false;
        /// <summary>
        /// Hide Info
        /// </summary>
        public bool Hide
        {
            get { return hide; }
            set { hide = value; }
        }
        public uint ID
        {
            get
            {
                return m_id;
            }
            set
            {
                m_id = value;
            }
        }
        public List<Index> items = new List<Index>();
        /// <summary>
        /// Index Info 
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="id">ID</param>
        /// <param name="itms">List of Indexs</param>
        public IndexInfo( string name, uint id, List<Index> itms )
        {
            Name = name;
            ID = id;
            foreach ( Index item in itms )
            {
                items.Add( item );
            }
            hide = false;
        }
    }
}
