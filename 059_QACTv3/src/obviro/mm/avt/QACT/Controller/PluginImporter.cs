using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Windows;



namespace obviro.mm.avt.QACT.Controller
{
    /**
     * This class handles the loading of the all the plugins in the path specified
     **/
    public class PluginImporter
    {
        public static string LOG_TAG = "QACTPluginViewManager";
        /*
         * The TID and SID corresponding to MID come from these metadata compositions in the user control
         **/
        public interface IFPMultiMeta
        {

            uint[] MID { get; }
        }

        /**
         * Holds all the plugin paths
         **/
        private string[] m_PPathList = new string[] { ".\\plugin\\featureplugin" };
        public string[] PluginPathList { get { return m_PPathList; } set { m_PPathList = value; } }

        public PluginImporter()
        {
            m_catalog = new AggregateCatalog();
        }
        public PluginImporter(string[] PPathList) : this()
        {
            m_PPathList = PPathList;
        }

        /**
         * Generic plugin loader. 
         * 
         * Loads the plugin from the given path into a catalog and populates the container with
         * all the imports and exports for the specified path
         **/
        public virtual void PopulatePluginList()
        {
                foreach (string path in m_PPathList)
                {
                    // Each configured path is resolved against the folder of the executing
                    // assembly, not the working directory. If a path is already absolute, Combine
                    // returns it unchanged.
                    var dirPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    dirPath = System.IO.Path.Combine(dirPath, path);
                try
                {
                    // The search includes subfolders. If the directory is missing, this throws and
                    // the path is skipped with a warning, so the next path is still tried.
                    var plugfiles = System.IO.Directory.GetFiles(dirPath, "*.dll", System.IO.SearchOption.AllDirectories);
                    var aggcatalog = new AggregateCatalog();
                    var plugFileCollection = new System.Collections.Generic.List<string>();
                    foreach (var plugFile in plugfiles)
                    {
                        AssemblyCatalog catalog = null;
                        catalog = CreateAssemblyCatalogGuarded(plugFile);
                        if (catalog != null)
                        {
                            // Duplicates are detected by file name alone, compared
                            // case-sensitively, and only within one configured path. The first
                            // file met with a given name is kept and later copies are dropped
                            // silently.
                            var fileName = System.IO.Path.GetFileName(catalog.Assembly.CodeBase);
                            if (!plugFileCollection.Contains(fileName))
                            {
                                plugFileCollection.Add(fileName);
                                aggcatalog.Catalogs.Add(catalog);
                            }
                        }
                    }
                    // A path whose scan yields no loadable files still adds an empty aggregate
                    // catalog, and that does no harm.
                    m_catalog.Catalogs.Add(aggcatalog);
                   
                }
                // catches mainly the exception of DirectoryNotFound
                catch (System.IO.DirectoryNotFoundException direx)
                {
                    obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Warning, "PLM", direx.Message, new string[] { });
                }
            }

            // A new container is built on every call, and the previous one is not disposed here.
            // Catalogs added by earlier calls stay in m_catalog, so calling this again includes
            // them once more.
            m_container = new CompositionContainer(m_catalog);
            // The container is only built after every path has been scanned, so all plugins become
            // visible together.
            m_container.ComposeParts(this);
        }

        /**
         * Load the assembly catalog, but lock down the various exception possibilities
         **/
        private AssemblyCatalog CreateAssemblyCatalogGuarded(string assemblyFilePath)
        {
            try
            {
                // This returns null on any failure, so one bad file never stops the rest of the
                // folder from loading. Only out-of-memory and unexpected exceptions are logged;
                // the known load failures are ignored without a log entry.
                AssemblyCatalog catalog = new AssemblyCatalog(assemblyFilePath);
                // The catalog loads the assembly's types only when its parts are first read, so
                // they are read here, where a type that fails to load is caught.
                catalog.Parts.GetEnumerator().MoveNext();
                return catalog;
            }
            catch (System.IO.FileNotFoundException)
            {
                //assemblyFilePath pointed to file (usually one of the temp worker assemblies) that was already gone
            }
            catch (System.IO.FileLoadException)
            {
                //File could not be loaded; possibly due to circular dependency
            }
            catch (System.BadImageFormatException)
            {
                //File is not a valid .NET assembly
            }
            catch (System.Reflection.ReflectionTypeLoadException)
            {
                //Exception thrown by MEF - likely indicates problem with loading one of the dependencies for our one dll or .NET version mismatch.
            }
            catch (OutOfMemoryException)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "PVM", "OutofMemoryException in populating plugins-assembly-" + assemblyFilePath, new string[] { }); 
            }
            catch (Exception e)
            {
                obviro.mm.avt.Diagnostics.Logging.Logger.Instance.Log(obviro.mm.avt.Diagnostics.Logging.LogMsgTypes.Error, "PVM", "Exception in populating plugins-assembly-" + assemblyFilePath + e.Message, new string[] { });
            }

            return null;
        }

        /**
         * Unload the plugins that were loaded as part of PopulatePluginList. 
         * 
         * Disposes the container to free up all the plugins catalogued
         **/
        public virtual void UnloadPlugins()
        {
            // If PopulatePluginList was never called, the container is null and there is nothing
            // to release. The field is not cleared afterwards, so it still points to the disposed
            // container.
            if (m_container != null)
            {
                m_container.Dispose();
            }
        }

        /*
         * These fields are used to import and export  
         */
        private AggregateCatalog m_catalog;
        protected CompositionContainer m_container;


    }
}
