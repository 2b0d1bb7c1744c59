namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.ServiceProcess;
    using System.Windows.Forms;

    /// <summary>
    /// Installer dialog that edits a copy of the settings. The caller sees the changes only through
    /// GetData's result.
    /// </summary>
    internal class ServiceSetupForm : Form
    {
        private ScriptRunnerParameters data;
        private TextBox serviceName = new TextBox();
        private TextBox serviceDisplayName = new TextBox();
        private TextBox serviceDescription = new TextBox();
        private ComboBox serviceStartType = new ComboBox();
        private ComboBox serviceAccount = new ComboBox();
        private TextBox serviceUserName = new TextBox();
        private TextBox servicePassword = new TextBox();
        private TextBox servicePath = new TextBox();

        public ServiceSetupForm(ScriptRunnerParameters settings)
        {
            // Cloned so a cancelled dialog leaves the caller's settings unchanged.
            data = (ScriptRunnerParameters)settings.Clone();

            serviceName.Text = data.ServiceName;
            serviceDisplayName.Text = data.ServiceDisplayName;
            serviceDescription.Text = data.ServiceDescription;
            serviceStartType.DropDownStyle = ComboBoxStyle.DropDownList;
            // Only these three start modes are offered. Boot and System are for drivers.
            serviceStartType.Items.AddRange(new object[] { ServiceStartMode.Automatic, ServiceStartMode.Manual, ServiceStartMode.Disabled });
            serviceStartType.SelectedItem = data.ServiceStartType;
            serviceAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (ServiceAccount account in Enum.GetValues(typeof(ServiceAccount)))
            {
                serviceAccount.Items.Add(account);
            }
            serviceAccount.SelectedItem = data.ServiceAccount;
            serviceUserName.Text = data.ServiceUserName;
            servicePassword.Text = data.ServicePassword;
            servicePassword.UseSystemPasswordChar = true;
            servicePath.Text = data.ServicePath;
            // Tests fill this field by its Name.
            servicePath.Name = "ServicePath";

            // Label order must match control order, since each label sits beside the control at
            // the same index.
            PasswordForm.InitDialog(this, "ScriptRunner service setup",
                new String[] { "Service name:", "Display name:", "Description:", "Start type:", "Account:", "User name:", "Password:", "Service path:" },
                new Control[] { serviceName, serviceDisplayName, serviceDescription, serviceStartType, serviceAccount, serviceUserName, servicePassword, servicePath });
        }

        /// <summary>
        /// Copies every field back into the clone. The casts rely on both combo boxes having a
        /// selection, which the constructor sets from the data.
        /// </summary>
        public ScriptRunnerParameters GetData()
        {
            data.ServiceName = serviceName.Text;
            data.ServiceDisplayName = serviceDisplayName.Text;
            data.ServiceDescription = serviceDescription.Text;
            data.ServiceStartType = (ServiceStartMode)serviceStartType.SelectedItem;
            data.ServiceAccount = (ServiceAccount)serviceAccount.SelectedItem;
            data.ServiceUserName = serviceUserName.Text;
            data.ServicePassword = servicePassword.Text;
            data.ServicePath = servicePath.Text;
            return data;
        }
    }
}
