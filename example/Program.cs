/*
 * Builds a small window with two multiple-base number editors and a label. One editor uses the
 * default base chooser. The other uses the button chooser, with a hexadecimal prefix and padded,
 * suffixed binary. The label shows each editor's value and base, and is refreshed whenever either
 * editor raises ValueChanged or BaseChanged.
 */
using System;
using System.Windows.Forms;
using numberEditors;

namespace example
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Form form = new Form();
            form.Text = "numberEditors";
            form.ClientSize = new System.Drawing.Size(300, 116);

            MultipleBaseNumberEditor combo = new MultipleBaseNumberEditor();
            combo.SetBounds(10, 10, 280, 24);

            MultipleBaseNumberEditor button = new MultipleBaseNumberEditor();
            button.SetBounds(10, 44, 280, 24);
            button.BaseChooserStyle = BaseChooserStyle.Button;
            button.ConfigHexadecimal.DisplayPrefix = true;
            button.ConfigBinary.PadLeft = true;
            button.ConfigBinary.DisplaySuffix = true;

            Label label = new Label();
            label.SetBounds(10, 78, 280, 30);

            EventHandler show = (sender, e) => label.Text = string.Format(
                "Combo: {0} ({1})\r\nButton: {2} ({3})", combo.Value, combo.Base, button.Value, button.Base);
            foreach (MultipleBaseNumberEditor editor in new[] { combo, button })
            {
                editor.ValueChanged += show;
                editor.BaseChanged += show;
            }
            // Called once by hand so the label holds the starting values before either editor
            // raises an event.
            show(null, EventArgs.Empty);

            form.Controls.AddRange(new Control[] { combo, button, label });
            Application.Run(form);
        }
    }
}
