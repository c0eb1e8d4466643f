namespace obviro.mm.avt.OBPM.Model.FormControls
{    
    //the key to indicate the OPID can be defined.
    public struct OpIDDuplicateInfo
    {
        private uint moduleID;
        private string opidValue;
        /// <summary>
        /// Equality for a struct compares both fields by value, so two keys with the same module
        /// and OPID are equal.
        /// </summary>
        public OpIDDuplicateInfo(uint capid, string opID)
        {
            moduleID = capid;
            opidValue = opID;
        }

    }
}
