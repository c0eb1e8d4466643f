/*
 * Each object holds one delta table entry: a table id, an index list and a payload. FileData_0_0
 * adds module and parameter ids, which the older-format writer stores after the indices.
 */
namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS
{
    public class BaseFileData
    {
        public uint TableId { get; set; }

        public byte[] PayLoad { get; set; }

        public uint[] Indices { get; set; }
    }


    public class FileData_1_0 : BaseFileData
    {
        public FileData_1_0(uint tableId, uint[] indicesList, byte[] payLoad)
        {
            this.TableId = tableId;
            this.Indices = indicesList;
            this.PayLoad = payLoad;
        }
    }

    public class FileData_0_0 : BaseFileData
    {
        public uint ModuleID { get; set; }

        public uint ParamID { get; set; }

        /// <summary>
        /// Indices equal to moduleID or paramID are kept here; the older-format writer drops them
        /// when saving.
        /// </summary>
        public FileData_0_0(uint tableId, uint[] indicesList, uint moduleID, uint paramID, byte[] payLoad)
        {
            this.TableId = tableId;
            this.Indices = indicesList;
            this.PayLoad = payLoad;

            this.ModuleID = moduleID;
            this.ParamID = paramID;
        }
    }
}
