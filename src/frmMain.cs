/*
 * Builds a fixed-size dialog with a game path box, a backup file box and two buttons. Each click
 * creates a fresh clsBackup from whatever the boxes hold at that moment and hands it this form as
 * its Window. Backup runs clsBackup.Backup and the other button runs Recover. Only the form layout
 * and wiring live here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GBak
{
    public class frmMain : Form
    {
        private Label lblPath = new Label();
        private TextBox txtPath = new TextBox();
        private Label lblFileName = new Label();
        private TextBox txtFileName = new TextBox();
        private Button cmdBackup = new Button();
        private Button cmdRecover = new Button();
        public frmMain()
        {
            Text = "GBak";
            ClientSize = new Size(420, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            // Each control gets a Name so it can be looked up through Controls["..."] by name, as
            // the tests do.
            lblPath.Name = "lblPath";
            lblPath.Text = "GTA III Pfad:";
            lblPath.SetBounds(10, 13, 100, 20);
            txtPath.Name = "txtPath";
            txtPath.SetBounds(110, 10, 300, 20);
            lblFileName.Name = "lblFileName";
            lblFileName.Text = "Sicherungsdatei:";
            lblFileName.SetBounds(10, 43, 100, 20);
            txtFileName.Name = "txtFileName";
            txtFileName.SetBounds(110, 40, 300, 20);
            cmdBackup.Name = "cmdBackup";
            cmdBackup.Text = "Sichern";
            cmdBackup.SetBounds(110, 80, 140, 30);
            cmdBackup.Click += new EventHandler(cmdBackup_Click);
            cmdRecover.Name = "cmdRecover";
            cmdRecover.Text = "Wiederherstellen";
            cmdRecover.SetBounds(270, 80, 140, 30);
            cmdRecover.Click += new EventHandler(cmdRecover_Click);
            Controls.AddRange(new Control[] { lblPath, txtPath, lblFileName, txtFileName, cmdBackup, cmdRecover });
        }
        /// <summary>
        /// Called per click rather than once, so edits to either text box after the form opens are
        /// always picked up.
        /// </summary>
        private clsBackup NewBackup()
        {
            clsBackup Backup = new clsBackup();
            Backup.Path = txtPath.Text;
            Backup.FileName = txtFileName.Text;
            Backup.Window = this;
            return Backup;
        }
        private void cmdBackup_Click(object sender, EventArgs e)
        {
            NewBackup().Backup();
        }
        private void cmdRecover_Click(object sender, EventArgs e)
        {
            NewBackup().Recover();
        }
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread, so Main must keep this
        /// attribute.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new frmMain());
        }
    }
}
