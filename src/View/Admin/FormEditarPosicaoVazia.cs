/*
 * Fills an empty vending machine slot with a merchandise chosen from every record that
 * Mercadorias.getAllDataDB returns. The left side lists one image button per merchandise, and
 * clicking one stores it in mercadoriaSelecionada and decides whether the price is fixed or typed.
 * If the machine already holds that merchandise elsewhere, the first such item's price is reused
 * and the box is locked; otherwise the box is unlocked for a new price. Confirmar registers the
 * item at this row and column with a count of 0, calls InicializaMercadorias and closes the form.
 */
using CircularProgressBar;
using MV_V1.Configuracoes;
using MV_V1.DataBase;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WinFormAnimation;


namespace MV_V1.View.Admin
{
    public partial class FormEditarPosicaoVazia : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public int linhaItem;
        public int colunaItem;
        /// <summary>
        /// Null until a list button is clicked, and reset to null after a successful save; the
        /// confirm handler refuses to save while it is null.
        /// </summary>
        public Mercadorias mercadoriaSelecionada;
        /// <summary>
        /// Price to save: set at selection when the merchandise already has items in the machine,
        /// otherwise parsed from txtPreco on confirm.
        /// </summary>
        public float preco;
        public string titulo = "";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// A field, so the selection handler can show the chosen image in it after the layout is
        /// built.
        /// </summary>
        public Panel panelItemSelecionado = new Panel();
        public TextBox txtPreco = new TextBox();
        public FormEditarPosicaoVazia(MaquinaDeVenda mv, int linhaItem, int colunaItem)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.None;
            // A fixed 1080x1000 window, centred on the screen.
            Size = new System.Drawing.Size(1080, 1000);
            this.BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = mv;
            this.linhaItem = linhaItem;
            this.colunaItem = colunaItem;
            panelItemSelecionado.Dock = DockStyle.Fill;
            // Gerando Layout
            titulo = "Adicionar Item";
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, true);
            this.Controls.Add(layoutPadrao.layoutPadrao());
        }

        private void montandoLayout()
        {
            // Layout Padrao
            TableLayoutPanel table2Lines = LayoutTablePanel.tableLayout(2, 1);
            table2Lines.BackColor = Color.FromArgb(65, 224, 163);

            // Lista de Produto - Panel Esquerda
            List<Mercadorias> mercadorias = Mercadorias.getAllDataDB();
            FlowLayoutPanel resultEsquerda = new FlowLayoutPanel(); // FlowLayoutPanel que sera atualizado ao filtrar nome da mercadoria
            resultEsquerda.BackColor = Color.White;
            resultEsquerda.Dock = DockStyle.Fill;
            resultEsquerda.AutoScroll = true;
            resultEsquerda.WrapContents = true;
            resultEsquerda.VerticalScroll.Visible = false;
            resultEsquerda.VerticalScroll.Enabled = false;
            resultEsquerda.HorizontalScroll.Visible = false;
            resultEsquerda.HorizontalScroll.Enabled = false;
            foreach (Mercadorias m in mercadorias)
            {
                // The image URL is the configured storage base plus "/" plus the photo name. Every
                // image is fetched while the form is built, so load time grows with the number of
                // merchandise.
                var image = Imagens.baixar(Configuracoes.Configuracoes.urlBaseStorageSite+"/"+m.foto_mercadoria);
                Button itemESQ = new Button();
                itemESQ.Name = m.mercadoria ?? "";
                itemESQ.Size = new System.Drawing.Size(150, 150);
                itemESQ.BackgroundImage = image;
                itemESQ.BackgroundImageLayout = ImageLayout.Zoom; // Para ajustar a imagem automaticamente
                itemESQ.Tag = m.mercadoria ?? "";
                itemESQ.FlatStyle = FlatStyle.Flat;
                itemESQ.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                itemESQ.FlatAppearance.BorderSize = 0;
                itemESQ.FlatAppearance.MouseOverBackColor = Color.Transparent;
                itemESQ.FlatAppearance.MouseDownBackColor = Color.Transparent;
                // The handler keeps this merchandise and its already-downloaded image, so a click
                // does not fetch the image again.
                itemESQ.Click += selecionaItem(m, image);
                resultEsquerda.Controls.Add(itemESQ);
            }

            // Panel Confirmar Panel Direita
            Panel panelDireita = new Panel();
            panelDireita.Dock = DockStyle.Fill;

            // Montando layout e componentes para insert no install do produto
            TableLayoutPanel tableLinhaCompleta = LayoutTablePanel.tableLayout(1, 3);

            // Botao Confirmar
            Button botaoAtualizar = Componentes.Botoes.botaoPadrao();
            botaoAtualizar.Text = "Confirmar";
            botaoAtualizar.Dock = DockStyle.Bottom;
            botaoAtualizar.Size = new Size(botaoAtualizar.Width, 100);
            botaoAtualizar.ForeColor = Color.White;
            botaoAtualizar.BackColor = Color.FromArgb(55, 200, 145);
            botaoAtualizar.Click += new EventHandler(confimarAbastecimento);
            // Label Preco e Input
            Panel panelPreco = new Panel();
            panelPreco.Dock = DockStyle.Fill;
            Label labelPreco = Labels.label("Preço da Unidade (R$)", DockStyle.Top, 26);
            labelPreco.ForeColor = Color.White;
            labelPreco.Size = new Size(panelPreco.Width, 80);
            // Starts locked at 0.00, so no price can be typed before a merchandise is chosen.
            txtPreco.Text = "0.00";
            txtPreco.ReadOnly = true;
            txtPreco.Enabled = false;
            txtPreco.Dock = DockStyle.Fill;
            txtPreco.TextAlign = HorizontalAlignment.Center;
            // The font size is the panel's height minus 60, read before the panel is laid out, so
            // it reflects the panel's initial height.
            txtPreco.Font = new System.Drawing.Font(txtPreco.Font.FontFamily, panelPreco.Height-60);
            txtPreco.BackColor = Color.FromArgb(65, 224, 163);
            txtPreco.ForeColor = Color.White;
            panelPreco.Controls.Add(txtPreco);
            panelPreco.Controls.Add(labelPreco);

            tableLinhaCompleta.Controls.Add(panelItemSelecionado, 0, 0);
            tableLinhaCompleta.Controls.Add(panelPreco, 0, 1);
            tableLinhaCompleta.Controls.Add(botaoAtualizar, 0, 2);
            panelDireita.Controls.Add(tableLinhaCompleta);

            table2Lines.Controls.Add(resultEsquerda, 0, 0);
            table2Lines.Controls.Add(panelDireita, 1, 0);

            controles.Add(table2Lines);
        }
        private EventHandler selecionaItem(Mercadorias m, Image image)
        {
            // 'delegate' para pode passar paramentros junto do evento
            return delegate (object sender, EventArgs e) {
                mercadoriaSelecionada = m;
                // Other slots already holding this merchandise decide the price; when there are
                // any, the first one's price is reused.
                List<Item> itens = maquinaDeVenda.getAllItensByMercadoriaID(mercadoriaSelecionada.Id);
                if (itens.Count > 0)
                {
                    this.txtPreco.Enabled = false;
                    this.txtPreco.ReadOnly = true;
                    this.preco = itens.First().preco;
                    // Shown with an R$ prefix. The confirm handler skips parsing while the box is
                    // disabled, so preco keeps the value set here, e.g. 3.5 is shown as R$ 3.50
                    // and saved as 3.5.
                    txtPreco.Text = "R$ "+this.preco.ToString("F2");
                }
                else
                {
                    // For a merchandise not yet in the machine, the box is reset and unlocked; an
                    // earlier preco stays in the field until confirm parses the box.
                    this.txtPreco.Text = "0.00";
                    this.txtPreco.Enabled = true;
                    this.txtPreco.ReadOnly = false;

                }
                panelItemSelecionado.BackgroundImage = image;
                panelItemSelecionado.BackgroundImageLayout = ImageLayout.Zoom; // Para ajustar a imagem automaticamente
            };
        }

        /// <summary>
        /// The typed price is parsed only while the box is enabled, and saving then needs both a
        /// selection and a positive price. A failed TryParse leaves preco at 0, which leads to the
        /// "inform the price" message; a negative price or no selection leads to the "select an
        /// item" message.
        /// </summary>
        private void confimarAbastecimento(object sender, EventArgs e)
        {
            try
            {
                if (mercadoriaSelecionada != null && txtPreco.Enabled)
                {
                    float.TryParse(txtPreco.Text, out preco);
                }
                if (mercadoriaSelecionada != null && preco > 0)
                {
                    List<Item> itens = maquinaDeVenda.getAllItensByMercadoriaID(mercadoriaSelecionada.Id);
                    if (itens.Count > 0)
                    {
                        // The count is 0: this only places the merchandise in the slot, and stock
                        // is added on the supply screen, as the success message says.
                        maquinaDeVenda.CadastrarItem(mercadoriaSelecionada.Id, 0, preco, linhaItem, colunaItem);

                    }
                    else
                    {
                        // With no other slot holding this merchandise, the price comes from the
                        // typed text rather than from an existing item.
                        preco = float.Parse(txtPreco.Text);
                        maquinaDeVenda.CadastrarItem(mercadoriaSelecionada.Id, 0, preco, linhaItem, colunaItem);
                    }
                    maquinaDeVenda.InicializaMercadorias(false);
                    DialogSucesso ds = new DialogSucesso("Item Adicionado com Sucesso!", $"Agora o item está disponível para compra!"+System.Environment.NewLine+"Vá para a tela de abastecimento para informar a quantidade de itens."); 
                    ds.ShowDialog();
                    // Clears the selection before closing; FormEditarItens rebuilds its grid once
                    // this dialog returns.
                    this.panelItemSelecionado.BackgroundImage = null;
                    this.mercadoriaSelecionada = null;
                    this.Close();
                }
                else
                {
                    if (mercadoriaSelecionada != null && preco == 0)
                    {
                        DialogErro de = new DialogErro("Falha ao Cadastrar Item", "Informe o preço do item.");
                        de.ShowDialog();
                    }
                    else
                    {
                        DialogErro de = new DialogErro("Falha ao Cadastrar Item", "Selecione um item da lista ao lado e informe o preço do item se necessário.");
                        de.ShowDialog();
                    }
                }
            }
            catch (Exception erro)
            {
                // Exceptions from the machine calls or from float.Parse end here, and the form
                // stays open so the user can try again.
                DialogErro er = new DialogErro("Falha ao atualizar item", erro.ToString());
                er.ShowDialog();
            }
        }
    }
}
