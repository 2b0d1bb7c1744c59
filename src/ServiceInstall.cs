using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Collections;
using System.ServiceProcess;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using Quest.ZendeRel.ScriptRunner.Properties;
using Ionic.Zip;

namespace Quest.ZendeRel.ScriptRunner
{
    internal class InternalInstaller
    {
        public static void Run(Program program)
        {
            if (program.settings.ServiceCommand == ServiceCommand.Uninstall)
            {
                Install(false, program);
            }
            else
            {
                if (ServiceUtils.NeedInstall(program.settings.ServiceName))
                {
                    Install(true, program);
                }
                else
                {                    
                    MessageBox.Show(program.parentWindow, Resources.Err_Service_Already_Install, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Runs the whole install or uninstall as one TransactedInstaller transaction. A failed
        /// Install rolls back every child installer. Any exception that remains is swallowed here,
        /// so the caller never sees a failure; ProjectInstaller.Install has already shown its
        /// message.
        /// </summary>
        private static void Install(bool install, Program program)
        {
            TransactedInstaller ti = new TransactedInstaller();

            try
            {
                ProjectInstaller mi = new ProjectInstaller(program);
                ti.Installers.Add(mi);

                // Drops the executable path, so only the real switches become context parameters.
                // No log file path is passed to InstallContext.
                String[] args = Utils.Array_Skip(Environment.GetCommandLineArgs(), 1);
                ti.Context = new InstallContext(null, args);
                if (install)
                {
                    ti.Install(new Hashtable());
                }
                else
                {
                    ti.Uninstall(null);
                }
            }
            catch
            {
            }
        }        
    }

    internal class ProjectInstaller : System.Configuration.Install.Installer
    {
        const string cAssemblypath = "assemblypath";

        #region components

        private Program program;
        private ProjectBeforeInstaller projectBeforeInstaller1;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;
        private EventLogInstaller eventLogInstaller1;
        private ProjectAfterInstaller projectAfterInstaller1;

        #endregion

        #region properties

        private ScriptRunnerParameters settings
        {
            get { return program.settings; }
        }
        private IWin32Window parentWindow
        {
            get { return program.parentWindow; }
        }

        #endregion
        #region constructor

        /// <summary>
        /// Child order matters. Install runs the children first to last, while Rollback and
        /// Uninstall run them last to first. The before-step therefore copies files before the
        /// service is registered, and the after-step runs once the service and event source exist.
        /// During rollback and uninstall, the after-step's handlers run first and the before-step's
        /// handlers run last.
        /// </summary>
        public ProjectInstaller(Program program)
        {
            this.program = program;

            this.projectBeforeInstaller1 = new ProjectBeforeInstaller();
            this.Installers.Add(this.projectBeforeInstaller1);

            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.Installers.Add(this.serviceProcessInstaller1);

            this.serviceInstaller1 = new ServiceInstaller();
            this.Installers.Add(this.serviceInstaller1);

            // ServiceInstaller carries its own EventLogInstaller. It is lifted out to sit between
            // the service installer and the after-step, so it runs in the same ordered sequence as
            // the other children.
            foreach (Installer sItem in this.serviceInstaller1.Installers)
            {
                if (sItem is EventLogInstaller)
                {
                    eventLogInstaller1 = sItem as EventLogInstaller;                    
                    break;
                }
            }
            
            if (this.eventLogInstaller1 != null)
            {
                this.serviceInstaller1.Installers.Remove(this.eventLogInstaller1);
                this.Installers.Add(this.eventLogInstaller1);
            }

            this.projectAfterInstaller1 = new ProjectAfterInstaller();
            this.Installers.Add(this.projectAfterInstaller1);

            InitData();
        }

        private void InitData()
        {
            this.serviceProcessInstaller1.Account = settings.ServiceAccount;
            this.serviceProcessInstaller1.Username = settings.ServiceUserName;
            this.serviceProcessInstaller1.Password = settings.ServicePassword;

            this.serviceInstaller1.ServiceName = settings.ServiceName;
            this.serviceInstaller1.StartType = settings.ServiceStartType;
            this.serviceInstaller1.Description = settings.ServiceDescription;
            this.serviceInstaller1.DisplayName = settings.ServiceDisplayName;
        }

        /// <summary>
        /// Cancelling the dialog or the password prompt throws, which makes the transaction roll
        /// back. The edited settings replace the program's copy and are pushed into the
        /// sub-installers again, because those already copied the old values in the constructor.
        /// </summary>
        private void InitSetupData()
        {           
            using (ServiceSetupForm form = new ServiceSetupForm(settings))
            {
                if (form.ShowDialog(parentWindow) != DialogResult.OK)
                {
                    throw new Exception(Resources.Err_Cancel_Setup_By_User);
                }
                else
                {
                    program.settings = (ScriptRunnerParameters)form.GetData().Clone();
                    InitData();
                }
            }

            if (!program.ReadPassword())
            {
                throw new Exception(Resources.Err_Cancel_Setup_By_User);
            }
            program.TestPassword();            
        }
        #endregion

        #region install

        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        //Event to install.
        public override void Install(IDictionary savedState)
        {
            try
            {
                base.Install(savedState);
            }
            catch (Exception ex)
            {
                MessageBox.Show(program.parentWindow, ex.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw;
            }
        }

        public void OnProjectBeforeInstall(IDictionary savedState)
        {
            try
            {
                InitSetupData();
                // When the target path is this executable itself (case-insensitive), nothing is
                // copied and the service runs in place. RemoveDirectory uses the same test.
                if (!String.Equals(settings.ServicePath, ProductFolder.ExecuteFile, StringComparison.CurrentCultureIgnoreCase))
                {
                    //check or create destination folder
                    try
                    {
                        // Stores true only when CheckOrCreateDirectory reports true. Rollback
                        // deletes the folder only when this flag is true.
                        savedState["create_directory"] = IOUtils.CheckOrCreateDirectory(Path.GetDirectoryName(settings.ServicePath));
                    }
                    catch (Exception ex)
                    {
                        String message = String.Format(Resources.Err_Create_Destination_Folder, Path.GetDirectoryName(settings.ServicePath));
                        message += " " + ex.Message;

                        throw new Exception(message);
                    }

                    try
                    {
                        // File.Copy does not overwrite, so an existing file at the target aborts
                        // the install.
                        System.IO.File.Copy(ProductFolder.ExecuteFile, settings.ServicePath);
                        savedState["copy_service"] = true;
                    }
                    catch (Exception ex)
                    {
                        String message = String.Format(Resources.Err_Copy_File, settings.ServicePath);
                        message += " " + ex.Message;

                        throw new Exception(message);
                    }

                    CreateConfigFile(savedState);

                    try
                    {
                        String strSub = (String)program.resmgr.GetObject("Service.exe.manifest");
                        System.IO.File.WriteAllText(settings.ServicePath + ".manifest", strSub);
                        savedState["copy_manifest"] = true;
                    }
                    catch (Exception ex)
                    {
                        String message = String.Format(Resources.Err_Copy_File, settings.ServicePath + ".manifest");
                        message += " " + ex.Message;

                        throw new Exception(message);
                    }
                }
            }
            finally
            {
                // ServiceInstaller registers the binary found under "assemblypath", so this must
                // point at the copied executable before the service installer runs. It is set in
                // finally, so it holds whether or not the steps above succeed.
                this.Context.Parameters[cAssemblypath] = settings.ServicePath;
            }
        }

        private void CreateConfigFile(IDictionary savedState)
        {
            try
            {
                String posh_version = (String)program.resmgr.GetObject("ServicePowerShellVersion");
                String fname = "app.config";

                //Check for the -version option
                bool Next = false;
                foreach (String arg in Environment.GetCommandLineArgs())
                {
                    String line = arg.ToLower().Trim();

                    if (Next && !String.IsNullOrEmpty(line))
                    {
                        posh_version = line;
                        break;
                    }

                    if (line == "-version" || line == "/version")
                    {
                        Next = true;
                    }
                }

                if (posh_version == "2.0")
                {
                    fname = "Posh2.config";
                }

                // The config is named after the executable. For example, C:\S\svc.exe gets
                // C:\S\svc.exe.config.
                System.IO.File.WriteAllText(String.Format("{0}.config", settings.ServicePath), (String)program.resmgr.GetObject(fname));
                savedState["copy_config"] = true;
            }
            catch (Exception ex)
            {
                String message = String.Format(Resources.Err_Copy_File, settings.ServicePath + ".config");
                message += " " + ex.Message;

                throw new Exception(message);
            }
        }

        /// <summary>
        /// Runs after the service is registered. Each failure is rethrown with a localized prefix
        /// so that the transaction rolls back.
        /// </summary>
        public void OnProjectAfterInstall(IDictionary savedState)
        {
            try
            {
                ChangeServicePath();
            }
            catch (Exception ex)
            {
                String message = Resources.Err_Correct_Service_Settings + " " + ex.Message;

                throw new Exception(message);
            }

            try
            {
                program.ExtractScripts(settings.ScriptsPath);
            }
            catch (Exception ex)
            {
                String message = String.Format(Resources.Err_Extract_Scripts, settings.ScriptsPath);
                message += " " + ex.Message;

                throw new Exception(message);
            }

            try
            {
                ApplyDirectorySecurity();
            }
            catch (Exception ex)
            {
                String message = Resources.Err_ApplyDirectory_Security + " " + ex.Message;
                throw new Exception(message);
            }
            // Set only after the ACL change succeeds, so rollback restores security only when it
            // was changed.
            savedState["change_directory_security"] = true;

            try
            {
                ServiceUtils.StartService(settings.ServiceName, new string[0]);
            }
            catch (Exception ex)
            {
                String message = Resources.Err_Start_Service + " " + ex.Message;
                throw new Exception(message);
            }
        }

        /// <summary>
        /// ServiceInstaller registers only the executable path. This rewrites it as a quoted path
        /// followed by the quoted ServiceExec argument, for example "C:\S\svc.exe"
        /// "&lt;ServiceExec&gt;". OnProjectBeforeUninstall splits that form back apart.
        /// </summary>
        private void ChangeServicePath()
        {
            String servicePath = String.Format("\"{0}\" \"{1}\"", this.Context.Parameters[cAssemblypath], ScriptRunnerParameters.ArgName.ServiceExec);
            ServiceUtils.ChangeServicePath(settings.ServiceName, servicePath);
        } 

        /// <summary>
        /// Breaks inheritance without copying the inherited rules, so the folder keeps only its
        /// explicit rules plus full control for the service account. The rights are inherited by
        /// subfolders and files.
        /// </summary>
        private void ApplyDirectorySecurity()
        {
            DirectoryInfo destinationDirectory = new DirectoryInfo(Path.GetDirectoryName(settings.ServicePath));

            DirectorySecurity ds = destinationDirectory.GetAccessControl();
            ds.SetAccessRuleProtection(true, false);

            IdentityReference identity = null;
            switch (settings.ServiceAccount)
            {
                case ServiceAccount.NetworkService:
                    identity = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
                    break;
                case ServiceAccount.LocalService:
                    identity = new SecurityIdentifier(WellKnownSidType.LocalServiceSid, null);
                    break;
                case ServiceAccount.LocalSystem:
                    identity = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
                    break;
                case ServiceAccount.User:
                    identity = new NTAccount(settings.ServiceUserName);
                    break;
            }

            FileSystemAccessRule far = new FileSystemAccessRule(identity,
                                                               FileSystemRights.FullControl,
                                                               InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                                               PropagationFlags.None,
                                                               AccessControlType.Allow);
            ds.AddAccessRule(far);
            destinationDirectory.SetAccessControl(ds);
        }

        #endregion

        #region rollback
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        /// <summary>
        /// Runs before OnProjectAfterRollback, because rollback goes last to first. Regaining
        /// access first lets the folder be deleted afterwards.
        /// </summary>
        public void OnProjectBeforeRollback(IDictionary savedState)
        {
            if (savedState.Contains("change_directory_security") && (bool)savedState["change_directory_security"])
            {
                RestoreDirectorySecurity();
            }
        }

        public void OnProjectAfterRollback(IDictionary savedState)
        {
            if (savedState.Contains("create_directory") && (bool)savedState["create_directory"])
            {
                RemoveDirectory();
            }
        }

        #endregion

        #region uninstall
        // Event to uninstall
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
        }

        /// <summary>
        /// Reads the installed path back from the service configuration instead of trusting the
        /// settings. For example, "\"C:\S\svc.exe\" \"arg\"" splits into C:\S\svc.exe and arg, and
        /// the first part is kept. A path with no quotes stays whole.
        /// </summary>
        public void OnProjectBeforeUninstall(IDictionary savedState)
        {
            String servicePath = ServiceUtils.GetServicePath(settings.ServiceName);

            String[] sep = new String[] { "\" \"", "\"" };
            String[] args = servicePath.Split(sep, StringSplitOptions.RemoveEmptyEntries);
            if (args.Length > 0)
            {
                settings.ServicePath = args[0];
            }            

            // Must run before RemoveDirectory, which runs later in the reverse uninstall order.
            RestoreDirectorySecurity();
        }

        public void OnProjectAfterUninstall(IDictionary savedState)
        {
            RemoveDirectory();
        }

        /// <summary>
        /// When the service was copied elsewhere, the parent of the scripts folder is deleted. When
        /// it runs in place, only the scripts folder is deleted. All errors are ignored.
        /// </summary>
        private void RemoveDirectory()
        {
            try
            {
                String scriptfolder = settings.ScriptsPath;
                if (!String.Equals(settings.ServicePath, ProductFolder.ExecuteFile, StringComparison.CurrentCultureIgnoreCase))
                {
                    scriptfolder = Path.GetDirectoryName(settings.ScriptsPath);                    
                }
                var di = DirectoryInfoExtension.CreateDirectoryInfo(scriptfolder);
                di.DeleteEx(true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Gives the current user's token owner full control, so the installing account can delete
        /// the folder that ApplyDirectorySecurity protected. Inheritance stays disabled.
        /// </summary>
        private void RestoreDirectorySecurity()
        {
            DirectoryInfo destinationDirectory = new DirectoryInfo(Path.GetDirectoryName(settings.ServicePath));
            DirectorySecurity ds = destinationDirectory.GetAccessControl();

            IdentityReference identity = WindowsIdentity.GetCurrent().Owner;

            FileSystemAccessRule far = new FileSystemAccessRule(identity,
                                                               FileSystemRights.FullControl, 
                                                               InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, 
                                                               PropagationFlags.None, 
                                                               AccessControlType.Allow);
            ds.AddAccessRule(far);
            destinationDirectory.SetAccessControl(ds);
        }
        #endregion
    }

    /// <summary>
    /// Must be the first child. Its Install runs the pre-install work, while its Rollback and
    /// Uninstall run last, after every other child has been undone.
    /// </summary>
    internal class ProjectBeforeInstaller : System.Configuration.Install.Installer
    {
        public override void Install(IDictionary savedState)
        {
            try
            {
                ProjectInstaller Parent = this.Parent as ProjectInstaller;
                if (Parent != null)
                {
                    Parent.OnProjectBeforeInstall(savedState);
                }
            }
            finally 
            {
                base.Install(savedState);
            }
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);

            ProjectInstaller Parent = this.Parent as ProjectInstaller;
            if (Parent != null)
            {
                Parent.OnProjectAfterRollback(savedState);
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            ProjectInstaller Parent = this.Parent as ProjectInstaller;
            if (Parent != null)
            {
                Parent.OnProjectAfterUninstall(savedState);
            }
        }
    }

    /// <summary>
    /// Must be the last child. Its Install runs after the service exists, and its Rollback and
    /// Uninstall run first.
    /// </summary>
    internal class ProjectAfterInstaller : System.Configuration.Install.Installer
    {
        public override void Install(IDictionary savedState)
        {
            try
            {
                ProjectInstaller Parent = this.Parent as ProjectInstaller;
                if (Parent != null)
                {
                    Parent.OnProjectAfterInstall(savedState);
                }                
            }
            finally 
            {
                base.Install(savedState);
            }
        }

        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);

            ProjectInstaller Parent = this.Parent as ProjectInstaller;
            if (Parent != null)
            {
                Parent.OnProjectBeforeRollback(savedState);
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            ProjectInstaller Parent = this.Parent as ProjectInstaller;
            if (Parent != null)
            {
                Parent.OnProjectBeforeUninstall(savedState);
            }
        }
    }

    internal class ServiceUtils
    {
        /// <summary>
        /// Returns false whenever the service can be queried, whether running or not. Only an
        /// exception while creating the controller or reading Status leaves true, as for a service
        /// name that is not installed.
        /// </summary>
        public static bool NeedInstall(string serviceName)
        {
            bool rc = true;

            try
            {
                ServiceController sc = new ServiceController(serviceName);

                if (sc.Status == ServiceControllerStatus.Running)
                {
                    rc = false;
                }

                rc = false;
            }
            catch
            {
            }

            return rc;
        }

        public static IntPtr OpenSCManager(Int32 serviceControlManagerAccess)
        {
            IntPtr databaseHandle = NativeMethods.OpenSCManager(null, null, serviceControlManagerAccess);

            if (databaseHandle == IntPtr.Zero)
            {
                throw new Win32Exception();
            }

            return databaseHandle;
        }

        public static IntPtr OpenService(IntPtr databaseHandle, string serviceName, Int32 serviceAccess)
        {
            IntPtr serviceHandle = NativeMethods.OpenService(databaseHandle, serviceName, serviceAccess);

            if (serviceHandle == IntPtr.Zero)
            {
                throw new Win32Exception();
            }

            return serviceHandle;
        }

        /// <summary>
        /// Only a Stopped service is started, so any other state is left alone.
        /// </summary>
        public static void StartService(string serviceName, string[] args)
        {            
            using (var sc = new ServiceController(serviceName))
            {
                if (sc.Status == ServiceControllerStatus.Stopped)
                {
                    sc.Start(args);
                    WaitServiceStatus(sc, ServiceControllerStatus.Running);                                            
                }
            }
        }

        public static void StopService(string serviceName)
        {
            try
            {
                using (var sc = new ServiceController(serviceName))
                {
                    if (sc.Status != ServiceControllerStatus.Stopped)
                    {
                        sc.Stop();
                        WaitServiceStatus(sc, ServiceControllerStatus.Stopped);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Polls at most 100 times at 100 ms, which is about 10 seconds. On timeout it returns
        /// silently, without reporting that the status was not reached.
        /// </summary>
        public static void WaitServiceStatus(ServiceController sc, ServiceControllerStatus status)
        {
            Int32 wait = 100;
            sc.Refresh();
            while ((sc.Status != status) && (wait > 0))
            {
                Thread.Sleep(100);
                sc.Refresh();
                wait--;
            }
        } 
        public static void ChangeServicePath(string serviceName, string servicePath)
        {
            IntPtr scmHandle = ServiceUtils.OpenSCManager(NativeMethods.SC_MANAGER_ALL_ACCESS);
            IntPtr serviceHandle = IntPtr.Zero;
            try
            {
                serviceHandle = ServiceUtils.OpenService(scmHandle, serviceName, NativeMethods.SERVICE_CHANGE_CONFIG);
                // SERVICE_NO_CHANGE leaves the type, start type and error control unchanged. A
                // null string or pointer leaves the matching setting unchanged, so only the binary
                // path is replaced.
                Boolean rc = NativeMethods.ChangeServiceConfig(serviceHandle, 
                                                               NativeMethods.SERVICE_NO_CHANGE,
                                                               NativeMethods.SERVICE_NO_CHANGE,
                                                               NativeMethods.SERVICE_NO_CHANGE,
                                                               servicePath,  
                                                               null, 
                                                               IntPtr.Zero,
                                                               null, 
                                                               null, 
                                                               null,
                                                               null);
                if (!rc)
                {
                    throw new Win32Exception();
                }
            }
            finally
            {
                if (serviceHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseServiceHandle(serviceHandle);
                }
                NativeMethods.CloseServiceHandle(scmHandle);
            }
        }

        public static String GetServicePath(string serviceName)
        {
            String servicePath = null;
            IntPtr scmHandle = ServiceUtils.OpenSCManager(NativeMethods.SC_MANAGER_ALL_ACCESS);
            IntPtr serviceHandle = IntPtr.Zero;
            IntPtr serviceConfigPtr = IntPtr.Zero;

            try
            {
                serviceHandle = ServiceUtils.OpenService(scmHandle, serviceName, NativeMethods.SERVICE_QUERY_CONFIG);

                int bytesNeeded = 0;
                // The first call passes no buffer and is expected to fail with
                // ERROR_INSUFFICIENT_BUFFER while reporting the needed size. Any other error
                // aborts.
                NativeMethods.QueryServiceConfig(serviceHandle, IntPtr.Zero, 0, out bytesNeeded);

                int lastWin32Error = Marshal.GetLastWin32Error();
                if (lastWin32Error != NativeMethods.ERROR_INSUFFICIENT_BUFFER)
                {
                    throw new Win32Exception();
                }

                serviceConfigPtr = Marshal.AllocHGlobal(bytesNeeded);

                if (!NativeMethods.QueryServiceConfig(serviceHandle, serviceConfigPtr, bytesNeeded, out bytesNeeded))
                {
                    throw new Win32Exception();
                }

                NativeMethods.QUERY_SERVICE_CONFIG serviceConfig = new NativeMethods.QUERY_SERVICE_CONFIG();
                // The string fields point into the same buffer, so they are copied out before the
                // buffer is freed in finally.
                Marshal.PtrToStructure(serviceConfigPtr, serviceConfig);

                servicePath = serviceConfig.lpBinaryPathName;
            }
            finally
            {
                if (serviceConfigPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(serviceConfigPtr);
                }

                if (serviceHandle != IntPtr.Zero)
                {
                    NativeMethods.CloseServiceHandle(serviceHandle);
                }

                NativeMethods.CloseServiceHandle(scmHandle);
            }

            return servicePath;
        }
    }

    /// <summary>
    /// NativeMethods
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [ComVisible(false)]
    static class NativeMethods
    {
        /// <summary>
        /// Passed as int; -1 is the all-ones value that the service API reads as "no change".
        /// </summary>
        public const int SERVICE_NO_CHANGE = -1;
        public const int SC_MANAGER_ALL_ACCESS = (int)SCManagerAccess.ALL_ACCESS;
        public const int SERVICE_QUERY_CONFIG = (int)ServiceAccess.QUERY_CONFIG;
        public const int SERVICE_CHANGE_CONFIG = (int)ServiceAccess.CHANGE_CONFIG;
        public const int ERROR_INSUFFICIENT_BUFFER = 122;

        /// <summary>
        /// The field order and sizes must match the native QUERY_SERVICE_CONFIG structure. It is a
        /// class so that PtrToStructure fills the instance that is passed in.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class QUERY_SERVICE_CONFIG
        {
            [MarshalAs(UnmanagedType.U4)]
            internal ServiceType dwServiceType;
            [MarshalAs(UnmanagedType.U4)]
            internal ServiceStartMode dwStartType;
            internal int dwErrorControl;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpBinaryPathName;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpLoadOrderGroup;
            internal int dwTagId;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpDependencies;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpServiceStartName;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string lpDisplayName;
        }

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenSCManager(String machineName, String databaseName, Int32 access);

        [DllImport("advapi32.dll", EntryPoint = "OpenService", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr OpenService(IntPtr databaseHandle, String serviceName, Int32 access);        

        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Boolean CloseServiceHandle(IntPtr handle);

        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Boolean QueryServiceConfig(IntPtr serviceHandle, IntPtr query_service_config_ptr, int bufferSize, out int bytesNeeded);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern Boolean ChangeServiceConfig(IntPtr serviceHandle, int serviceType, int startType, int errorControl, String binaryPath, String loadOrderGroup, IntPtr pTagId, String dependencies, String servicesStartName, String password, String displayName);


        [DllImport("advapi32.dll", EntryPoint = "LsaClose", CharSet = CharSet.Unicode)]
        public static extern int LsaClose(IntPtr objectHandle);

        [DllImport("advapi32.dll", EntryPoint = "LsaFreeMemory")]
        public static extern int LsaFreeMemory(IntPtr ptr);

        [DllImport("advapi32.dll", EntryPoint = "LsaNtStatusToWinError", CharSet = CharSet.Unicode)]
        public static extern int LsaNtStatusToWinError(int ntStatus);

        [DllImport("advapi32.dll", EntryPoint = "GetServiceKeyName", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetServiceKeyName(IntPtr SCMHandle,
            string displayName,
            System.Text.StringBuilder shortName,
            ref int shortNameLength);
        [DllImport("advapi32.dll", EntryPoint = "GetServiceDisplayName", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetServiceDisplayName(IntPtr SCMHandle,
            string shortName,
            System.Text.StringBuilder displayName,
            ref int displayNameLength);

        enum SCManagerAccess
        {
            ALL_ACCESS = 0x000F003F,
            GENERIC_ALL = 0x10000000
        }

        enum ServiceAccess
        {
            QUERY_CONFIG = 0x00000001,
            CHANGE_CONFIG = 0x00000002
        }
    }
}
