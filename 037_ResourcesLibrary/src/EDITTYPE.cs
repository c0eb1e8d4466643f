namespace ResourcesLibrary
{
    public enum EDITTYPE
    {
        //!@#$%^ WARNING : DO NOT ALTER the ITEM Names
        UNKNOWN = 0,
        ADD,
        DELETE,
        EDIT,
        TOPOLOGY_EDIT,
        TOPOLOGY_AND_PRPTY_EDIT
    }
}
