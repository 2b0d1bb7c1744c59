namespace Quest.ZendeRel.ScriptRunner.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    // Answers the dialogs that an action opens, in their order, as a user would; one more than expected is cancelled.
    internal static class Dialogs
    {
        public static List<Form> Answer(Action action, params Func<Form, DialogResult>[] answers)
        {
            List<Form> answered = new List<Form>();
            using (Timer timer = new Timer())
            {
                // The Windows Forms timer ticks inside a modal dialog's message loop, which lets
                // it answer while action blocks in ShowDialog.
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    // The newest visible unanswered form is the one just shown. Each form is
                    // answered once.
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && !answered.Contains(f));
                    if (form != null)
                    {
                        answered.Add(form);
                        // Setting DialogResult closes a modal form.
                        form.DialogResult = answered.Count <= answers.Length ? answers[answered.Count - 1](form) : DialogResult.Cancel;
                    }
                };
                timer.Start();
                action();
            }
            return answered;
        }

        public static Func<Form, DialogResult> Fill(String field, String text, DialogResult result)
        {
            return form =>
            {
                // Searches child controls by Name and throws when none matches.
                form.Controls.Find(field, true)[0].Text = text;
                return result;
            };
        }
    }
}
