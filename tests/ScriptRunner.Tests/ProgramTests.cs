namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.Windows.Forms;
    using Xunit;

    public class ProgramTests
    {
        [Fact]
        public void WithoutCommandShowsUsageBox()
        {
            var dialogs = Dialogs.Answer(() => Program.Main(new String[0]), form => DialogResult.OK);

            Assert.Single(dialogs);
            Assert.Equal("MessageBoxForm", dialogs[0].GetType().Name);
            Assert.Equal(VersionInfo.Version.ProductName, dialogs[0].Text);
        }

        [Fact]
        public void ServiceCommandsRunTheirJobWithoutUsage()
        {
            foreach (String word in new String[] { "start", "stop", "pause", "continue", "install", "uninstall" })
            {
                Assert.Empty(Dialogs.Answer(() => Program.Main(new String[] { "-service", word, "-name", "ScriptRunnerTest" })));
            }
        }
    }
}
