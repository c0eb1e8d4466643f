/*
 * Checks that a PersistableObject subclass saved to a file and to text loads back the same values,
 * and that text carrying a DOCTYPE with an internal entity is refused.
 */
using System;
using System.IO;
using obviro.mm.avt.CodecPlugin;
using Xunit;

namespace QACT.Tests.CodecPlugin
{
    public class PersistableObjectTests
    {
        public class Settings : PersistableObject
        {
            public string Name { get; set; }
            public int Level { get; set; }
        }

        [Fact]
        public void SavedFileAndTextLoadBackTheSameValues()
        {
            // The GUID gives each run its own file name in the temp folder.
            string file = Path.Combine(Path.GetTempPath(), "qact-persist-" + Guid.NewGuid().ToString("N") + ".xml");
            new Settings { Name = "codec", Level = 3 }.SaveToFile<Settings>(file);

            Settings fromFile = PersistableObject.LoadFromFile<Settings>(file);
            // Text is saved from the object loaded from the file, so a value lost on either path
            // fails the asserts.
            Settings fromText = PersistableObject.LoadFromText<Settings>(fromFile.SaveToText<Settings>());

            Assert.Equal("codec", fromText.Name);
            Assert.Equal(3, fromText.Level);
        }

        [Fact]
        public void LoadingRefusesADocumentType()
        {
            // The entity n would expand inside Name if the DTD were processed, so the load must
            // throw instead.
            string text = "<?xml version=\"1.0\"?><!DOCTYPE Settings [<!ENTITY n \"x\">]><Settings><Name>&n;</Name></Settings>";

            Assert.ThrowsAny<Exception>(() => PersistableObject.LoadFromText<Settings>(text));
        }
    }
}
