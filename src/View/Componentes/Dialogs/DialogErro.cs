/*
 * Builds a fixed 400×400 borderless error dialog in code, centred on screen. It has three stacked
 * rows: a close icon loaded from the configured icon folder, a read-only message text, and a red
 * OK button that closes the form. The caller passes a headline and a detail text, which are joined
 * with a blank line between them. When shown with ShowDialog, the OK click ends the modal call.
 */
using MV_V1.Configuracoes;
using MV_V1.View.Layouts;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Componentes.Dialogs
{
    public class DialogErro : Form
    {
        System.ComponentModel.IContainer components = null;
        public DialogErro(string mensagem, string descricao)
        {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(400, 400);
            // One column and three rows; the icon, message and button below are placed in rows 0,
            // 1 and 2 in that order.
            TableLayoutPanel canvas = LayoutTablePanel.tableLayout(1, 3);
            PictureBox icon = new PictureBox()
            {
                BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/close.png"),
                BackgroundImageLayout = ImageLayout.Zoom,
                Dock = DockStyle.Fill,
                Margin = new Padding(30,30,30,30)
            };

            Button buttonFechar = new Button()
            {
                Text = "OK",
                BackColor = Color.IndianRed,
                ForeColor = Color.White,
                Dock = DockStyle.Fill,
                Margin = new Padding(30, 30, 30, 30),
                Font = new System.Drawing.Font(Fonte.fonte, 20, FontStyle.Bold),
                FlatStyle = FlatStyle.Flat,
            };
            // An alpha of 0 together with the zero border size hides the flat button's outline.
            buttonFechar.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            buttonFechar.FlatAppearance.BorderSize = 0;
            buttonFechar.Click += fecharDialog;

            // The box is both read-only and disabled, so it can't be edited or take focus but
            // still scrolls long text. If descricao is empty, only the message and two line breaks
            // remain.
            TextBox mensagemD = new TextBox()
            {
                Text = $"{mensagem}{Environment.NewLine}{Environment.NewLine}{descricao}",
                BorderStyle = BorderStyle.None,
                Font = new Font(Fonte.fonte, 11, FontStyle.Bold),
                Multiline = true,
                ScrollBars = ScrollBars.Vertical,
                TextAlign = HorizontalAlignment.Center,
                ReadOnly = true,
                Dock = DockStyle.Fill,
                Enabled = false,
            };
            canvas.Controls.Add(icon,0,0);
            canvas.Controls.Add(mensagemD, 0, 1);
            canvas.Controls.Add(buttonFechar, 0, 2);
            Controls.Add(canvas);

        }
        /// <summary>
        /// Closing here ends a ShowDialog call, so callers continue after the user presses OK.
        /// </summary>
        private void fecharDialog(object sender, EventArgs e)
        {
            Close();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 800×450 client size set here is overridden by the constructor's 400×400 Size, which
        /// runs after this call.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "DialogErro";
        }
    }
}
