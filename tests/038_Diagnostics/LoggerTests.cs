using System;
using System.IO;
using obviro.mm.avt.Diagnostics.Logging;
using Xunit;

namespace QACT.Tests.Diagnostics
{
    public class LoggerTests
    {
        [Fact]
        public void LogWritesToTheFileOfTheOneInitializationAndRefusesASecond()
        {
            // The logger is one per process: the programs' own tests (039) may have set it up
            // already, so the first call here may be refused too.
            string folder = Path.Combine(Path.GetTempPath(), "qact-log-" + Guid.NewGuid().ToString("N"));
            ILogger logger = Logger.Instance;
            logger.InitializeLogger(folder, "test", LogLevels.Verbose);

            Assert.False(logger.InitializeLogger(folder, "test", LogLevels.Debug));

            string message = "plain message " + Guid.NewGuid().ToString("N");
            logger.Log(LogMsgTypes.Information, "Tag1", message);

            Assert.Contains(message, File.ReadAllText(logger.LogFilePath));
        }
    }
}
