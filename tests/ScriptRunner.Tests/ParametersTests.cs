namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.IO;
    using Xunit;

    public class ParametersTests
    {
        [Fact]
        public void OptionsTakeEitherCaseAndPrefix()
        {
            // Any case and a "/" or "-" prefix parse alike. The value of -name keeps its case.
            var settings = new ScriptRunnerParameters(new String[] { "/SERVICE", "Uninstall", "-Name", "Runner", "/ServiceExec" });

            Assert.Equal(ServiceCommand.Uninstall, settings.ServiceCommand);
            Assert.Equal("Runner", settings.ServiceName);
            Assert.True(settings.ServiceExec);
        }

        [Fact]
        public void UnknownWordOrNoneIsNoCommandWithDefaults()
        {
            // "restart" names no command, so the command stays None.
            var settings = new ScriptRunnerParameters(new String[] { "-service", "restart" });

            Assert.Equal(ServiceCommand.None, settings.ServiceCommand);
            Assert.Equal(ServiceCommand.None, new ScriptRunnerParameters(new String[] { "-service" }).ServiceCommand);
            // The default name is the exe's file name without its extension.
            Assert.Equal("ScriptRunner", settings.ServiceName);
            Assert.Equal(ProductFolder.ExecuteFile, settings.ServicePath);
        }

        [Fact]
        public void ScriptsPathFollowsServicePath()
        {
            var settings = new ScriptRunnerParameters(new String[0]);
            settings.ServicePath = Path.Combine(Path.GetTempPath(), "Runner", "ScriptRunner.exe");

            // ScriptsPath swaps the exe name for "Scripts" in the same folder.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "Runner", "Scripts"), settings.ScriptsPath);
        }
    }
}
