/*
 * Shows the machine settings returned by GetConfiguracoes() read-only: one row per setting, with
 * its name in a label and its value in a disabled text box. The name and value are collected first
 * into two parallel lists, then laid out row by row. A back button shows a loading dialog, opens
 * FormHomeAdmin with the same machine and access level, and closes this form.
 */
using MV_V1.DataBase;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace MV_V1.View.Admin
{
    public partial class FormConfiguraçoesDaMaquina : Form
    {
        public MaquinaDeVenda? maquinaDeVenda;
        public string titulo = "Configurações da Máquina";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Parallel to nomeConfiguracoes: index i of both lists describes one setting; nothing
        /// clears them, so each call to carregarConteudo appends more entries.
        /// </summary>
        public List<string> valoresConfiguracoes = new List<string>() { };
        public List<string> nomeConfiguracoes = new List<string>() { };
        protected string nivelAcesso;


        public FormConfiguraçoesDaMaquina(MaquinaDeVenda maquinaDeVenda, string nivelAcesso)
        {
            this.maquinaDeVenda = maquinaDeVenda;

            InitializeComponent();

            this.BackColor = Color.FromArgb(38, 181, 126);
           
            this.WindowState = FormWindowState.Maximized;

            // Must run before LayoutPadrao is created, since it fills controles.
            montandoLayout();
            LayoutPadrao layout = new LayoutPadrao(this, titulo,controles,false);
            this.Controls.Add(layout.layoutPadrao());
            this.nivelAcesso = nivelAcesso;
        }
        public void montandoLayout()
        {
            
            TableLayoutPanel tableLayoutPanel1 = LayoutTablePanel.tableLayout(1, 1);
            
            tableLayoutPanel1.Controls.Add(carregarConteudo(), 0, 0);
            
            Panel panel = new Panel();
            panel.Dock = DockStyle.Bottom;
            Button btnVoltar = Botoes.botaoPadrao();
            btnVoltar.Text = "← Voltar";
            btnVoltar.ForeColor = Color.White;
            btnVoltar.BackColor = Color.FromArgb(234, 9, 61);
            btnVoltar.Dock = DockStyle.Left;
            btnVoltar.Size = new Size(200, btnVoltar.Height);
            btnVoltar.Click += voltarAdmin;
            panel.Controls.Add(btnVoltar);
           

            controles.Add(tableLayoutPanel1);
            controles.Add(panel);
        }
        
        public TableLayoutPanel carregarConteudo()
        {
            
            
            
            // The six settings fill rows 0–5, with the name in column 0 and the value in column 1.
            TableLayoutPanel tableLayoutPanel1 = LayoutTablePanel.tableLayout(3,16);
            tableLayoutPanel1.BackColor = Color.FromArgb(65, 224, 163);
            
            MVConfig mvConfig = maquinaDeVenda.GetConfiguracoes();
            preencherListaValoresConfiguracoes("Altura",string.Format("{0}",mvConfig.altura));
            preencherListaValoresConfiguracoes("Largura", string.Format("{0}", mvConfig.largura));
            preencherListaValoresConfiguracoes("IP Modbus", mvConfig.ip_modbus);
            preencherListaValoresConfiguracoes("Porta Modbus", string.Format("{0}",mvConfig.port_modbus));
            preencherListaValoresConfiguracoes("Elevador", string.Format("{0}",mvConfig.elevador));
            preencherListaValoresConfiguracoes("Refrigerador", string.Format("{0}",mvConfig.refrigerador));
            // Both lists have the same length because preencherListaValoresConfiguracoes always
            // adds to them in pairs.
            for (int i = 0; i < valoresConfiguracoes.Count; i++)
            {
                tableLayoutPanel1.Controls.Add(nomesConfig(nomeConfiguracoes[i]), 0, i);
                tableLayoutPanel1.Controls.Add(novaTextbox(i, valoresConfiguracoes[i]), 1, i);
            }
            
            
            return tableLayoutPanel1;
        }
        private void preencherListaValoresConfiguracoes(string nome , string texto)
        {
            nomeConfiguracoes.Add(nome);
            valoresConfiguracoes.Add(texto);
        }
        private void voltarAdmin(object sender, EventArgs e)
        {
            DialogCarregando dialogCarregando = new DialogCarregando(300);
            dialogCarregando.ShowDialog();
            Application.DoEvents();
            FormHomeAdmin form = new FormHomeAdmin(this.maquinaDeVenda, this.nivelAcesso);
            form.Show();
            this.Close();
        }
        public Label nomesConfig(string texto)
        {
            Label label = Labels.label(texto, DockStyle.Fill,24);
            label.TextAlign = ContentAlignment.TopRight;
            label.ForeColor = Color.White;
            return label;
        }
       public TextBox novaTextbox(int indice, string texto)
        {
            TextBox textBox= new TextBox();
            textBox.Text = texto;
            textBox.Multiline = false;
            textBox.Dock= DockStyle.Fill;
            // Disabled and read-only, so the values are for display only and can't be edited here.
            textBox.Enabled = false;
            textBox.ReadOnly = true;
            textBox.Font=new Font(Fonte.fonte,18);
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.ForeColor = System.Drawing.Color.White;
            textBox.BackColor = System.Drawing.Color.FromArgb(65, 224, 163);

            
            return textBox;
        }
    }
}
