/*
 * MEF metadata attribute tagging a plugin class with the module ID it serves; AllowMultiple lets
 * one class carry several such tags, read through IFeaturePluginMetadata.
 */
using System;
using System.ComponentModel.Composition;


namespace obviro.mm.avt.FeaturePlugin
{
    public interface IFeaturePluginMetadata
    {
        UInt32 MID { get; }
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FeaturePluginAttribute : Attribute, IFeaturePluginMetadata
    {
        public FeaturePluginAttribute(UInt32 MID)
        {            
            this.MID = MID;            
        }

        public UInt32 MID { get; private set; }
    }

}
