/*
 * Checks that BCProfileManager keeps every profile saved in one session. Two profiles for table 7
 * are saved in a fresh working folder and written with SaveProfiles, then a second manager loads
 * them back. The names return with "_tbID" and the table ID appended, and the last one saved
 * becomes the default.
 */
using System.Collections.Generic;
using System.IO;
using QACT.Tests.SessionManager;
using QACT_v3.Batchcopy;
using Xunit;

namespace QACT.Tests.QACTLib
{
    // The batch copy window's presets, kept in BatchCopyPreSelections under the working folder.
    public class BCProfileManagerTests
    {
        [Fact]
        public void TwoProfilesSavedForANewTableAreBothWrittenAndListed()
        {
            string cwd = Directory.GetCurrentDirectory();
            // The manager works relative to the current directory, so the test moves to an empty
            // folder and the finally block restores the old one even when an assertion fails.
            Directory.SetCurrentDirectory(WorkspaceOpenTests.NewFolder());
            try
            {
                // The nesting goes table ID, then a string key, then a name-to-value map; one
                // entry is enough here.
                var selection = new Dictionary<uint, Dictionary<string, Dictionary<string, string>>>
                {
                    { 7, new Dictionary<string, Dictionary<string, string>> { { "0", new Dictionary<string, string> { { "Handset", "1" } } } } }
                };
                BCProfileManager manager = new BCProfileManager(new List<uint> { 7 });
                // LoadProfiles runs before any save, on a folder that holds no presets yet.
                manager.LoadProfiles();
                manager.SaveProfile("A", selection);
                manager.SaveProfile("B", selection);
                Assert.True(manager.SaveProfiles());

                BCProfileManager reloaded = new BCProfileManager(new List<uint> { 7 });
                Assert.True(reloaded.LoadProfiles());
                List<string> names;
                string defaultName;
                reloaded.GetProfileNames(out names, out defaultName);
                Assert.Equal(new[] { "A_tbID7", "B_tbID7" }, names);
                Assert.Equal("B_tbID7", defaultName);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
