/*
 * An immutable version record made of a name and three integer parts, compared by value.
 */
namespace obviro.mm.avt.CodecPlugin
{
    /// <summary>
    /// Module version info
    /// </summary>
    public class VersionInfo
    {
        private string m_Name;
        private int m_Major;
        private int m_Minor;
        private int m_Revision;

        public VersionInfo(string name, int major, int minor, int revision)
        {
            this.m_Name = name;
            this.m_Major = major;
            this.m_Minor = minor;
            this.m_Revision = revision;
        }

        public string Name { get { return this.m_Name; } }
        public int Major { get { return this.m_Major; } }
        public int Minor { get { return this.m_Minor; } }
        public int Revision { get { return this.m_Revision; } }

        /// <summary>
        /// Compares the name and all three numbers. The name comparison is an ordinal,
        /// case-sensitive string comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;
            if (obj == null)
                return false;

            var information = obj as VersionInfo;
            if (object.ReferenceEquals(information, null))
                return false;
            return this.m_Name.Equals(information.m_Name) &&
                this.m_Major == information.m_Major &&
                this.m_Minor == information.m_Minor &&
                this.m_Revision == information.m_Revision;
        }

        public override int GetHashCode()
        {
            // Adds the name's hash to the numbers weighted by 2, 4 and 8. For example, 1.2.3
            // contributes 2 + 8 + 24 = 34 on top of the name hash.
            return (this.m_Name.GetHashCode()) + (2 * this.m_Major)
                + (4 * this.m_Minor) + (8 * this.m_Revision);
        }

        /// <summary>
        /// Unlike Equals, this operator ignores Name. Two versions 1.2.3 with different names are
        /// ==, while Equals returns false for them. Two nulls are equal, and null against non-null
        /// is not.
        /// </summary>
        public static bool operator ==(VersionInfo x, VersionInfo y)
        {
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return object.ReferenceEquals(x, y);
            if ((x.Major == y.Major) && (x.Minor == y.Minor) && (x.Revision == y.Revision))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Mirrors == exactly, so it also ignores Name.
        /// </summary>
        public static bool operator !=(VersionInfo x, VersionInfo y)
        {
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                return !object.ReferenceEquals(x, y);
            if ((x.Major != y.Major) || (x.Minor != y.Minor) || (x.Revision != y.Revision))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
