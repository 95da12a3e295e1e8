/*
 * Modal prompt that offers a FundeWeb update. Yes and No close it with DialogResult.Yes or No, and
 * Enter and Esc map to them because the control box is hidden. Callers fill the public lblTexto
 * with the message.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CheckFWHash
{
    public class FrmFDWUpdate : Form
    {
        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox1;
        private Button btnNo;
        private Button btnYes;
        private Button btnInfo;
        public Label lblTexto;

        public FrmFDWUpdate()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the changelog only when DownloadChangeLog reports success. The dialog stays open
        /// either way, since this button has no DialogResult.
        /// </summary>
        private void BtnInfo_Click(object sender, EventArgs e)
        {
            if (GlobalVars.FundeWeb.DownloadChangeLog())
            {
                System.Diagnostics.Process.Start(GlobalVars.FundeWeb.ChangeLog);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.btnNo = new Button();
            this.btnYes = new Button();
            this.btnInfo = new Button();
            this.lblTexto = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::CheckFWHash.Properties.Resources.Help_icon;
            this.pictureBox1.Location = new Point(26, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(71, 70);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(171, 88);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(84, 31);
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(26, 88);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(84, 31);
            this.btnYes.TabIndex = 4;
            this.btnYes.Text = "Sí";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // btnInfo
            // 
            this.btnInfo.Location = new Point(317, 88);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new Size(128, 31);
            this.btnInfo.TabIndex = 6;
            this.btnInfo.Text = "Info versión";
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new EventHandler(this.BtnInfo_Click);
            // 
            // lblTexto
            // 
            this.lblTexto.AutoEllipsis = true;
            this.lblTexto.Location = new Point(103, 24);
            this.lblTexto.Name = "lblTexto";
            this.lblTexto.Size = new Size(332, 42);
            this.lblTexto.TabIndex = 3;
            // 
            // FrmFDWUpdate
            // 
            this.AcceptButton = this.btnYes;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnNo;
            this.ClientSize = new Size(457, 132);
            this.ControlBox = false;
            this.Controls.Add(this.btnInfo);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.lblTexto);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximumSize = new Size(473, 171);
            this.MinimumSize = new Size(473, 171);
            this.Name = "FrmFDWUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Actualización de FundeWeb encontrada";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
