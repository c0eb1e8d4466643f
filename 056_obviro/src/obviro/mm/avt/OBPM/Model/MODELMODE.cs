namespace obviro.mm.avt.OBPM.Model
{
    // Enumeration value for Connection mode.
    public enum MODELMODE
    {
        /// <summary>
        /// Offline works from files; online works against a connected target.
        /// </summary>
        OFFLINE,
        ONLINE
    }
}
