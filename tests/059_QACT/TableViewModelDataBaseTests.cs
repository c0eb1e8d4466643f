/*
 * Loads the table view database from the view assembly by reflection and wires its events to
 * lambdas, so that names and secondary indices come from the test. It then expands one table node
 * and one device node, and checks that RefreshView keeps the module nodes that the expansion
 * created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using com.obviro.mm.avt.qact.QACTSessionManagerNS;
using com.obviro.mm.avt.qact.QACTSessionManagerNS.ACDBFileManagerNS;
using obviro.mm.avt.GenericControls.PanelView.ViewModels;
using QACT.QACTView;
using Xunit;

namespace QACT.Tests.QACTLib
{
    public class TableViewModelDataBaseTests
    {
        // Module 70518 is hidden only while table 24 or 47 is loaded; here neither is.
        [Fact]
        public void ARefreshKeepsTheModuleNodesThatExpandingShowed()
        {
            XmlDocument doc = new XmlDocument();
            // One table whose single primary index is dev_id, so a table node's children are
            // devices and a device's children are modules.
            doc.LoadXml("<TABLE ID=\"0x1E\" name=\"MODULES\"><INDEX name=\"dev_id\" seq=\"0\" primaryIndex=\"true\"/><INDEX name=\"module_type\" seq=\"1\"/></TABLE>");
            List<CalDataTable> tables = new List<CalDataTable> { new CalDataTable(new TableDefinition(doc.DocumentElement), new List<PrimaryIndices> { new PrimaryIndices(7u) }) };
            Type type = typeof(GETINDEXNAME).Assembly.GetType("QACT_v3.QACTView.TableViewModelDataBase");
            object layout = Activator.CreateInstance(typeof(GETINDEXNAME).Assembly.GetType("QACT.QACTView.DatabaseViewLayoutInfo"), tables);
            object db = Activator.CreateInstance(type, layout, false, false);
            // Index names come back as the value's decimal text, and no name lookup can fail.
            type.GetEvent("GetIndexName").AddEventHandler(db, new GETINDEXNAME((index, value) => value.ToString()));
            type.GetEvent("GetSecondaryIndices").AddEventHandler(db, new GETSECONDAYINDICES((uint tblID, PrimaryIndices primary, ref List<SecondaryIndices> list) =>
            {
                // Every device lists two modules, 70518 and 5, each given only a module ID.
                list = new List<SecondaryIndices> { new SecondaryIndices(70518u), new SecondaryIndices(5u) };
                return true;
            }));
            // No module is marked as advanced-only; the list passed in is left untouched.
            type.GetEvent("GetAdvancedOnlyModules").AddEventHandler(db, new GETADVANCEDONLYMODULES((uint tblID, Dictionary<TABLE_INDEX, uint> selected, ref List<uint> list) => { }));
            type.GetMethod("Initialize").Invoke(db, new object[] { tables });
            INavigationNodeViewModel table = ((ReadOnlyObservableCollection<INavigationNodeViewModel>)type.GetProperty("TableViewModelsList").GetValue(db))[0];
            // A table node gets its children only when expanded, so the table and then device 7
            // are expanded before the count is taken.
            table.OnExpandedOrCollapsed.Execute(true);
            INavigationNodeViewModel device = table.ChildNodes[0];
            device.OnExpandedOrCollapsed.Execute(true);
            // Both modules are shown, including 70518.
            Assert.Equal(2, device.ChildNodes.Count);

            type.GetMethod("RefreshView").Invoke(db, new object[] { tables, false, false });

            // The same device node object must still hold both children after the refresh, not
            // fewer.
            Assert.Equal(2, device.ChildNodes.Count);
        }
    }
}
