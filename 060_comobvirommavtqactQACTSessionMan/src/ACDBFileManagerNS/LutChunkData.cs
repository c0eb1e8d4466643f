/*
 * Holds the lookup-table entries that a parsed chunk yields. The base class keeps the entry's
 * lookup IDs, and the three subclasses add different uint offsets. The common entry adds CDFT and
 * CDOT offsets, the special entry adds only a CDOT offset, and the vocoder entry adds OFST and CVD
 * offsets.
 */
using System.Linq;
using System.Text;

using ResourcesLibrary;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    internal class LutChunkData
    {
        public ResourcesLibrary.IndexIds LookupIds;

        public LutChunkData(IndexIds lookupIds)
        {
            LookupIds = lookupIds;
        }

        public override string ToString()
        {
            StringBuilder tempStrBuilder = new StringBuilder();
            // Each ID is written followed by " , ", so the text keeps a trailing separator. For
            // example, IDs {3, 7} give "3 , 7 , ", and an empty ID list gives an empty string.
            foreach (uint tempIds in LookupIds.Ids)
            {
                tempStrBuilder.Append(tempIds);
                tempStrBuilder.Append(" , ");
            }

            return tempStrBuilder.ToString();
        }
    }

    internal class CommonLutChunkData : LutChunkData
    {
        public uint CdftOffset;
        public uint CdotOffset;

        public CommonLutChunkData(IndexIds lookupIds, uint cdftOffset, uint cdotOffset)
            : base(lookupIds)
        {
            CdftOffset = cdftOffset;
            CdotOffset = cdotOffset;
        }
    }

    internal class SpecialLutChunkData : LutChunkData
    {
        public uint CdotOffset;

        public SpecialLutChunkData(IndexIds lookupIds, uint cdotOffset)
            : base(lookupIds)
        {
            CdotOffset = cdotOffset;
        }
    }

    internal class VocoderLutChunkData : LutChunkData
    {
        public uint OfstOffset;
        public uint CvdOffset;

        public VocoderLutChunkData(IndexIds lookupIds, uint ofstOffset, uint cvdOffset)
            : base(lookupIds)
        {
            OfstOffset = ofstOffset;
            CvdOffset = cvdOffset;
        }
    }
}
