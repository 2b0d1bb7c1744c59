namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.Windows.Forms;
    using Quest.ZendeRel.ScriptRunner.Properties;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void WithoutCommandShowsUsageBox()
        {
            // With no arguments only the usage box opens, titled with the product name.
            var dialogs = Dialogs.Answer(() => Program.Main(new String[0]), form => DialogResult.OK);

            Assert.Single(dialogs);
            Assert.Equal("MessageBoxForm", dialogs[0].GetType().Name);
            Assert.Equal(VersionInfo.Version.ProductName, dialogs[0].Text);
        }

        [Fact]
        public void ServiceCommandsRunTheirJobWithoutUsage()
        {
            // None of these commands opens a dialog, even though no service named ScriptRunnerTest
            // exists.
            foreach (String word in new String[] { "stop", "pause", "continue", "install", "uninstall" })
            {
                Assert.Empty(Dialogs.Answer(() => Program.Main(new String[] { "-service", word, "-name", "ScriptRunnerTest" })));
            }

            // There is no such service to start: start says so.
            var dialogs = Dialogs.Answer(() => Program.Main(new String[] { "-service", "start", "-name", "ScriptRunnerTest" }), form => DialogResult.OK);
            // Exactly one box opens, titled with the error caption.
            Assert.Equal(Resources.Error, Assert.Single(dialogs).Text);
        }
    }
}
