using System;
using System.IO;
using System.Linq;
using System.Reflection;
using obviro.mm.avt.CodecPlugin;
using obviro.mm.avt.CodecPluginHost;
using Xunit;

namespace QACT.Tests.CodecPlugins
{
    // The codec plugins as the main application finds them: every dll under Plugin\CodecPlugin
    // beside the program, the class implementing ICodecPlugin, chosen by codec name.
    public class CodecPluginFolderTests
    {
        private static BaseCodecPlugin CreateFromFolder(string assemblyFileName)
        {
            string path = QACTCodecPluginHost.GetAssemblyPathsList().Single(p => Path.GetFileName(p) == assemblyFileName);
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(path).GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Mono has no WPF: the plugin's view classes don't load here, the plugin class does.
                types = ex.Types.Where(t => t != null).ToArray();
            }
            Type type = types.Single(t => t.IsClass && typeof(ICodecPlugin).IsAssignableFrom(t));
            return (BaseCodecPlugin)Activator.CreateInstance(type);
        }

        [Fact]
        public void TheQCS405PluginAcceptsOnlyItsOwnCodecName()
        {
            BaseCodecPlugin plugin = CreateFromFolder("obviro.mm.avt.CodecPlugin.CodecPlugins.QCS405.dll");

            Assert.True(plugin.IsSupportedPlugin("QCS405.1.0", null));
            Assert.False(plugin.IsSupportedPlugin("qcs405.1.0", null));
        }
    }
}
