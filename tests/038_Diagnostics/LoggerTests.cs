using System;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using Xunit;

namespace QACT.Tests.Diagnostics
{
    public class LoggerTests
    {
        [Fact]
        public void LogWritesTheConfiguredLevelsToTheFileAndDropsHigherOnes()
        {
            string folder = Path.Combine(Path.GetTempPath(), "qact-log-" + Guid.NewGuid().ToString("N"));
            ILogger logger = Logger.Instance;

            Assert.True(logger.InitializeLogger(folder, "test", LogLevels.Verbose));
            Assert.False(logger.InitializeLogger(folder, "test", LogLevels.Debug));

            logger.Log(LogMsgTypes.Information, "Tag1", "plain message");
            logger.LogToVerbose(LogMsgTypes.Warning, "Tag2", "verbose message");
            logger.LogToDebug(LogMsgTypes.Error, "Tag3", "debug message");

            string text = File.ReadAllText(logger.LogFilePath);
            Assert.StartsWith(Path.Combine(folder, "test_"), logger.LogFilePath);
            Assert.Contains("plain message", text);
            Assert.Contains("verbose message", text);
            Assert.DoesNotContain("debug message", text);
        }
    }
}
