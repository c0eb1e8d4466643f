/*
 * Loads plugin parts with MEF. Every DLL found recursively under the featurePlugin folder beside
 * the running assembly is wrapped in an assembly catalog, and all of them are composed into a
 * container that fills this object's imports. Assemblies that fail to load are skipped, and
 * UnloadPlugins disposes the container and the catalog. MIDPIDStruct pairs two identifiers and
 * compares them field by field.
 */
using obviro.mm.avt.Diagnostics.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;

namespace com.obviro.mm.avt.qact.QACTSessionManagerNS.PluginManager
{
    /// <summary>
    /// Two values are equal only when both MID and PID match.
    /// </summary>
    struct MIDPIDStruct : IEquatable<MIDPIDStruct>
    {
        private UInt32 MID;
        private UInt32 PID;

        public MIDPIDStruct(UInt32 mid, UInt32 pid)
        {
            MID = mid;
            PID = pid;
        }

        public bool Equals(MIDPIDStruct other)
        {
            if (MID == other.MID && PID == other.PID)
            {
                return true;
            }
            else
                return false;
        }
    }

    public class PluginImporter
    {
        private AggregateCatalog m_catalog;

        protected CompositionContainer m_container;

        /// <summary>
        /// Resolved against the directory of the executing assembly, not the working directory.
        /// </summary>
        private string[] m_PPathList = { ".\\plugin\\featurePlugin" };

        public PluginImporter()
        {
            m_catalog = new AggregateCatalog();

        }

        /// <summary>
        /// Within one folder, a DLL whose file name was already added is skipped, so only the first
        /// copy that GetFiles returns counts. A missing folder is logged as a warning, and the
        /// container is still built, possibly with no parts.
        /// </summary>
        public virtual void PopulatePluginList()
        {
            foreach (string pluginPath in m_PPathList)
            {
                string executeAssemblyLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string pluginsFolder = Path.Combine(executeAssemblyLocation, pluginPath);
                try
                {
                    string[] searchResult = Directory.GetFiles(pluginsFolder, "*.dll", SearchOption.AllDirectories);

                    AggregateCatalog aggregatePluginCatalog = new AggregateCatalog();
                    List<string> assemblyNameList = new List<string>();
                    foreach (string file in searchResult)
                    {
                        AssemblyCatalog assemblyCatalog = null;
                        assemblyCatalog = CreateAssemblyCatalogGuarded(file);
                        if (assemblyCatalog != null)
                        {
                            // Duplicates are found by file name only, taken from the loaded
                            // assembly's CodeBase.
                            string fileName = Path.GetFileName(assemblyCatalog.Assembly.CodeBase);
                            if (!assemblyNameList.Contains(fileName))
                            {
                                assemblyNameList.Add(fileName);
                                aggregatePluginCatalog.Catalogs.Add(assemblyCatalog);
                            }
                        }
                    }

                    m_catalog.Catalogs.Add(aggregatePluginCatalog);

                }
                catch (DirectoryNotFoundException dnfe)
                {
                    Logger.Instance.Log(LogMsgTypes.Warning, "QSM", dnfe.Message);
                }

            }

            m_container = new CompositionContainer(m_catalog);
            // Fills the imports declared on this instance, including any in derived classes, from
            // the catalogs gathered above.
            AttributedModelServices.ComposeParts(m_container, this);
        }


        /// <summary>
        /// Returns null for an assembly that can't be used. File, load, format and type-load errors
        /// are ignored without logging, while out-of-memory and any other exception are logged with
        /// the file path.
        /// </summary>
        AssemblyCatalog CreateAssemblyCatalogGuarded(string assemblyFilePath)
        {
            try
            {
                AssemblyCatalog catalog = new AssemblyCatalog(assemblyFilePath);
                // The catalog loads the assembly's types only when its parts are first read, so
                // they are read here, where a type that fails to load is caught.
                catalog.Parts.GetEnumerator().MoveNext();
                return catalog;
            }
            catch (FileNotFoundException)
            {
                //FileNotFound exceptions can happen in the development environment
            }
            catch (FileLoadException)
            {
                //FileLoadException exceptions can happen in the development environment
            }
            catch (BadImageFormatException)
            {
                //BadImageFormatException exceptions are ignored.
            }
            catch (ReflectionTypeLoadException)
            {
                //ReflectionTypeLoadException exceptions can happen in the plugin development environment.
            }
            catch (OutOfMemoryException)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "QSM", "OutofMemoryException in populating plugins-assembly-" + assemblyFilePath);
            }
            catch (Exception e)
            {
                Logger.Instance.Log(LogMsgTypes.Error, "QSM", "Exception in populating plugins-assembly-" + assemblyFilePath + e.Message);
            }
            return null;
        }

        /// <summary>
        /// Disposes the container before the catalog it was built from; both fields stay set
        /// afterwards.
        /// </summary>
        public virtual void UnloadPlugins()
        {
            if (m_container != null)
            {
                m_container.Dispose();
            }
            if (m_catalog != null)
            {
                m_catalog.Dispose();
            }
        }

        public interface IFPMultiMeta
        {
            UInt32[] MID { get; }
        }
    }
}
