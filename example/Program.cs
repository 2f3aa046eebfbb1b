/*
 * The example program: one borderless form whose header panel holds a close box, and a button
 * that opens a message dialog over the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Guna.UI2.WinForms;

static class Program
{
    [STAThread]
    static void Main()
    {
        Application.EnableVisualStyles();
        var form = new Form { Text = "Example", ClientSize = new Size(480, 300), FormBorderStyle = FormBorderStyle.None, StartPosition = FormStartPosition.CenterScreen, BackColor = Color.White };
        var blue = Color.FromArgb(94, 148, 255);
        var header = new Guna2Panel { Dock = DockStyle.Top, Height = 40, FillColor = blue };
        header.Controls.Add(new Guna2ControlBox { Dock = DockStyle.Right, FillColor = blue });
        var button = new Guna2Button { Text = "Show a message", Size = new Size(180, 45), Location = new Point(150, 140) };
        button.Click += (s, e) => MessageDialog.Show(form, "Hello from the example.", "Example");
        form.Controls.Add(button);
        form.Controls.Add(header);
        Application.Run(form);
    }
}
