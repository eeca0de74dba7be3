/*
 * Shows a full-screen borderless form that waits for a click and then opens a new order form. The
 * constructor adds a filling panel and then subscribes each nested control to one click handler.
 * That handler shows a loading dialog, opens FormCriarPedido with the shared machine and hides
 * this screen.
 */
using MV_V1.Model;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Usuario;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MV_V1.View.Componentes.ProtetorDeTela
{
    public class ProtetorDeTela : Form
    {
        private MaquinaDeVenda maquinaDeVenda;
        private Panel panelFundo = new Panel();
        private System.ComponentModel.IContainer components = null;

        public ProtetorDeTela(MaquinaDeVenda mv)
        {
            InitializeComponent();
            WindowState = FormWindowState.Maximized;
            this.BackColor = Color.FromArgb(38, 181, 126);
            FormBorderStyle = FormBorderStyle.None;
            maquinaDeVenda = mv;
            panelFundo.Dock = DockStyle.Fill;
            // Verificar clicks
            Controls.Add(panelFundo);
            // Handlers are attached only after panelFundo is added. GetAll returns descendants but
            // not the form itself, and panelFundo covers the whole client area.
            foreach (Control c in GetAll(this))
            {
                c.Click += clickNaTela;
            }
        }

        public IEnumerable<Control> GetAll(Control control)
        {
            IEnumerable<Control> controls = control.Controls.Cast<Control>();

            // Recurses depth-first, so grandchildren come before the direct child that holds them:
            // a panel holding a button yields the button, then the panel.
            return controls.SelectMany(ctrl => GetAll(ctrl))
                            .Concat(controls);
        }

        private void clickNaTela(object sender, EventArgs e)
        {
            DialogCarregando dialog = new DialogCarregando(300);
            dialog.ShowDialog();
            dialog.Dispose();
            Application.DoEvents();
            FormCriarPedido formCriarPedido = new FormCriarPedido(maquinaDeVenda);
            formCriarPedido.Show();
            this.Hide();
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "ProtetorDeTela";
        }
    }
}
