using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelreBex
{
    partial class StreamStats
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PictureBox statusimage;
        private Label listeners;
        private Label line1text;
        private PictureBox albumart;
      
        private Label line2text;
        private Label line3text;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StreamStats));
            this.listeners = new System.Windows.Forms.Label();
            this.albumart = new System.Windows.Forms.PictureBox();
            this.line1text = new System.Windows.Forms.Label();
            this.statusimage = new System.Windows.Forms.PictureBox();
            this.line2text = new System.Windows.Forms.Label();
            this.line3text = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.albumart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusimage)).BeginInit();
            this.SuspendLayout();
            // 
            // listeners
            // 
            this.listeners.BackColor = System.Drawing.Color.Transparent;
            this.listeners.Font = new System.Drawing.Font("Open Sans SemiBold", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listeners.ForeColor = System.Drawing.Color.White;
            this.listeners.Location = new System.Drawing.Point(12, 104);
            this.listeners.Name = "listeners";
            this.listeners.Size = new System.Drawing.Size(130, 49);
            this.listeners.TabIndex = 0;
            this.listeners.Text = "0";
            this.listeners.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // albumart
            // 
            this.albumart.Image = global::BelreBex.Properties.Resources.Small_Logo_White_4x;
            this.albumart.ImageLocation = "https://i.scdn.co/image/ab67616d0000b27349a3f56cdc4d1f0da6b3be79";
            this.albumart.Location = new System.Drawing.Point(18, 203);
            this.albumart.Name = "albumart";
            this.albumart.Size = new System.Drawing.Size(94, 94);
            this.albumart.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.albumart.TabIndex = 1;
            this.albumart.TabStop = false;
            // 
            // line1text
            // 
            this.line1text.BackColor = System.Drawing.Color.Transparent;
            this.line1text.Font = new System.Drawing.Font("Open Sans SemiBold", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.line1text.ForeColor = System.Drawing.Color.White;
            this.line1text.Location = new System.Drawing.Point(118, 203);
            this.line1text.Name = "line1text";
            this.line1text.Size = new System.Drawing.Size(220, 34);
            this.line1text.TabIndex = 0;
            // 
            // statusimage
            // 
            this.statusimage.Image = ((System.Drawing.Image)(resources.GetObject("statusimage.Image")));
            this.statusimage.Location = new System.Drawing.Point(158, 96);
            this.statusimage.Name = "statusimage";
            this.statusimage.Size = new System.Drawing.Size(180, 75);
            this.statusimage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusimage.TabIndex = 2;
            this.statusimage.TabStop = false;
            // 
            // line2text
            // 
            this.line2text.BackColor = System.Drawing.Color.Transparent;
            this.line2text.Font = new System.Drawing.Font("Open Sans SemiBold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.line2text.ForeColor = System.Drawing.Color.White;
            this.line2text.Location = new System.Drawing.Point(118, 237);
            this.line2text.Name = "line2text";
            this.line2text.Size = new System.Drawing.Size(220, 26);
            this.line2text.TabIndex = 3;
            // 
            // line3text
            // 
            this.line3text.BackColor = System.Drawing.Color.Transparent;
            this.line3text.Font = new System.Drawing.Font("Open Sans SemiBold", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.line3text.ForeColor = System.Drawing.Color.White;
            this.line3text.Location = new System.Drawing.Point(118, 263);
            this.line3text.Name = "line3text";
            this.line3text.Size = new System.Drawing.Size(220, 26);
            this.line3text.TabIndex = 4;
            // 
            // StreamStats
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(77)))), ((int)(((byte)(85)))));
            this.BackgroundImage = global::BelreBex.Properties.Resources.SKIN_350_316;
            this.ClientSize = new System.Drawing.Size(350, 316);
            this.Controls.Add(this.line3text);
            this.Controls.Add(this.line2text);
            this.Controls.Add(this.listeners);
            this.Controls.Add(this.albumart);
            this.Controls.Add(this.line1text);
            this.Controls.Add(this.statusimage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "StreamStats";
            this.Text = "StreamStats";
            this.Load += new System.EventHandler(this.StreamStats_Load);
            ((System.ComponentModel.ISupportInitialize)(this.albumart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusimage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
