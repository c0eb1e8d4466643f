namespace obviro.mm.avt.MC_FIR_FeaturePlugin.Views
{
    /// <summary>
    /// One device channel of the designer: its channel type id and its display name.
    /// </summary>
    public class Channel
    {
        public Channel(uint key, string name)
        {
            Key = key;
            Name = name;
        }

        public uint Key { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
