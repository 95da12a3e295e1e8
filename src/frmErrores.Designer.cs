namespace CheckFWHash
{
    partial class frmErrores
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmErrores));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSendLog = new System.Windows.Forms.Button();
            this.cbErrorType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lvErrores = new ListViewDB();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Controls.Add(this.btnSendLog);
            this.panel1.Controls.Add(this.cbErrorType);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1370, 76);
            this.panel1.TabIndex = 0;
            // 
            // btnSendLog
            // 
            this.btnSendLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSendLog.Location = new System.Drawing.Point(976, 21);
            this.btnSendLog.Name = "btnSendLog";
            this.btnSendLog.Size = new System.Drawing.Size(263, 29);
            this.btnSendLog.TabIndex = 4;
            this.btnSendLog.Text = "Enviar a BBDD";
            this.btnSendLog.UseVisualStyleBackColor = true;
            this.btnSendLog.Click += new System.EventHandler(this.btnSendLog_Click);
            // 
            // cbErrorType
            // 
            this.cbErrorType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbErrorType.FormattingEnabled = true;
            this.cbErrorType.Items.AddRange(new object[] {
            "Todos",
            "Archivos que no pertenecen a FundeWeb",
            "Archivos que faltan de la instalación de FundeWeb",
            "Errores de hash"});
            this.cbErrorType.Location = new System.Drawing.Point(261, 22);
            this.cbErrorType.Name = "cbErrorType";
            this.cbErrorType.Size = new System.Drawing.Size(531, 28);
            this.cbErrorType.TabIndex = 3;
            this.cbErrorType.SelectedIndexChanged += new System.EventHandler(this.cbErrorType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(131, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 20);
            this.label1.TabIndex = 2;
            this.label1.Text = "Mostrar errores:";
            // 
            // lvErrores
            // 
            this.lvErrores.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lvErrores.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvErrores.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvErrores.FullRowSelect = true;
            this.lvErrores.GridLines = true;
            this.lvErrores.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvErrores.Location = new System.Drawing.Point(0, 76);
            this.lvErrores.Name = "lvErrores";
            this.lvErrores.Size = new System.Drawing.Size(1370, 489);
            this.lvErrores.TabIndex = 1;
            this.lvErrores.UseCompatibleStateImageBehavior = false;
            this.lvErrores.View = System.Windows.Forms.View.Details;
            this.lvErrores.DoubleClick += new System.EventHandler(this.lvErrores_DoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Ruta";
            this.columnHeader1.Width = 785;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Error";
            this.columnHeader2.Width = 556;
            // 
            // frmErrores
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1370, 565);
            this.Controls.Add(this.lvErrores);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Century Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(1386, 604);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(1364, 604);
            this.Name = "frmErrores";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Archivos con errores en la instalación local de FundeWeb";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmErrores_FormClosing);
            this.Load += new System.EventHandler(this.frmErrores_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox cbErrorType;
        private System.Windows.Forms.Label label1;
        private ListViewDB lvErrores;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button btnSendLog;
    }
}
