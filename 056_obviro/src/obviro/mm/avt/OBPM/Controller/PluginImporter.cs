/*
 * Builds a MEF catalog from plugin assemblies and fills the imports of this object from it.
 * PopulatePluginList walks each configured folder under the executing assembly's directory. It
 * starts one thread per DLL to turn that DLL into an assembly catalog, waits for all of them, then
 * adds the results to the shared aggregate catalog before it builds the container. Assemblies that
 * cannot be loaded are dropped and the scan goes on. UnloadPlugins disposes the container that
 * PopulatePluginList created, so it does nothing before a population.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;

using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

using obviro.mm.avt.Diagnostics.Logging;

using System.Threading;

namespace obviro.mm.avt.OBPM.Controller
{
  public class PluginImporter
  {
    private AggregateCatalog m_catalog;
    /// <summary>
    /// Default search folder, relative to the directory of the executing assembly;
    /// PopulatePluginList combines each entry with that directory.
    /// </summary>
    private string[] m_PPathList = new string[] { @".\plugin\featureplugin" };
    protected CompositionContainer m_container;

    public string[] PluginPathList
    {
      get { return m_PPathList; }
      set { m_PPathList = value; }
    }

    #region Constructors
    public PluginImporter()
    {
      m_catalog = new AggregateCatalog();
    }

    public PluginImporter( string[] PPathList )
      : this()
    {
      // Replaces the default list; a null array makes PopulatePluginList throw when it iterates
      // the list.
      m_PPathList = PPathList;
    }
    #endregion

    public virtual void PopulatePluginList()
    {
      foreach ( string PPath in m_PPathList )
      {
        //Get the Directory path.
        string exeFolderPath = System.IO.Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
        // Path.Combine returns PPath unchanged if it is rooted, so absolute entries are used as
        // given; a relative entry like the default becomes <exe folder>\.\plugin\featureplugin.
        string PluginFolderPath = System.IO.Path.Combine( exeFolderPath, PPath );
        try
        {
          // Subfolders are searched too; only DirectoryNotFoundException is caught below, so any
          // other error from GetFiles reaches the caller.
          string[] pluginAssemblies = Directory.GetFiles( PluginFolderPath, "*.dll", SearchOption.AllDirectories );
          // Each folder gets its own aggregate, which the worker threads fill and which is
          // attached to m_catalog only after all of them have finished.
          AggregateCatalog agrCatalog = new AggregateCatalog();
          //Use a list to store all threads. From Main thread, join all threads
          List<Thread> threadCatalog = new List<Thread>();
          foreach ( string assemblyPath in pluginAssemblies )
          {
            PluginPopulateInput inputObject = new PluginPopulateInput( agrCatalog, assemblyPath );
            ParameterizedThreadStart pluginPopulateJob = new ParameterizedThreadStart( PluginPopulateThread );
            Thread PluginPopulatingThread = new Thread( pluginPopulateJob );
            threadCatalog.Add( PluginPopulatingThread );
            PluginPopulatingThread.Start( inputObject );
          }

          foreach ( Thread populateThread in threadCatalog )
          {
            // Joining ensures every per-DLL catalog has been added before the aggregate is
            // attached and the container is built.
            populateThread.Join();
          }

          m_catalog.Catalogs.Add( agrCatalog );

        }
        catch ( DirectoryNotFoundException e )
        {
          Logger.Instance.Log( LogMsgTypes.Warning, "PLM", e.Message );
        }
      }
      //Create the CompositionContainer with the parts in the catalog
      m_container = new CompositionContainer( m_catalog as ComposablePartCatalog );

      //Fill the imports of this object
      m_container.ComposeParts( this );
    }

    private static void PluginPopulateThread( object inputObject )
    {

      PluginPopulateInput populateInput = ( PluginPopulateInput )inputObject;
      AssemblyCatalog assemblyCatalog = null;
      // A null result means the file could not be read as an assembly; it is skipped, so one bad
      // DLL does not stop the others.
      assemblyCatalog = CreateAssemblyCatalogGuarded( populateInput.AssemblyPath );
      if ( assemblyCatalog != null )
      {
        populateInput.AgrCatalog.Catalogs.Add( assemblyCatalog );
      }
    }

    /// <summary>
    /// Returns null instead of throwing for any exception: load and format failures are ignored
    /// with no log entry, while out-of-memory and every other exception are logged with the file
    /// path.
    /// </summary>
    private static AssemblyCatalog CreateAssemblyCatalogGuarded( string assemblyFilePath )
    {
      try
      {
        AssemblyCatalog catalog = new AssemblyCatalog( assemblyFilePath );
        // The catalog reads its types lazily; reading the parts here makes an assembly whose types
        // fail to load end in a null result too, instead of failing the composition later.
        catalog.Parts.Count();
        return catalog;
      }
      // silently ignore bad/non-dll things
      catch ( FileNotFoundException ) { }
      catch ( FileLoadException ) { }
      catch ( BadImageFormatException ) { }
      catch ( ReflectionTypeLoadException ) { }
      catch ( OutOfMemoryException )
      {

        Logger.Instance.Log(
            LogMsgTypes.Error,
            "PVM",
            "OutofMemoryException in populating plugins-assembly-" + assemblyFilePath );
      }
      catch ( Exception ex )
      {
        Logger.Instance.Log(
           LogMsgTypes.Error,
           "PVM",
           "Exception in populating plugins-assembly-" + assemblyFilePath + ex.Message );
      }
      return null;
    }

    public interface IFPMultiMeta
    {
      uint[] MID { get; }
    }

    /// <summary>
    /// Carries the target aggregate and the file path in one object, because
    /// ParameterizedThreadStart passes a single object argument to the thread.
    /// </summary>
    private class PluginPopulateInput
    {

      public AggregateCatalog AgrCatalog
      {
        get { return m_agrCatalog; }
        private set { m_agrCatalog = value; }
      }

      public string AssemblyPath
      {
        get { return m_assemblyPath; }
        private set { m_assemblyPath = value; }
      }
      private AggregateCatalog m_agrCatalog;
      private string m_assemblyPath;
      public PluginPopulateInput( AggregateCatalog agrCatalog, string assemblyPath )
      {
        this.AgrCatalog = agrCatalog;
        this.AssemblyPath = assemblyPath;
      }

    }

    public virtual void UnloadPlugins()
    {
      if ( m_container != null )
        m_container.Dispose();
    }

  }
}
