/*
 * Plays the user's part for modal windows during UI tests. A WinForms timer ticks every 100 ms on
 * the UI thread, so it also fires while a handler is blocked in ShowDialog. Each tick scans the
 * open forms and answers each visible one once. It relies, through reflection, on private type and
 * field names of the WinForms message box and file dialogs. A dialog needs a path queued in Paths
 * before it opens.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace VELTARA.Tests
{
    /// <summary>
    /// Answers the modal windows a handler opens, as a user would: message boxes are read and
    /// closed, file and folder dialogs are given the next queued path, other forms go to OnForm.
    /// </summary>
    public class Dialogs : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// One entry per file or folder dialog; an empty queue makes Dequeue throw inside the tick.
        /// </summary>
        public readonly Queue<string> Paths = new Queue<string>();
        /// <summary>
        /// Return true once the form is dealt with; false leaves it to be offered again on the next
        /// tick.
        /// </summary>
        public Func<Form, bool> OnForm = f => false;
        /// <summary>
        /// Stops a form from being answered again while it is closing.
        /// </summary>
        private readonly HashSet<Form> handled = new HashSet<Form>();
        private readonly Timer timer = new Timer { Interval = 100 };

        public Dialogs()
        {
            timer.Tick += (s, e) => Answer();
            timer.Start();
        }

        private void Answer()
        {
            // Copied first, because closing a form changes Application.OpenForms during the loop.
            foreach (Form form in new List<Form>(EnumerateForms()))
            {
                if (handled.Contains(form) || !form.Visible)
                {
                    continue;
                }
                string type = form.GetType().Name;
                if (type == "MessageBoxForm")
                {
                    handled.Add(form);
                    Messages.Add((string)Field(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                }
                else if (type == "DialogForm")
                {
                    handled.Add(form);
                    object owner = Field(form, "owner");
                    FolderBrowserDialog folder = owner as FolderBrowserDialog;
                    if (folder != null)
                    {
                        folder.SelectedPath = Paths.Dequeue();
                        form.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        ((ComboBox)Field(owner, "fileNameComboBox")).Text = Paths.Dequeue();
                        ((Button)Field(owner, "openSaveButton")).PerformClick();
                    }
                }
                else if (OnForm(form))
                {
                    handled.Add(form);
                }
            }
        }

        private static IEnumerable<Form> EnumerateForms()
        {
            foreach (Form form in Application.OpenForms)
            {
                yield return form;
            }
        }

        private static object Field(object target, string name)
        {
            // Walks up the base types, because private fields of a base class are not returned for
            // the derived type.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Private);
                if (field != null)
                {
                    return field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
