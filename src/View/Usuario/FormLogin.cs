/*
 * Shows the maximised, borderless login page inside the standard layout. A 3×3 table centres a
 * stack of user field, password field and Login button, and a footer holds a back button.
 * montandoLayout must fill controles before LayoutPadrao reads them in the constructor. Each
 * navigation shows a loading dialog modally, opens a new target form built with the same machine
 * and closes this one; the login path passes the typed user name along.
 */
using MV_V1.Configuracoes;
using MV_V1.Model;
using MV_V1.View.Admin;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Usuario
{
    public class FormLogin : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public String titulo = "Login";
        public List<Control> controles = new List<Control>();
        public TextBox txtBoxUsuario = new TextBox();
        public TextBox txtBoxSenha = new TextBox();
        private System.ComponentModel.IContainer components = null;

        public FormLogin(MaquinaDeVenda maquinaDeVenda)
        {
            InitializeComponent();
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            this.BackColor = Color.FromArgb(38, 181, 126);
            montandoLayout();
            LayoutPadrao layout = new LayoutPadrao(this, titulo, controles, false);
            Controls.Add(layout.layoutPadrao());
            // This is assigned after the layout is built, which works because the click handlers
            // read the field only when they are clicked.
            this.maquinaDeVenda = maquinaDeVenda;
        }

        private void montandoLayout()
        {
            // With three columns and three rows, each track gets 33 percent, and cell (1,1) is the
            // middle one.
            TableLayoutPanel tableLayoutPanelConteudo = LayoutTablePanel.tableLayout(3, 3);
            tableLayoutPanelConteudo.BackColor = Color.FromArgb(65, 224, 163);
            tableLayoutPanelConteudo.Controls.Add(inicializarControles(), 1, 1);
            Button voltar = Componentes.Botoes.botaoPadrao();
            voltar.Text = "← Voltar";
            voltar.ForeColor = Color.White;
            voltar.BackColor = Color.FromArgb(234, 9, 61);
            // Docked left with a fixed 200-pixel width inside the footer panel, which is itself
            // docked to the bottom of the content area.
            voltar.Dock = DockStyle.Left;
            voltar.Size = new Size(200, voltar.Height);
            voltar.Click += voltarCriarPedido;
            Panel panelRodape = new Panel();
            panelRodape.Dock = DockStyle.Bottom;
            panelRodape.Controls.Add(voltar);
            controles.Add(tableLayoutPanelConteudo);
            controles.Add(panelRodape);
        }

        private void voltarCriarPedido(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog is dismissed, so the order form appears only
            // afterwards.
            DialogCarregando dialog = new DialogCarregando(300);
            dialog.ShowDialog();
            Application.DoEvents();
            FormCriarPedido formCriarPedido = new FormCriarPedido(maquinaDeVenda);
            formCriarPedido.Show();
            dialog.Close();
            Close();
        }

        public TableLayoutPanel inicializarControles()
        {
            // One column of three rows at 33 percent each, holding the user field, the password
            // field and the Login button.
            TableLayoutPanel tableLayoutPainel = LayoutTablePanel.tableLayout(1, 3);
            Panel painelUsuario = new Panel();
            painelUsuario.Dock = DockStyle.Fill;
            Label lblUsuario = Componentes.Labels.label("Usuário", DockStyle.Bottom, 20);
            lblUsuario.Size = new Size(lblUsuario.Width, 70);
            lblUsuario.ForeColor = Color.White;
            txtBoxUsuario.Dock = DockStyle.Bottom;
            txtBoxUsuario.Font = new Font(Componentes.Fonte.fonte, 24, FontStyle.Bold);
            painelUsuario.Controls.Add(lblUsuario);
            // Both controls are docked to the bottom. The text box, added later, docks first, so
            // the label sits directly above it.
            painelUsuario.Controls.Add(txtBoxUsuario);
            Panel painelSenha = new Panel();
            painelSenha.Dock = DockStyle.Fill;
            Label lblSenha = Componentes.Labels.label("Senha", DockStyle.Bottom, 20);
            lblSenha.Size = new Size(lblSenha.Width, 70);
            lblSenha.ForeColor = Color.White;
            txtBoxSenha.Dock = DockStyle.Bottom;
            txtBoxSenha.Font = new Font(Componentes.Fonte.fonte, 24, FontStyle.Bold);
            txtBoxSenha.UseSystemPasswordChar = true;
            painelSenha.Controls.Add(lblSenha);
            painelSenha.Controls.Add(txtBoxSenha);
            Button logar = Componentes.Botoes.botaoPadrao();
            logar.Text = "Login";
            logar.ForeColor = Color.White;
            logar.BackColor = Color.FromArgb(55, 200, 145);
            logar.Dock = DockStyle.Fill;
            logar.Size = new Size(200, logar.Height);
            // The this qualifier is needed because the local Button variable is also named logar.
            logar.Click += this.logar;
            tableLayoutPainel.Controls.Add(painelUsuario, 0, 0);
            tableLayoutPainel.Controls.Add(painelSenha, 0, 1);
            tableLayoutPainel.Controls.Add(logar, 0, 2);
            return tableLayoutPainel;
        }

        private void logar(object sender, EventArgs e)
        {
            DialogCarregando dialog = new DialogCarregando(300);
            dialog.ShowDialog();
            Application.DoEvents();
            // Only the user name text is handed to FormHomeAdmin; the password box is not read in
            // this handler.
            FormHomeAdmin formHomeAdmin = new FormHomeAdmin(maquinaDeVenda, txtBoxUsuario.Text);
            formHomeAdmin.Show();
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "FormLogin";
        }
    }
}
