namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Resources;
    using System.ServiceProcess;
    using System.Windows.Forms;
    using Ionic.Zip;
    using Quest.ZendeRel.ScriptRunner.Properties;

    /// <summary>
    /// Holds the parsed arguments and the package password between the installer's steps.
    /// </summary>
    internal class Program
    {
        public ScriptRunnerParameters settings;
        public IWin32Window parentWindow;
        public ResourceManager resmgr = Resources.ResourceManager;
        /// <summary>
        /// Stays null when no entry in the package is encrypted.
        /// </summary>
        private String password;

        public Program(String[] args)
        {
            settings = new ScriptRunnerParameters(args);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Program program = new Program(args);
            String serviceName = program.settings.ServiceName;

            // "-serviceexec" marks the run started by the service control manager. Every other run
            // is a command or an installer run.
            if (program.settings.ServiceExec)
            {
                ServiceBase.Run(new ScriptRunnerService(program));
                return;
            }

            // Only start reports a failure in a message box. An unknown or missing command shows
            // the usage text.
            switch (program.settings.ServiceCommand)
            {
                case ServiceCommand.Install:
                case ServiceCommand.Uninstall:
                    InternalInstaller.Run(program);
                    break;
                case ServiceCommand.Start:
                    try
                    {
                        ServiceUtils.StartService(serviceName, new string[0]);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(program.parentWindow, Resources.Err_Start_Service + " " + ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
                case ServiceCommand.Stop:
                    ServiceUtils.StopService(serviceName);
                    break;
                case ServiceCommand.Pause:
                    ChangeServiceState(serviceName, true);
                    break;
                case ServiceCommand.Continue:
                    ChangeServiceState(serviceName, false);
                    break;
                default:
                    MessageBox.Show(program.parentWindow, Resources.Usage, VersionInfo.Version.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;
            }
        }

        /// <summary>
        /// Waits until the service reaches the requested state. Any failure, including a missing
        /// service, is ignored.
        /// </summary>
        private static void ChangeServiceState(String serviceName, Boolean pause)
        {
            try
            {
                using (var sc = new ServiceController(serviceName))
                {
                    if (pause)
                    {
                        sc.Pause();
                        ServiceUtils.WaitServiceStatus(sc, ServiceControllerStatus.Paused);
                    }
                    else
                    {
                        sc.Continue();
                        ServiceUtils.WaitServiceStatus(sc, ServiceControllerStatus.Running);
                    }
                }
            }
            catch
            {
            }
        }

        // The package is read from the exe each time it is needed: the installed service runs without DotNetZip.
        private static ZipFile OpenPackage()
        {
            // The resource is copied into memory so the zip can still be read after the resource
            // stream is disposed.
            MemoryStream ms = new MemoryStream();
            using (Stream zip = Assembly.GetExecutingAssembly().GetManifestResourceStream("Scripts.zip"))
            {
                // ReadAllBytes rewinds ms to 0, which ZipFile.Read relies on.
                Utils.ReadAllBytes(zip, ms);
            }
            return ZipFile.Read(ms);
        }

        /// <summary>
        /// False only when the user cancels the prompt. True without asking when nothing is
        /// encrypted. The password is not checked here; TestPassword does that.
        /// </summary>
        public Boolean ReadPassword()
        {
            using (ZipFile package = OpenPackage())
            {
                if (!package.Any(entry => entry.UsesEncryption))
                {
                    return true;
                }
            }

            using (PasswordForm form = new PasswordForm())
            {
                if (form.ShowDialog(parentWindow) != DialogResult.OK)
                {
                    return false;
                }
                password = form.Password;
            }
            return true;
        }

        public void TestPassword()
        {
            using (ZipFile package = OpenPackage())
            {
                // Extracting each encrypted entry to Stream.Null checks the password without
                // writing files. A wrong one throws BadPasswordException.
                foreach (ZipEntry entry in package.Where(e => e.UsesEncryption))
                {
                    entry.ExtractWithPassword(Stream.Null, password);
                }
            }
        }

        public void ExtractScripts(String path)
        {
            // Existing files under path are overwritten. The password is null when ReadPassword
            // found nothing encrypted.
            using (ZipFile package = OpenPackage())
            {
                package.Password = password;
                package.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
            }
        }
    }
}
