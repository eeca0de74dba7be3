/*
 * Shows the machine's stock as a scrolling grid of cards, one card per entry returned by
 * GetItensInfo, each with the item picture, its name and its current quantity. The constructor
 * builds that content through montandoLayout into the controles list and only then hands the list
 * to LayoutPadrao, whose result becomes the form's content. The back button shows a loading
 * dialog, opens FormHomeAdmin with the same machine and access level, and closes this form.
 */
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
    public partial class FormEstoque : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public string titulo = "Estoque Atual";
        /// <summary>
        /// Filled by montandoLayout with the content table and the bottom button bar, in that
        /// order, and then passed to LayoutPadrao.
        /// </summary>
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Not read while the layout is built, only when going back to the admin menu, so it can be
        /// set after montandoLayout.
        /// </summary>
        protected string nivelAcesso;
        public FormEstoque(MaquinaDeVenda maquinaDeVenda, string nivelAcesso)
        {
            this.maquinaDeVenda = maquinaDeVenda;
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            this.BackColor = Color.FromArgb(38, 181, 126);
            // Must run before LayoutPadrao is created, because controles is still empty until this
            // call fills it.
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, false);
            this.Controls.Add(layoutPadrao.layoutPadrao());
            this.nivelAcesso = nivelAcesso;
        }

        public FlowLayoutPanel carregarConteudo()
        {
            // With an empty list the loop never runs and an empty panel is returned.
            List<Pedido> itens = maquinaDeVenda.GetItensInfo();
            FlowLayoutPanel flowProduto = new FlowLayoutPanel();
            flowProduto.Dock = DockStyle.Fill;
            flowProduto.AutoScroll = true;
            flowProduto.WrapContents = true;
            // AutoScroll stays on so the wrapped cards can still scroll, while the scroll bars
            // themselves are hidden.
            flowProduto.VerticalScroll.Visible = false;
            flowProduto.VerticalScroll.Enabled = false;
            flowProduto.HorizontalScroll.Visible = false;
            flowProduto.HorizontalScroll.Enabled = false;
            flowProduto.BackColor = Color.FromArgb(65, 224, 163);
                foreach ( Pedido item in itens )
                {
                    // Runs once per item while the form is being built, so the constructor waits
                    // for every image.
                    System.Drawing.Image image = Imagens.baixar(item.linkImagem);

                Button botaoProduto = new Button();
                        botaoProduto.Name = item.nomeItem;
                        botaoProduto.Size = new Size(60, 90);
                        botaoProduto.BackgroundImage = image;
                        botaoProduto.BackgroundImageLayout = ImageLayout.Zoom;
                        botaoProduto.Dock = DockStyle.Fill;
                        botaoProduto.FlatStyle = FlatStyle.Flat;
                        // Alpha 0 makes the flat border fully transparent, and the transparent
                        // hover and press colours keep the picture from being covered by a
                        // highlight.
                        botaoProduto.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                        botaoProduto.FlatAppearance.BorderSize = 0;
                        botaoProduto.FlatAppearance.MouseOverBackColor = Color.Transparent;
                        botaoProduto.FlatAppearance.MouseDownBackColor = Color.Transparent;
       

                Panel painel = new Panel();
                // Each card is 250x280; the info panel docks 100 pixels at its bottom and the
                // picture button fills the rest.
                painel.Size = new Size(250, 280);


                Panel panelInfo = new Panel();
                panelInfo.Dock = DockStyle.Bottom;
                panelInfo.Size = new System.Drawing.Size(panelInfo.Width, 100);

                TableLayoutPanel tableLayoutPanel = LayoutTablePanel.tableLayout(1, 2);
                // The quantity is asked of the machine by item.id_mercadoria for each card, not
                // taken from the item itself.
                Label quantidade = Labels.label("QUANTIDADE: " + maquinaDeVenda.quantidadePorMercadoriaID(item.id_mercadoria), System.Windows.Forms.DockStyle.Fill, 16);
                    quantidade.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    quantidade.ForeColor = Color.White;
                Label labelProduto = Labels.label(item.nomeItem ?? "", System.Windows.Forms.DockStyle.Fill, 16);
                   
                    labelProduto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    labelProduto.ForeColor = Color.White;
                        tableLayoutPanel.Controls.Add(labelProduto, 0, 0);
                        tableLayoutPanel.Controls.Add(quantidade, 0, 1);

                        panelInfo.Controls.Add(tableLayoutPanel);

                        // The button is added before panelInfo, so WinForms docks panelInfo at the
                        // bottom first and the Fill button takes only the space that is left.
                        painel.Controls.Add(botaoProduto);
                        painel.Controls.Add(panelInfo);
                       
                        flowProduto.Controls.Add(painel);
                    

                  
                   
     }

            return flowProduto; 
        }

        public void montandoLayout()
        {
            TableLayoutPanel tableLayoutPanel = LayoutTablePanel.tableLayout(1, 1);

            tableLayoutPanel.Controls.Add(carregarConteudo(), 0, 0);

            Panel custom = new Panel();
            custom.Dock = DockStyle.Bottom;

            Button botaoVoltar = Botoes.botaoPadrao();
            botaoVoltar.Text = "← Voltar";
            botaoVoltar.ForeColor = Color.White;
            botaoVoltar.BackColor = Color.FromArgb(234, 9, 61);
            botaoVoltar.Dock = DockStyle.Left;
            botaoVoltar.Size = new Size(200, botaoVoltar.Height);

            botaoVoltar.Click += voltarAdmin;
            custom.Controls.Add(botaoVoltar);

            controles.Add(tableLayoutPanel);
            controles.Add(custom);
        }

        private void voltarAdmin(object sender, EventArgs e)
        {
            // ShowDialog blocks here until the loading dialog closes itself, so the next form is
            // not built before then.
            DialogCarregando carregar = new DialogCarregando(300);
            carregar.ShowDialog();

            // Handles pending window messages so the screen is repainted after the dialog closes
            // and before the next form is built.
            System.Windows.Forms.Application.DoEvents();

            FormHomeAdmin FormAdmin = new FormHomeAdmin(maquinaDeVenda, nivelAcesso);
            FormAdmin.Show();
            this.Close();
        }
    }
}
