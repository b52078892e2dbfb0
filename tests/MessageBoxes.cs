using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace QUADATIA.Tests
{
    /// <summary>
    /// Answers the message boxes the code under test shows on this thread, and keeps their texts.
    /// </summary>
    sealed class MessageBoxes : IDisposable
    {
        readonly Timer timer = new Timer { Interval = 30 };
        public readonly List<string> Texts = new List<string>();

        public MessageBoxes(DialogResult answer = DialogResult.OK)
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToArray())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Texts.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    f.DialogResult = answer;
                    f.Close();
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
