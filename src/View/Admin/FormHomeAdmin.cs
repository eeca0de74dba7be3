/*
 * Admin menu that shows up to six tiles, each a picture button with a caption below it, and opens
 * a different screen for each. Which tiles appear and where they sit is chosen by comparing the
 * access level string with three fixed values. The constructor stores the access level before
 * building the layout because carregarConteudo reads it, then wraps the controles list in
 * LayoutPadrao. Every tile handler shows a loading dialog, opens its form with the same machine
 * and access level and closes this one. The back button instead opens FormCriarPedido, passing
 * only the machine.
 */
using MV_V1.Configuracoes;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MV_V1.View.Usuario;
using System.Drawing;

namespace MV_V1.View.Admin
{
    public partial class FormHomeAdmin : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public string titulo = "Admin";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Read by carregarConteudo to pick the visible tiles and passed on to every admin form
        /// this menu opens.
        /// </summary>
        protected string nivelAcesso;

        public FormHomeAdmin(MaquinaDeVenda maquinaDeVenda, string nivelAcesso)
        {
            this.maquinaDeVenda = maquinaDeVenda;
            InitializeComponent();
            BackColor = Color.FromArgb(38, 181, 126);
            this.WindowState = FormWindowState.Maximized;
            // Must be set before montandoLayout, since carregarConteudo calls Equals on it; a null
            // value there would throw.
            this.nivelAcesso = nivelAcesso;
            montandoLayout();
            // LayoutPadrao receives controles only after montandoLayout has added the content
            // table and the button bar to it.
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, false);
            this.Controls.Add(layoutPadrao.layoutPadrao());
        }

        public void montandoLayout()
        {
            TableLayoutPanel tableLayoutPanel = LayoutTablePanel.tableLayout(1, 1);

            // The whole tile grid is built here, so the icon files are read while the constructor
            // runs.
            tableLayoutPanel.Controls.Add(carregarConteudo(), 0, 0);

            Panel custom = new Panel();
            custom.Dock = DockStyle.Bottom;

            Button botaoVoltar = Botoes.botaoPadrao();
            botaoVoltar.Text = "← Voltar";
            botaoVoltar.ForeColor = Color.White;
            botaoVoltar.BackColor = Color.FromArgb(234, 9, 61);
            botaoVoltar.Dock = DockStyle.Left;
            botaoVoltar.Size = new Size(200, botaoVoltar.Height);

            // Unlike the tile buttons, this one leaves the admin area for the order screen.
            botaoVoltar.Click += voltarForm;
            custom.Controls.Add(botaoVoltar);

            controles.Add(tableLayoutPanel);
            controles.Add(custom);
        }

        private void voltarForm(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            // ShowDialog blocks until the loading dialog closes; the dialog is then disposed
            // before the next form is opened.
            carregar.ShowDialog();
            carregar.Dispose();

            // Lets pending paint messages run so the screen updates before the next form is
            // created.
            System.Windows.Forms.Application.DoEvents();

            // Only the machine is passed; the access level is not carried to this form.
            FormCriarPedido formCriarPedido = new FormCriarPedido(this.maquinaDeVenda);
            formCriarPedido.Show();
            Close();
        }

        public TableLayoutPanel carregarConteudo()
        {
            // The outer grid that receives the tiles; which cells are used depends on the access
            // level checked further down.
            TableLayoutPanel tableLayoutPanelPrincipal = LayoutTablePanel.tableLayout(3, 3);
            tableLayoutPanelPrincipal.BackColor = Color.FromArgb(65, 224, 163);

            TableLayoutPanel TablePanelConfiguracoes = LayoutTablePanel.tableLayout(1, 4);
            TablePanelConfiguracoes.Dock = DockStyle.Fill;

                Label labelConfigurar = Labels.label("CONFIGURAÇÕES", System.Windows.Forms.DockStyle.Fill, 18);
                labelConfigurar.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelConfigurar.ForeColor = Color.White;

                    Button botaoConfigurar = Botoes.botaoPadrao();                   
                    // Image.FromFile throws if gear.png is missing under pathIcones, which stops
                    // the whole form from being built; the same holds for each icon below.
                    botaoConfigurar.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/gear.png");
                    botaoConfigurar.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoConfigurar.Dock = DockStyle.Fill;

                        botaoConfigurar.Click += irParaFormConfiguracoes; 
                // In each 1x4 tile table the button goes in row 1 and its caption in row 2, so the
                // caption sits under the picture.
                TablePanelConfiguracoes.Controls.Add(labelConfigurar,0,2);
                TablePanelConfiguracoes.Controls.Add(botaoConfigurar, 0, 1);
                                  
            TableLayoutPanel TablePanelEstoque = LayoutTablePanel.tableLayout(1, 4);
            TablePanelEstoque.Dock = DockStyle.Fill;

                Label labelEstoque = Labels.label("ESTOQUE", System.Windows.Forms.DockStyle.Fill, 18);
                labelEstoque.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelEstoque.ForeColor = Color.White;

                    Button botaoEstoque = Botoes.botaoPadrao();
                    botaoEstoque.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/box.png");
                    botaoEstoque.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoEstoque.Dock = DockStyle.Fill;

                    botaoEstoque.Click += irParaFormEstoque; 
                TablePanelEstoque.Controls.Add(labelEstoque, 0, 2);
                TablePanelEstoque.Controls.Add(botaoEstoque, 0, 1);


            TableLayoutPanel TablePanelAbastecimento = LayoutTablePanel.tableLayout(1, 4);
            TablePanelAbastecimento.Dock = DockStyle.Fill;

                Label labelAbastecimento = Labels.label("ABASTECIMENTO", System.Windows.Forms.DockStyle.Fill, 18);
                labelAbastecimento.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelAbastecimento.ForeColor = Color.White;

                    Button botaoAbastecimento = Botoes.botaoPadrao();                   
                    botaoAbastecimento.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/supply.png");
                    botaoAbastecimento.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoAbastecimento.Dock = DockStyle.Fill;

                    botaoAbastecimento.Click += irParaFormAbastecimento; 
                TablePanelAbastecimento.Controls.Add(labelAbastecimento, 0, 2);
                TablePanelAbastecimento.Controls.Add(botaoAbastecimento, 0, 1);

            TableLayoutPanel TablePanelEditarItens = LayoutTablePanel.tableLayout(1, 4);
            TablePanelEditarItens.Dock = DockStyle.Fill;

                Label labelEditarItens = Labels.label("EDITAR ITENS", System.Windows.Forms.DockStyle.Fill, 18);
                labelEditarItens.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelEditarItens.ForeColor = Color.White;

                    Button botaoEditarItens = Botoes.botaoPadrao();                   
                    botaoEditarItens.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/edit-items.png");
                    botaoEditarItens.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoEditarItens.Dock = DockStyle.Fill;

                    botaoEditarItens.Click += irParaFormEditarItens; 
                TablePanelEditarItens.Controls.Add(labelEditarItens, 0, 2);
                TablePanelEditarItens.Controls.Add(botaoEditarItens, 0, 1);

            TableLayoutPanel TablePanelManutenção = LayoutTablePanel.tableLayout(1, 4);
            TablePanelManutenção.Dock = DockStyle.Fill;

                Label labelManutenção = Labels.label("MANUTENÇÃO", System.Windows.Forms.DockStyle.Fill, 18);
                labelManutenção.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelManutenção.ForeColor = Color.White;

                    Button botaoManutenção = Botoes.botaoPadrao();                   
                    botaoManutenção.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/maintenance.png");
                    botaoManutenção.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoManutenção.Dock = DockStyle.Fill;

                    
                    botaoManutenção.Click += irParaFormManutencao; 
                TablePanelManutenção.Controls.Add(labelManutenção, 0, 2);
                TablePanelManutenção.Controls.Add(botaoManutenção, 0, 1);

            TableLayoutPanel TablePanelRelatorios = LayoutTablePanel.tableLayout(1, 4);
            TablePanelRelatorios.Dock = DockStyle.Fill;

                Label labelRelatorios = Labels.label("RELATÓRIO DE VENDAS", System.Windows.Forms.DockStyle.Fill, 18);
                labelRelatorios.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelRelatorios.ForeColor = Color.White;

                    Button botaoRelatorios = Botoes.botaoPadrao();                   
                    botaoRelatorios.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/report.png");
                    botaoRelatorios.BackgroundImageLayout = ImageLayout.Zoom;
                    botaoRelatorios.Dock = DockStyle.Fill;

                    botaoRelatorios.Click += irParaFormRelatorio; 
                TablePanelRelatorios.Controls.Add(labelRelatorios, 0, 2);
                TablePanelRelatorios.Controls.Add(botaoRelatorios, 0, 1);

                // The comparisons are exact and case-sensitive; a level that matches none of the
                // three values adds no tile, so the grid is returned empty.
                if (nivelAcesso.Equals("Zentania"))
                {
                    // With this level all six tiles are shown, filling columns 0 to 2 of rows 0
                    // and 1.
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelConfiguracoes, 0, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelEstoque, 1, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelAbastecimento, 2, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelEditarItens, 0, 1);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelManutenção, 1, 1);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelRelatorios, 2, 1);
                }
                else if (nivelAcesso.Equals("admin"))
                {
                    // For admin the settings tile is left out, so the other five shift forward:
                    // stock, supply and item editing in row 0, maintenance and reports in row 1.
                    TablePanelConfiguracoes.Visible = false;

                    tableLayoutPanelPrincipal.Controls.Add(TablePanelEstoque, 0, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelAbastecimento, 1, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelEditarItens, 2, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelManutenção, 0, 1);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelRelatorios, 1, 1);
                }
                else if (nivelAcesso.Equals("operador"))
                {
                    // For operador only stock and supply are added, side by side in row 0; the
                    // other tiles are never placed in the grid.
                    TablePanelConfiguracoes.Visible = false;
                    TablePanelEditarItens.Visible = false;
                    TablePanelManutenção.Visible = false;
                    TablePanelRelatorios.Visible = false;

                    tableLayoutPanelPrincipal.Controls.Add(TablePanelEstoque, 0, 0);
                    tableLayoutPanelPrincipal.Controls.Add(TablePanelAbastecimento, 1, 0);
                }


            return tableLayoutPanelPrincipal;
        }

        /// <summary>
        /// Each of the six tile handlers below follows the same order: modal loading dialog,
        /// dispose, process pending messages, open the target with the same machine and access
        /// level, close this menu.
        /// </summary>
        private void irParaFormRelatorio(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            // The target form gets nivelAcesso so it can hand it back when returning to this menu.
            FormRelatorios FormRelatorios = new FormRelatorios(maquinaDeVenda, nivelAcesso);
            FormRelatorios.Show();
            this.Close();
        }

        private void irParaFormManutencao(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            FormManutencao FormManutencao = new FormManutencao(maquinaDeVenda, nivelAcesso);
            FormManutencao.Show();
            this.Close();
        }

        private void irParaFormEditarItens(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            FormEditarItens FormEditarItens = new FormEditarItens(maquinaDeVenda,nivelAcesso);
            FormEditarItens.Show();
            this.Close();
        }

        private void irParaFormAbastecimento(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            FormAbastecimento FormAbastecimento = new FormAbastecimento(maquinaDeVenda, nivelAcesso);
            FormAbastecimento.Show();
            this.Close();
        }

        private void irParaFormConfiguracoes(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            // Reached only from the settings tile, which is added to the grid just for the first
            // access level.
            FormConfiguraçoesDaMaquina FormConfiguraçoesDaMaquina = new FormConfiguraçoesDaMaquina(maquinaDeVenda, nivelAcesso);
            FormConfiguraçoesDaMaquina.Show();
            this.Close();
        }

        private void irParaFormEstoque(object sender, EventArgs e)
        {
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();
            carregar.Dispose();

            System.Windows.Forms.Application.DoEvents();

            // FormEstoque uses the access level only to rebuild this menu when its back button is
            // pressed.
            FormEstoque FormEstoque = new FormEstoque(maquinaDeVenda, nivelAcesso);
            FormEstoque.Show();
            this.Close();
        }
    }
}
