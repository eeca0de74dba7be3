/*
 * Lets an administrator put a product into one empty slot of the vending machine, at the row and
 * column given to the constructor. The left side lists every product from
 * Mercadorias.getAllDataDB() as an image button. The right side shows the chosen product's
 * picture, a quantity stepper, a price box and a Confirm button. The selection handler writes
 * mercadoriaSelecionada and preco, and the confirm handler reads them. On success, confirm
 * registers the item through MaquinaDeVenda.CadastrarItem, shows a success dialog and closes the
 * form.
 */
using CircularProgressBar;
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

namespace MV_V1.View.Admin
{
    public partial class FormAbastecerPosicaoVazia : Form
    {
        /// <summary>
        /// Set by the constructor and used by both click handlers to look up and register items.
        /// </summary>
        public MaquinaDeVenda? maquinaDeVenda;
        public int linhaItem;
        public int colunaItem;
        public string titulo = "";
        /// <summary>
        /// Filled by montandoLayout and then passed to LayoutPadrao, which builds the visible page
        /// from it.
        /// </summary>
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Empty until a product is clicked, then shows that product's image; cleared again after a
        /// successful confirm.
        /// </summary>
        public Panel panelItemSelecionado = new Panel();
        /// <summary>
        /// A field rather than a local so that the selection handler can enable it and change its
        /// text, and the confirm handler can parse it.
        /// </summary>
        public TextBox txtPreco = new TextBox();
        /// <summary>
        /// Null until a catalogue button is clicked; confirm refuses to register while it is null
        /// and resets it after success.
        /// </summary>
        public Mercadorias? mercadoriaSelecionada;
        /// <summary>
        /// Shared by the two handlers: selection stores the registered price here, and confirm
        /// overwrites it by parsing txtPreco when that box is editable.
        /// </summary>
        public float preco;

        public FormAbastecerPosicaoVazia(MaquinaDeVenda mv,int linhaItem, int colunaItem)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen; // Centralizar o formulário na tela
            this.FormBorderStyle = FormBorderStyle.None; // Esconder barras de título e borda da janela
            this.Size = new Size(1080, 1000); // Tamanho da janela(Width x Height)
            this.BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = mv;
            this.linhaItem = linhaItem;
            this.colunaItem = colunaItem;
            this.panelItemSelecionado.Dock = DockStyle.Fill;
            
            titulo = "Adicionar Item";
            // Must run before LayoutPadrao is built, because it fills controles, which the layout
            // reads.
            montandoLayout();
            LayoutPadrao layout = new LayoutPadrao(this,titulo,controles,true);
            this.Controls.Add(layout.layoutPadrao());
        }
        private void montandoLayout()
        {

            // The catalogue goes in cell (0,0) and the detail column in (1,0).
            TableLayoutPanel tableLayoutPanel1 = LayoutTablePanel.tableLayout(2,1);
            tableLayoutPanel1.BackColor = Color.FromArgb(65, 224, 163);

            List<Mercadorias> mercadorias = Mercadorias.getAllDataDB();
            FlowLayoutPanel flowLayoutPanel = new FlowLayoutPanel();
            flowLayoutPanel.BackColor = Color.White;
            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.AutoScroll = true;
            flowLayoutPanel.WrapContents = true;
            flowLayoutPanel.VerticalScroll.Visible = false;
            flowLayoutPanel.VerticalScroll.Enabled = false;
            flowLayoutPanel.HorizontalScroll.Visible = false;
            flowLayoutPanel.HorizontalScroll.Enabled = false;

            foreach (Mercadorias mercadoria in mercadorias)
            {
                // The image is fetched once per product and reused for the button and, after a
                // click, for the preview panel.
                Image image = Imagens.baixar(Configuracoes.Configuracoes.urlBaseStorageSite+"/"+ mercadoria.foto_mercadoria);

                Button btnMercadoria = new Button();
                btnMercadoria.Name = mercadoria.mercadoria;
                btnMercadoria.Size = new Size(150, 150);
                btnMercadoria.BackgroundImage = image;
                btnMercadoria.BackgroundImageLayout = ImageLayout.Zoom;
                btnMercadoria.Tag = mercadoria.mercadoria;
                btnMercadoria.FlatStyle = FlatStyle.Flat;
                btnMercadoria.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                btnMercadoria.FlatAppearance.BorderSize = 0;
                btnMercadoria.FlatAppearance.MouseOverBackColor = Color.Transparent;
                btnMercadoria.FlatAppearance.MouseDownBackColor = Color.Transparent;
                // The factory method gives each button its own closure over this product and its
                // image, so a click selects the matching product.
                btnMercadoria.Click += selecionaItem(mercadoria,image);

                flowLayoutPanel.Controls.Add(btnMercadoria);
            }
            Panel panelPrincipal2 = new Panel();
            panelPrincipal2.Dock = DockStyle.Fill;

            TableLayoutPanel tableLayoutPanel2 = LayoutTablePanel.tableLayout(1, 4);

            Panel panelPrincipal3 = new Panel();
            panelPrincipal3.Dock = DockStyle.Fill;

            TextBox txtQuantidade = new TextBox();
            txtQuantidade.Text = "0";
            txtQuantidade.ReadOnly = true;
            // Only the +/− buttons can change this box, so its text is always an integer and
            // int.Parse in the handlers succeeds.
            txtQuantidade.Enabled = false;
            txtQuantidade.Dock = DockStyle.Fill;
            txtQuantidade.TextAlign = HorizontalAlignment.Center;
            // The panel has no parent yet, so this uses its height at creation, not its final
            // docked height.
            txtQuantidade.Font = new Font(txtQuantidade.Font.FontFamily, panelPrincipal3.Height);
            txtQuantidade.BorderStyle = BorderStyle.None;
            txtQuantidade.BackColor = Color.FromArgb(65, 224, 163);
            txtQuantidade.ForeColor = Color.White;

            Button btnComprar = Botoes.botaoAdicionar();
            btnComprar.Dock = DockStyle.Right;
            btnComprar.Click += incrementar(txtQuantidade);

            Button btnComprarMenos = Botoes.botaoRemover();
            btnComprarMenos.Dock = DockStyle.Left;
            btnComprarMenos.Click += decrementar(txtQuantidade);

            Button btnInformarVenda = Botoes.botaoPadrao();
            btnInformarVenda.Text = "Confirmar";
            btnInformarVenda.Dock = DockStyle.Fill;
            btnInformarVenda.ForeColor = Color.White;
            btnInformarVenda.BackColor = Color.FromArgb(55, 200, 145);
            btnInformarVenda.Click += confimarAbastecimento(txtQuantidade);



            // Docked controls added later are laid out first, so the Left and Right buttons take
            // their edges and the Fill text box gets the space between them.
            panelPrincipal3.Controls.Add(txtQuantidade);
            panelPrincipal3.Controls.Add(btnComprarMenos);
            panelPrincipal3.Controls.Add(btnComprar);

            Panel panelItem = new Panel();
            panelItem.Dock = DockStyle.Fill;

            Label label = Labels.label("Preço da Unidade", DockStyle.Top, 26);
            label.ForeColor = Color.White;
            label.Size = new Size(panelItem.Width, 80);


            txtPreco.Text = "0";
            txtPreco.ReadOnly = false;
            // Editable in principle but disabled until a selection finds the product unregistered
            // in this machine.
            txtPreco.Enabled = false;
            txtPreco.Dock = DockStyle.Fill;
            txtPreco.TextAlign = HorizontalAlignment.Center;
            // Uses the panel's height before layout; a height of 60 or less would give a size of
            // zero or below, which the Font constructor rejects.
            txtPreco.Font = new Font(txtPreco.Font.FontFamily, panelItem.Height-60);
            txtPreco.BackColor = Color.FromArgb(65, 224, 163);
            txtPreco.ForeColor = Color.White;


            panelItem.Controls.Add(txtPreco);
            // The label is added after the box, so its Top dock is applied first and the price box
            // fills what remains below it.
            panelItem.Controls.Add(label);


            // Rows top to bottom: preview image, quantity stepper, price, Confirm.
            tableLayoutPanel2.Controls.Add(panelItemSelecionado,0,0);
            tableLayoutPanel2.Controls.Add(panelPrincipal3, 0, 1);
            tableLayoutPanel2.Controls.Add(panelItem, 0, 2);
            tableLayoutPanel2.Controls.Add(btnInformarVenda, 0, 3);

            panelPrincipal2.Controls.Add(tableLayoutPanel2);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel,0,0);
            tableLayoutPanel1.Controls.Add(panelPrincipal2,1,0);
            controles.Add(tableLayoutPanel1);
        }
        /// <summary>
        /// Returns a click handler that stores the product and sets the price box depending on
        /// whether this machine already has it registered.
        /// </summary>
        private EventHandler selecionaItem(Mercadorias m, Image image)
        {
            return (sender, e) =>
            {

                mercadoriaSelecionada = m;
                // Only the first matching item is checked.
                List<Item> items = maquinaDeVenda.getAllItensByMercadoriaID(mercadoriaSelecionada.Id);
                if (items.Count > 0)
                {
                    Item item = items.First();
                    // An item row that exists but is not registered still needs a price typed by
                    // the user.
                    if (!item.cadastrado)
                    {
                        txtPreco.Text = "0.00";
                        txtPreco.Enabled = true;
                    }
                    else
                    {
                        txtPreco.Enabled = false;
                        // The box now carries a "R$ " prefix and can't be parsed, so the stored
                        // price is kept in preco for confirm to use.
                        txtPreco.Text = "R$ " + item.preco.ToString("F2");
                        preco = item.preco;
                    }
                }
                else
                {
                    txtPreco.Text = "0.00";
                    txtPreco.Enabled = true;
                }

                panelItemSelecionado.BackgroundImage = image;
                panelItemSelecionado.BackgroundImageLayout = ImageLayout.Zoom;


            };
        }
        /// <summary>
        /// Returns the Confirm handler; it needs a product, a quantity above 0 and a price above 0,
        /// or it shows an error dialog.
        /// </summary>
        private EventHandler confimarAbastecimento(TextBox quantidade)
        {
            return (sender, e) =>
            {
                try
                {
                    if (mercadoriaSelecionada != null && txtPreco.Enabled)
                    {
                        // On text that does not parse, TryParse sets preco to 0, which then fails
                        // the price check below; for example typing "5" gives preco 5.
                        float.TryParse(txtPreco.Text, out preco);
                    }
                    // Example: product chosen, quantity 3, price box "5" gives CadastrarItem(id,
                    // 3, 5, linhaItem, colunaItem).
                    if (mercadoriaSelecionada != null && int.Parse(quantidade.Text) > 0 && preco>0)
                    {
                        //OBTEM INFORMAÇÕES DO BANCO
                        Item itemDoOBanco = maquinaDeVenda.getAllItensByMercadoriaID(mercadoriaSelecionada.Id).FirstOrDefault();

                        // A new or unregistered item takes the typed price; a registered one keeps
                        // its stored price in preco, because the box then holds the "R$ " prefix.
                        if (itemDoOBanco == null || itemDoOBanco.cadastrado == false)
                        {
                            // float.Parse gets text that TryParse already accepted, since
                            // otherwise preco would be 0 and this branch would not run.
                            maquinaDeVenda.CadastrarItem(mercadoriaSelecionada.Id, int.Parse(quantidade.Text), float.Parse(txtPreco.Text), linhaItem, colunaItem);
                        }
                        else
                        {
                            maquinaDeVenda.CadastrarItem(mercadoriaSelecionada.Id, int.Parse(quantidade.Text), preco, linhaItem, colunaItem);
                        }

                        maquinaDeVenda.InicializaMercadorias(false);

                        DialogSucesso dialogSucesso = new DialogSucesso("Item Adicionado com Sucesso!", "Agora o item está disponível para compra!" + Environment.NewLine + "Mercadoria: " + mercadoriaSelecionada.mercadoria + Environment.NewLine + "Quantidade: " + quantidade.Text + Environment.NewLine + "Posição:Linha " + linhaItem + " Coluna " + colunaItem + Environment.NewLine);
                        dialogSucesso.ShowDialog();
                        // The state is reset before Close; Close ends the ShowDialog call of
                        // whichever form opened this one.
                        quantidade.Text = "0";
                        panelItemSelecionado.BackgroundImage = null;
                        mercadoriaSelecionada = null;
                        this.Close();
                    }
                    else
                    {
                        // Covers no product selected, a quantity of 0, or a price that is 0 or
                        // below.
                        DialogErro dialogErro = new DialogErro("Falha ao Abastecer Item", "Selecione um item da lista ao lado e informe a quatidade do item.");
                        dialogErro.ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception inside the handler lands here; if preco is still 0 the user is
                    // asked for a price, otherwise the full exception text is shown.
                    if(preco == 0)
                    {
                        DialogErro dialogErro = new DialogErro("Falha ao Cadastrar Item", "Informe o preço do item.");
                        dialogErro.ShowDialog();
                    }
                    else
                    {
                        DialogErro dialogErro = new DialogErro("Falha ao atualizar item", ex.ToString());
                        dialogErro.ShowDialog();
                    }
                    

                }
            };
        }
        /// <summary>
        /// Returns a handler that lowers the quantity by one and stops at 0: 1 becomes 0, 0 stays
        /// 0.
        /// </summary>
        private EventHandler decrementar(TextBox quantidade)
        {

            return (sender, e) =>
            {
                int valor = int.Parse(quantidade.Text);
                if (valor > 0)
                {
                    valor--;
                    quantidade.Text = string.Format("{0}", valor);
                }
            };
        }
        /// <summary>
        /// Returns a handler that raises the quantity by one with no upper limit.
        /// </summary>
        private EventHandler incrementar(TextBox quantidade)
        {
            return (sender, e) =>
            {
                int valor = int.Parse(quantidade.Text);
                valor++;
                quantidade.Text = string.Format("{0}", valor);
            };
        }
    }
}
