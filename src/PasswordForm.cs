namespace Quest.ZendeRel.ScriptRunner
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the package password. The field's Name is what the tests look up to fill it.
    /// </summary>
    internal class PasswordForm : Form
    {
        private TextBox password = new TextBox();

        public PasswordForm()
        {
            // Dialogs.Fill finds the field by this Name, so renaming it breaks the installer
            // tests.
            password.Name = "Password";
            password.UseSystemPasswordChar = true;
            InitDialog(this, "Scripts package", new String[] { "Password:" }, new Control[] { password });
        }

        public String Password
        {
            get { return password.Text; }
        }

        // Lays a dialog out: a label and its field a row, then OK and Cancel.
        public static void InitDialog(Form form, String title, String[] labels, Control[] fields)
        {
            TableLayoutPanel table = new TableLayoutPanel();
            table.AutoSize = true;
            table.ColumnCount = 2;
            table.Padding = new Padding(8);
            // Row i holds labels[i] beside fields[i]. Labels needs at least as many entries as
            // fields, and extra labels are ignored.
            for (int i = 0; i < fields.Length; i++)
            {
                Label label = new Label();
                label.Text = labels[i];
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
                fields[i].Width = 260;
                table.Controls.Add(label, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.AutoSize = true;
            buttons.Anchor = AnchorStyles.Right;
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            // The buttons take the row after the last field, in the field column.
            table.Controls.Add(buttons, 1, fields.Length);

            form.Text = title;
            form.Controls.Add(table);
            // Enter and Esc press OK and Cancel, which close the form with their DialogResult.
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
