using System;

namespace RENDANOR {

    partial class FrmMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button buttonSetLttConfig;
        private System.Windows.Forms.Button buttonRemoveLttConfig;
        private System.Windows.Forms.TextBox txtOutput;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.buttonSetLttConfig = new System.Windows.Forms.Button();
            this.buttonRemoveLttConfig = new System.Windows.Forms.Button();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // buttonSetLttConfig
            // 
            this.buttonSetLttConfig.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(42)))), ((int)(((byte)(42)))));
            this.buttonSetLttConfig.FlatAppearance.BorderSize = 2;
            this.buttonSetLttConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSetLttConfig.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSetLttConfig.ForeColor = System.Drawing.Color.YellowGreen;
            this.buttonSetLttConfig.Location = new System.Drawing.Point(12, 12);
            this.buttonSetLttConfig.Name = "buttonSetLttConfig";
            this.buttonSetLttConfig.Size = new System.Drawing.Size(100, 40);
            this.buttonSetLttConfig.TabIndex = 0;
            this.buttonSetLttConfig.Text = "Apply LTT config";
            this.buttonSetLttConfig.UseVisualStyleBackColor = false;
            this.buttonSetLttConfig.Click += new EventHandler(buttonSetLttConfig_Click);
            // 
            // buttonRemoveLttConfig
            // 
            this.buttonRemoveLttConfig.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(42)))), ((int)(((byte)(42)))));
            this.buttonRemoveLttConfig.FlatAppearance.BorderSize = 2;
            this.buttonRemoveLttConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRemoveLttConfig.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRemoveLttConfig.ForeColor = System.Drawing.Color.YellowGreen;
            this.buttonRemoveLttConfig.Location = new System.Drawing.Point(12, 58);
            this.buttonRemoveLttConfig.Name = "buttonRemoveLttConfig";
            this.buttonRemoveLttConfig.Size = new System.Drawing.Size(100, 40);
            this.buttonRemoveLttConfig.TabIndex = 1;
            this.buttonRemoveLttConfig.Text = "Remove LTT config";
            this.buttonRemoveLttConfig.UseVisualStyleBackColor = false;
            this.buttonRemoveLttConfig.Click += new EventHandler(buttonRemoveLttConfig_Click);
            // 
            // txtOutput
            // 
            this.txtOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms. AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOutput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOutput.Location = new System.Drawing.Point(118, 12);
            this.txtOutput.Multiline = true;
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.ReadOnly = true;
            this.txtOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtOutput.Size = new System.Drawing.Size(462, 338);
            this.txtOutput.TabIndex = 100;
            this.txtOutput.WordWrap = false;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(43)))), ((int)(((byte)(43)))), ((int)(((byte)(43)))));
            this.ClientSize = new System.Drawing.Size(592, 370);
            this.Controls.Add(this.txtOutput);
            this.Controls.Add(this.buttonRemoveLttConfig);
            this.Controls.Add(this.buttonSetLttConfig);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RENDANOR TestStand Tool";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
