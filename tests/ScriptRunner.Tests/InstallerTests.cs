namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.Collections;
    using System.Configuration.Install;
    using System.IO;
    using System.Windows.Forms;
    using Ionic.Zip;
    using Quest.ZendeRel.ScriptRunner.Properties;
    using Xunit;

    public class InstallerTests
    {
        /// <summary>
        /// The password the packaged Scripts.zip opens with.
        /// </summary>
        const String PackagePassword = "ScriptRunner";

        private static String NewServicePath()
        {
            // A fresh random temp folder each call, so tests never share an install location.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "Runner", "ScriptRunner.exe");
        }

        private static ProjectInstaller NewInstaller(Program program)
        {
            ProjectInstaller installer = new ProjectInstaller(program);
            // A context without arguments. The tests supply their values through the dialogs.
            installer.Context = new InstallContext(null, new String[0]);
            return installer;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BeforeInstallCopiesServiceWithConfigAndManifest(Boolean folderExisted)
        {
            Program program = new Program(new String[] { "-service", "install" });
            ProjectInstaller installer = NewInstaller(program);
            Hashtable savedState = new Hashtable();
            String path = NewServicePath();
            if (folderExisted)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            // The setup form comes first and takes the install path; the password form follows.
            var dialogs = Dialogs.Answer(() => installer.OnProjectBeforeInstall(savedState),
                Dialogs.Fill("ServicePath", path, DialogResult.OK),
                Dialogs.Fill("Password", PackagePassword, DialogResult.OK));

            Assert.IsType<ServiceSetupForm>(dialogs[0]);
            Assert.IsType<PasswordForm>(dialogs[1]);
            Assert.Equal(path, program.settings.ServicePath);
            // assemblypath is the path that gets registered, so it must follow the chosen path.
            Assert.Equal(path, installer.Context.Parameters["assemblypath"]);
            // The exe is copied byte for byte, and config and manifest are written from resources.
            Assert.Equal(File.ReadAllBytes(ProductFolder.ExecuteFile), File.ReadAllBytes(path));
            Assert.Equal(Resources.app_config, File.ReadAllText(path + ".config"));
            Assert.Equal(Resources.Service_exe_manifest, File.ReadAllText(path + ".manifest"));
            // A rollback removes the folder only when the install created it.
            Assert.Equal(!folderExisted, (bool)savedState["create_directory"]);
        }

        [Fact]
        public void CancelledSetupOrPasswordStopsTheInstall()
        {
            ProjectInstaller installer = NewInstaller(new Program(new String[0]));

            Exception setup = null;
            // Cancel on the first dialog must raise the user-cancel error before any password
            // prompt.
            Dialogs.Answer(() => setup = Record.Exception(() => installer.OnProjectBeforeInstall(new Hashtable())), form => DialogResult.Cancel);
            Exception password = null;
            // Cancel on the password prompt must raise the same error.
            Dialogs.Answer(() => password = Record.Exception(() => installer.OnProjectBeforeInstall(new Hashtable())),
                Dialogs.Fill("ServicePath", NewServicePath(), DialogResult.OK), form => DialogResult.Cancel);

            Assert.Equal(Resources.Err_Cancel_Setup_By_User, setup.Message);
            Assert.Equal(Resources.Err_Cancel_Setup_By_User, password.Message);
        }

        [Fact]
        public void PackageOpensOnlyWithItsPassword()
        {
            Program program = new Program(new String[0]);
            String folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            // ReadPassword accepts any text; only TestPassword checks it.
            Dialogs.Answer(() => Assert.True(program.ReadPassword()), Dialogs.Fill("Password", "wrong", DialogResult.OK));
            Assert.Throws<BadPasswordException>(() => program.TestPassword());

            Dialogs.Answer(() => Assert.True(program.ReadPassword()), Dialogs.Fill("Password", PackagePassword, DialogResult.OK));
            program.TestPassword();
            // Extraction must unpack Script.ps1, whose text mentions Script.log.
            program.ExtractScripts(folder);

            Assert.Contains("Script.log", File.ReadAllText(Path.Combine(folder, "Script.ps1")));
        }

        [Fact]
        public void AfterUninstallRemovesServiceFolder()
        {
            Program program = new Program(new String[] { "-service", "uninstall" });
            program.settings.ServicePath = NewServicePath();
            Directory.CreateDirectory(program.settings.ScriptsPath);

            // Uninstall deletes the whole folder holding the exe, not just Scripts.
            NewInstaller(program).OnProjectAfterUninstall(new Hashtable());

            Assert.False(Directory.Exists(Path.GetDirectoryName(program.settings.ServicePath)));
        }

        [Fact]
        public void RollbackRemovesOnlyWhatInstallCreated()
        {
            Program program = new Program(new String[0]);
            // Default settings point at the tested exe, so this is the Scripts folder beside it.
            Directory.CreateDirectory(program.settings.ScriptsPath);
            ProjectInstaller installer = NewInstaller(program);

            // Without "create_directory" in the saved state, the rollback leaves the folder in
            // place.
            installer.OnProjectAfterRollback(new Hashtable());
            Assert.True(Directory.Exists(program.settings.ScriptsPath));

            installer.OnProjectAfterRollback(new Hashtable { { "create_directory", true } });
            Assert.False(Directory.Exists(program.settings.ScriptsPath));
            // Even with the flag, the exe beside the folder survives.
            Assert.True(File.Exists(ProductFolder.ExecuteFile));
        }
    }
}
