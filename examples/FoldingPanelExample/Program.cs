using System;
using System.Windows.Forms;
using MyLibrary.Controls;

namespace FoldingPanelExample
{
    /// <summary>
    /// A form with two folding panels; a click on a panel's close icon takes that panel away.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main()
        {
            Form form = new Form();
            form.Text = "FoldingPanel example";
            // The panel added last is docked first, so the left one goes in after the filling one.
            form.Controls.Add(CreatePanel("Output", form, DockStyle.Fill));
            form.Controls.Add(CreatePanel("Properties", form, DockStyle.Left));
            Application.Run(form);
        }

        private static FoldingPanel CreatePanel(string title, Form form, DockStyle dock)
        {
            FoldingPanel panel = new FoldingPanel(title, form);
            panel.Dock = dock;
            panel.Width = 140;
            TextBox textBox = new TextBox();
            textBox.Dock = DockStyle.Bottom;
            panel.Controls.Add(textBox);
            panel.Closed += delegate { form.Controls.Remove(panel); };
            return panel;
        }
    }
}
