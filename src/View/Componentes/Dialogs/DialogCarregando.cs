/*
 * Shows a borderless, screen-centred loading dialog with a spinning marquee ring that closes
 * itself once its timer first fires. The caller picks the delay in milliseconds, and it replaces
 * the 1500 ms default set during component setup.
 */
using CircularProgressBar;
using MV_V1.View.Layouts;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Componentes.Dialogs
{
    public class DialogCarregando : Form
    {
        private CircularProgressBar.CircularProgressBar circularProgressBar1;
        private System.Windows.Forms.Timer timerFechar;
        System.ComponentModel.IContainer components = null;

        public DialogCarregando(int ms)
        {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(400, 400);
            BackColor = Color.FromArgb(65, 224, 163);
            // This must follow InitializeComponent, which creates the timer, enables it and sets
            // 1500 ms; this line replaces that default with the caller's delay.
            timerFechar.Interval = ms;
        }

        /// <summary>
        /// Closes the dialog on the first tick. Any exception thrown by Close is discarded, so the
        /// tick handler never passes one on.
        /// </summary>
        private void timerFechar_Tick(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception)
            {
                
            }
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.circularProgressBar1 = new CircularProgressBar.CircularProgressBar();
            this.timerFechar = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // circularProgressBar1
            // 
            this.circularProgressBar1.AnimationFunction = WinFormAnimation.KnownAnimationFunctions.Liner;
            this.circularProgressBar1.AnimationSpeed = 500;
            this.circularProgressBar1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.circularProgressBar1.Font = new System.Drawing.Font("Microsoft Sans Serif", 72F, System.Drawing.FontStyle.Bold);
            this.circularProgressBar1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(224)))), ((int)(((byte)(163)))));
            this.circularProgressBar1.InnerColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(224)))), ((int)(((byte)(163)))));
            this.circularProgressBar1.InnerMargin = 2;
            this.circularProgressBar1.InnerWidth = -1;
            this.circularProgressBar1.Location = new System.Drawing.Point(0, 0);
            this.circularProgressBar1.Margin = new System.Windows.Forms.Padding(50);
            this.circularProgressBar1.MarqueeAnimationSpeed = 2000;
            this.circularProgressBar1.Name = "circularProgressBar1";
            this.circularProgressBar1.OuterColor = System.Drawing.SystemColors.ControlLight;
            this.circularProgressBar1.OuterMargin = -25;
            this.circularProgressBar1.OuterWidth = 26;
            this.circularProgressBar1.ProgressColor = System.Drawing.Color.MediumAquamarine;
            this.circularProgressBar1.ProgressWidth = 25;
            this.circularProgressBar1.SecondaryFont = new System.Drawing.Font("Microsoft Sans Serif", 36F);
            this.circularProgressBar1.Size = new System.Drawing.Size(384, 361);
            this.circularProgressBar1.StartAngle = 270;
            this.circularProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.circularProgressBar1.SubscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar1.SubscriptMargin = new System.Windows.Forms.Padding(10, -35, 0, 0);
            this.circularProgressBar1.SubscriptText = "";
            this.circularProgressBar1.SuperscriptColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(166)))), ((int)(((byte)(166)))));
            this.circularProgressBar1.SuperscriptMargin = new System.Windows.Forms.Padding(10, 35, 0, 0);
            this.circularProgressBar1.SuperscriptText = "";
            this.circularProgressBar1.TabIndex = 0;
            this.circularProgressBar1.TextMargin = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this.circularProgressBar1.Value = 25;
            // 
            // timerFechar
            // 
            this.timerFechar.Enabled = true;
            this.timerFechar.Interval = 1500;
            this.timerFechar.Tick += new System.EventHandler(this.timerFechar_Tick);
            // 
            // DialogCarregando
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 361);
            this.Controls.Add(this.circularProgressBar1);
            this.Name = "DialogCarregando";
            this.Text = "DialogCarregando";
            this.ResumeLayout(false);

        }
    }
}
