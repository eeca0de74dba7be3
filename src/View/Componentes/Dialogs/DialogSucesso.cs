/*
 * Builds a fixed 400×400 borderless success dialog in code, centred on screen. It uses the same
 * three-row layout as the error dialog but a check icon and a light-green OK button. The headline
 * and detail text are shown together in one read-only box. Pressing OK closes the form, which
 * returns control to a ShowDialog caller.
 */
using MV_V1.Configuracoes;
using MV_V1.View.Layouts;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Componentes.Dialogs
{
    public class DialogSucesso : Form
    {
        System.ComponentModel.IContainer components = null;
        public DialogSucesso(string mensagem, string descricao)
        {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new System.Drawing.Size(400, 400);
            // A single column of three rows; row 0 holds the icon, row 1 the text and row 2 the
            // button.
            TableLayoutPanel canvas = LayoutTablePanel.tableLayout(1, 3);
            PictureBox icon = new PictureBox()
            {
                BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/checked.png"),
                BackgroundImageLayout = ImageLayout.Zoom,
                Dock = DockStyle.Fill,
                Margin = new Padding(30,30,30,30)
            };

            Button buttonFechar = new Button()
            {
                Text = "OK",
                BackColor = Color.LightGreen, 
                ForeColor = Color.White,
                Dock = DockStyle.Fill,
                Margin = new Padding(30, 30, 30, 30),
                Font = new System.Drawing.Font(Fonte.fonte, 20, FontStyle.Bold),
                FlatStyle = FlatStyle.Flat,
            };
            // Fully transparent colour plus zero width leaves the flat button with no visible
            // border.
            buttonFechar.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            buttonFechar.FlatAppearance.BorderSize = 0;
            buttonFechar.Click += fecharDialog;

            // Read-only and disabled, so the text can't be changed or focused. The message and
            // description are separated by an empty line, and a blank description leaves only
            // trailing line breaks.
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
        /// Close is the only way out of the dialog; under ShowDialog it ends the modal call.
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
        /// Its 800×450 client size is replaced by the 400×400 Size set in the constructor right
        /// after.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Text = "DialogSucesso";
        }
    }
}
