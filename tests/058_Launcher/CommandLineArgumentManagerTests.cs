/*
 * Tests the launcher's command-line parser after the static constructor registers the launcher's
 * two commands. A registered name starts a command, with or without a "-" or "/" prefix. A
 * following plain word is taken as that command's argument. An unregistered name is refused with
 * an error.
 */
using System.Collections.Generic;
using Launcher;
using Xunit;

namespace QACT.Tests.LauncherCommandLine
{
    public class CommandLineArgumentManagerTests
    {
        // The launcher registers its two commands once at start (App.Application_Startup).
        static CommandLineArgumentManagerTests()
        {
            // Registration must come before any parse, or even "help" would be refused like
            // "close" below.
            CommandLineArgumentManager.RegisterCommand(typeof(LoadWorkSpaceCommand));
            CommandLineArgumentManager.RegisterCommand(typeof(HelpCommand));
        }

        [Fact]
        public void HelpIsParsedWithItsOptionalCommandName()
        {
            List<BaseCommand> commands;
            KeyValuePair<short, string>? error;

            // "open" is taken as help's argument, not as a second command.
            Assert.Equal(CLP_RESULT_CODE.SUCCESS, CommandLineArgumentManager.ParseCommandLineArguments(new[] { "help", "open" }, out commands, out error));
            Assert.IsType<HelpCommand>(Assert.Single(commands));

            // The short name "h" also gives a help command.
            Assert.Equal(CLP_RESULT_CODE.SUCCESS, CommandLineArgumentManager.ParseCommandLineArguments(new[] { "h" }, out commands, out error));
            Assert.IsType<HelpCommand>(Assert.Single(commands));
        }

        [Fact]
        public void APrefixedNameStartsItsOwnCommand()
        {
            List<BaseCommand> commands;
            KeyValuePair<short, string>? error;

            // "-help" takes "open" as its argument, and the prefixed "/h" starts a second help
            // command.
            Assert.Equal(CLP_RESULT_CODE.SUCCESS, CommandLineArgumentManager.ParseCommandLineArguments(new[] { "-help", "open", "/h" }, out commands, out error));
            Assert.Equal(2, commands.Count);
            Assert.All(commands, c => Assert.IsType<HelpCommand>(c));
        }

        // "open" builds the launcher's WPF main window while it parses, which Mono can't load, so
        // only the parsing that stops before a command is created is tried here.
        [Fact]
        public void AnUnknownCommandIsRefused()
        {
            List<BaseCommand> commands;
            KeyValuePair<short, string>? error;

            Assert.Equal(CLP_RESULT_CODE.UNKNOWN_COMMAND, CommandLineArgumentManager.ParseCommandLineArguments(new[] { "close", "a.qwsp" }, out commands, out error));
            // Along with UNKNOWN_COMMAND, the error pair carries key -2.
            Assert.Equal(-2, error.Value.Key);
        }
    }
}
