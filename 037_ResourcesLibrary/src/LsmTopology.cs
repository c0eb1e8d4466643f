/*
 * Holds one topology ID written as hexadecimal text, not as a number.
 */
namespace ResourcesLibrary
{
    public static class LsmTopology
    {
        public const string NoneTop = "0x00012E1B";           
    }
}
