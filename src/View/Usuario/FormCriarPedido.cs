/*
 * Builds the ordering screen: a grid of item cards with minus and plus counters, a cart panel that
 * slides in from the right edge, and buttons that lead to order finalization or to admin login.
 * The chosen counts live in read-only text boxes. pedido() turns the non-zero counts into Pedido
 * entries in listaPedidos and redraws the cart, and avançarFinalizarPedido passes that same list
 * to FormFinalizarPedido. A one-second timer counts the seconds since the last click on any hooked
 * control and switches to the screen saver at 60. A second timer moves the cart 50 pixels per
 * tick, and panelCarrinhoAberto decides the direction.
 */
using MV_V1.Configuracoes;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Componentes.ProtetorDeTela;
using MV_V1.View.Layouts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace MV_V1.View.Usuario
{
    public partial class FormCriarPedido : Form
    {
        /// <summary>
        /// Supplies the card list, the item lookups made by pedido() and the order check run before
        /// finalization.
        /// </summary>
        public MaquinaDeVenda maquinaDeVenda;
        public string titulo = "Faça seu pedido!";
        /// <summary>
        /// montandoLayout fills this with the content panel and then the bottom control panel, and
        /// LayoutPadrao receives them in that order.
        /// </summary>
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Holds one box per item card, in card order; each box's Tag holds the item name that
        /// pedido() looks up.
        /// </summary>
        public List<TextBox> txtBoxQuantidades = new List<TextBox>();
        /// <summary>
        /// Only pedido() rebuilds this, so it reflects the counts from the last time the cart was
        /// opened; FormFinalizarPedido receives the same list object.
        /// </summary>
        public List<Pedido> listaPedidos = new List<Pedido>();
        private System.Windows.Forms.Timer timerPainelCarrinho;
        /// <summary>
        /// Added straight to the form instead of to controles, and it starts off-screen past the
        /// right edge.
        /// </summary>
        private Panel painelCarrinho;
        /// <summary>
        /// Flips only when a slide finishes, so during an animation it still describes where the
        /// panel started.
        /// </summary>
        private bool panelCarrinhoAberto = false;
        /// <summary>
        /// Kept as a field so the slide timer can disable the item cards while the cart is open.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel = new FlowLayoutPanel();
        private System.Windows.Forms.Timer timerProtetorDeTela = new System.Windows.Forms.Timer();
        /// <summary>
        /// Counts the seconds since the last hooked click; timerAtividade compares it with 60.
        /// </summary>
        private int contadorTimer = 0;

        public FormCriarPedido(MaquinaDeVenda maquinaDeVenda)
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            this.BackColor = Color.FromArgb(55, 200, 145);
            this.maquinaDeVenda = maquinaDeVenda;
            timerProtetorDeTela.Enabled = true;
            timerProtetorDeTela.Interval = 1000;
            timerProtetorDeTela.Tick += timerAtividade;
            // montandoLayout must run before LayoutPadrao is created, because it fills controles
            // and adds the cart panel. Because the cart is added to Controls first, it sits at
            // index 0, the top of the z-order, so it slides over the layout.
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, this.titulo, controles, false);
            this.Controls.Add(layoutPadrao.layoutPadrao());

            //Percorre todos os controles e verifica se o timer deve ser reseado quando o usuario clickar na tela
            foreach (Control c in GetAll(this))
            {
                // The match by Name skips only the cart panel itself, so its children (the gray
                // item area and its continue button) still reset the counter and close an open
                // cart. Controls created later, such as the rows that listarItens adds to the
                // cart, are not hooked.
                if (c.Name != "painelCarrinho")
                {
                    c.Click += clickNaTela;
                }
            }
        }
        /// <summary>
        /// Recurses into every child and yields each child's descendants before the direct
        /// children; the root itself is never yielded. The sequence is lazy, so it is read while
        /// the constructor's loop runs.
        /// </summary>
        public IEnumerable<Control> GetAll(Control control)
        {
            var controls = control.Controls.Cast<Control>();
            return controls.SelectMany(ctrl => GetAll(ctrl)).Concat(controls);
        }
        private void timerAtividade(object sender, EventArgs e)
        {
            contadorTimer++;
            // The test uses == so the switch happens once: ticks that arrive while the modal
            // loading dialog is open push the counter past 60 without repeating it. For example,
            // with no clicks the 60th tick comes after about a minute.
            if (contadorTimer == 60)
            {
                DialogCarregando dialogCarregando = new DialogCarregando(300);
                dialogCarregando.ShowDialog();
                Application.DoEvents();
                ProtetorDeTela protetorDeTela = new ProtetorDeTela(maquinaDeVenda);
                protetorDeTela.Show();
                // The form is hidden rather than closed, and its timer is switched off so the
                // hidden form stops counting.
                this.Hide();
                timerProtetorDeTela.Enabled = false;
            }
        }
        private void clickNaTela(object sender, EventArgs e)
        {
            contadorTimer = 0;
            // Starting the slide timer while the flag is true moves the cart back out, so any
            // hooked click closes an open cart.
            if (panelCarrinhoAberto)
            {
                timerPainelCarrinho.Enabled = true;
            }
        }
        public void montandoLayout()
        {
            // The item cards fill the middle, and the bottom panel holds the cart and gear
            // buttons.
            Panel panelContent = new Panel();
            panelContent.Dock = DockStyle.Fill;
            panelContent.BackColor = Color.FromArgb(65, 224, 163);
            panelContent.Controls.Add(inicializarItens());

            Panel panelControle = new Panel();
            panelControle.Dock = DockStyle.Bottom;

            Button btnAvancar = Botoes.botaoPadrao();
            btnAvancar.Text = "Continuar →";
            btnAvancar.ForeColor = Color.White;
            btnAvancar.BackColor = Color.FromArgb(38, 181, 126);
            btnAvancar.Dock = DockStyle.Right;
            btnAvancar.Size = new System.Drawing.Size(200, btnAvancar.Height);
            btnAvancar.Click += avançarFinalizarPedido;

            Button btnCarrinho = Botoes.botaoPadrao();
            // Icons load from the configured folder while the constructor runs; if a file is
            // missing, Image.FromFile throws there.
            btnCarrinho.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/shopping-cart.png");
            btnCarrinho.BackgroundImageLayout = ImageLayout.Zoom;
            btnCarrinho.ForeColor = Color.White;
            btnCarrinho.BackColor = Color.FromArgb(38, 181, 126);
            btnCarrinho.Dock = DockStyle.Right;
            btnCarrinho.Size = new System.Drawing.Size(200, btnCarrinho.Height);
            btnCarrinho.Click += mostrarCarrinho;

            Button btnAdminLogin = Botoes.botaoPadrao();
            btnAdminLogin.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/gear.png");
            btnAdminLogin.BackgroundImageLayout = ImageLayout.Zoom;
            btnAdminLogin.Dock = DockStyle.Left;
            btnAdminLogin.Size = new System.Drawing.Size(30, 30);
            btnAdminLogin.Click += loginAdmin;
            btnAdminLogin.MouseEnter += (s, e) => { btnAdminLogin.BackColor = Color.FromArgb(55, 200, 145); };
            btnAdminLogin.MouseLeave += (s, e) => { btnAdminLogin.BackColor = Color.FromArgb(55, 200, 145); };

            panelControle.Controls.Add(btnCarrinho);
            panelControle.Controls.Add(btnAdminLogin);





            Panel panelItensCarrinho = new Panel();
            panelItensCarrinho.Name = "painelItensCarrinho";
            panelItensCarrinho.Dock = DockStyle.Fill;
            panelItensCarrinho.BackColor = Color.LightGray;

            painelCarrinho = new Panel();
            painelCarrinho.Name = "painelCarrinho";
            // Sized to the full screen height and placed at an x equal to the screen width, so it
            // waits just past the right edge until the slide timer moves it.
            painelCarrinho.Size = new Size(450, Configuracoes.Configuracoes.obterAlturaTela());
            painelCarrinho.Location = new Point(Configuracoes.Configuracoes.obterLarguraTela(), 0);

            Button btnCarrinhoVoltar = Botoes.botaoPadrao();
            btnCarrinhoVoltar.Text = "←";
            btnCarrinhoVoltar.ForeColor = Color.White;
            btnCarrinhoVoltar.BackColor = Color.FromArgb(38, 181, 126);
            btnCarrinhoVoltar.Dock = DockStyle.Fill;
            btnCarrinhoVoltar.Size = new Size(panelControle.Width, 80);
            btnCarrinhoVoltar.Click += mostrarCarrinho;

            Button btnCarrinhoAvançar = Botoes.botaoPadrao();
            btnCarrinhoAvançar.Text = "Continuar →";
            btnCarrinhoAvançar.ForeColor = Color.White;
            btnCarrinhoAvançar.BackColor = Color.FromArgb(38, 181, 126);
            btnCarrinhoAvançar.Dock = DockStyle.Bottom;
            btnCarrinhoAvançar.Size = new Size(panelControle.Width, 100);
            btnCarrinhoAvançar.Click += avançarFinalizarPedido;

            // pedido() finds this item area again by its Name, painelItensCarrinho, when it
            // refreshes the cart.
            painelCarrinho.Controls.Add(panelItensCarrinho);
            painelCarrinho.Controls.Add(btnCarrinhoAvançar);

            this.Controls.Add(painelCarrinho);

            // Each tick moves the cart 50 pixels in whichever direction timerPainelCarrinho_Tick
            // chooses.
            timerPainelCarrinho = new System.Windows.Forms.Timer();
            timerPainelCarrinho.Interval = 10; // Intervalo em milissegundos
            timerPainelCarrinho.Enabled = false;
            timerPainelCarrinho.Tick += timerPainelCarrinho_Tick;

            controles.Add(panelContent);
            controles.Add(panelControle);

        }



        /// <summary>
        /// Validates the list with verificaPedido; any exception is shown by its message in
        /// DialogErro, and the finalization screen does not open.
        /// </summary>
        private void avançarFinalizarPedido(object sender, EventArgs e)
        {
            try
            {
                maquinaDeVenda.verificaPedido(listaPedidos);
                // The screen saver must stay off while the modal finalization form is open,
                // because the timer would keep ticking during ShowDialog.
                timerProtetorDeTela.Enabled = false;
                FormFinalizarPedido finalizarPedido = new FormFinalizarPedido(maquinaDeVenda, listaPedidos, this);
                finalizarPedido.ShowDialog();
                finalizarPedido.Dispose();
                if (!Visible) Dispose(); // pedido pago: o Pagamento abriu um novo FormCriarPedido
                // The timer resumes only if this form was not disposed; the counter keeps the
                // value it had before the dialog.
                timerProtetorDeTela.Enabled = !IsDisposed;
            }
            catch (Exception ex)
            {
                DialogErro dialogErro = new DialogErro(ex.Message, "");
                dialogErro.ShowDialog();
            }


        }
        /// <summary>
        /// Both branches only start the slide timer, and the tick picks open or close from
        /// panelCarrinhoAberto. When opening, pedido() first rebuilds the list and the cart
        /// contents, then the 100 ms sleep blocks the UI thread. A click during an opening slide
        /// still sees the flag as false and rebuilds again.
        /// </summary>
        private void mostrarCarrinho(object sender, EventArgs e)
        {

            if (panelCarrinhoAberto == false)
            {
                pedido();

                System.Threading.Thread.Sleep(100);
                timerPainelCarrinho.Enabled = true;
            }
            else
            {
                timerPainelCarrinho.Enabled = true;
            }



        }


        private void timerPainelCarrinho_Tick(object sender, EventArgs e)
        {
            if (panelCarrinhoAberto == false)
            {
                // The target left edge is ClientSize.Width minus the panel width. For example, a
                // client width of 1920 and a panel width of 450 give 1470: from 1920 that is nine
                // ticks of 50 pixels, landing exactly. A gap that is not a multiple of 50
                // overshoots by less than 50 pixels.
                if (painelCarrinho.Left > ClientSize.Width - painelCarrinho.Width)
                {
                    this.painelCarrinho.Left -= 50; // Move o painel para a esquerda
                }
                else
                {
                    timerPainelCarrinho.Enabled = false;
                    panelCarrinhoAberto = true;
                    // The item cards are disabled while the cart is open, so counts cannot change
                    // under the list being shown.
                    flowLayoutPanel.Enabled = false;
                }
            }
            else
            {
                // Closing moves the panel right until its left edge reaches the client width,
                // which puts it just off-screen again.
                if (painelCarrinho.Left < ClientSize.Width)
                {
                    this.painelCarrinho.Left += 50;
                }
                else
                {
                    timerPainelCarrinho.Enabled = false;
                    panelCarrinhoAberto = false;
                    flowLayoutPanel.Enabled = true;
                }
            }

        }
        /// <summary>
        /// Builds one row per entry in listaPedidos. Each row is a two-column table: a picture,
        /// then a three-row stack of name, quantity and line total. An empty list gives an empty
        /// table.
        /// </summary>
        public TableLayoutPanel listarItens()
        {

            TableLayoutPanel tableLayout = LayoutTablePanel.tableLayout(1, 1);
            tableLayout.BackColor = Color.LightGray;
            tableLayout.AutoScroll = true;

            for (int i = 0; i < listaPedidos.Count; i++)
            {
                TableLayoutPanel tableLayoutItens = LayoutTablePanel.tableLayout(2, 1);
                tableLayoutItens.BackColor = Color.White;

                //carrega imagem
                PictureBox pictureBoxItem = new PictureBox();
                pictureBoxItem.Dock = DockStyle.Fill;
                Image image = Imagens.baixar(listaPedidos[i].linkImagem);
                pictureBoxItem.BackgroundImage = image;
                pictureBoxItem.BackgroundImageLayout = ImageLayout.Zoom;

                tableLayoutItens.Controls.Add(pictureBoxItem, 0, 0);

                TableLayoutPanel tableLayoutDados = LayoutTablePanel.tableLayout(1, 3);

                Label labelNome = Labels.label(listaPedidos[i].nomeItem, DockStyle.Fill, 14);
                labelNome.TextAlign = ContentAlignment.MiddleCenter;

                Label labelQunatidade = Labels.label(String.Format("Quantidade: {0}", listaPedidos[i].quantidade), DockStyle.Fill, 14);
                labelQunatidade.TextAlign = ContentAlignment.MiddleCenter;

                // The line total comes from PrecoPedido and is formatted with two decimal places.
                Label labelPreco = Labels.label("Total: R$ " + listaPedidos[i].PrecoPedido().ToString("F2"), DockStyle.Fill, 14);
                labelPreco.TextAlign = ContentAlignment.MiddleCenter;

                tableLayoutDados.Controls.Add(labelNome, 0, 0);
                tableLayoutDados.Controls.Add(labelQunatidade, 0, 1);
                tableLayoutDados.Controls.Add(labelPreco, 0, 2);

                tableLayoutItens.Controls.Add(tableLayoutDados, 1, 0);
                tableLayoutItens.Dock = DockStyle.Top;
                // Each row is placed at index i, so the cart follows list order.
                tableLayout.Controls.Add(tableLayoutItens, 0, i);

            }
            return tableLayout;
        }
        public FlowLayoutPanel inicializarItens()
        {
            // Configures the shared flowLayoutPanel field; it runs once, from montandoLayout,
            // because each call would add every card again to the same panel.
            flowLayoutPanel.BackColor = Color.White;

            flowLayoutPanel.Dock = DockStyle.Fill;
            flowLayoutPanel.AutoScroll = true;
            flowLayoutPanel.WrapContents = true;
            // Scrolling stays available through AutoScroll while both scroll bars are hidden and
            // disabled.
            flowLayoutPanel.VerticalScroll.Visible = false;
            flowLayoutPanel.VerticalScroll.Enabled = false;
            flowLayoutPanel.HorizontalScroll.Visible = false;
            flowLayoutPanel.HorizontalScroll.Enabled = false;
            flowLayoutPanel.BackColor = Color.Transparent;

            List<Pedido> itensInfo = maquinaDeVenda.GetItensInfo();
            foreach (Pedido itemInfo in itensInfo)
            {
                // Entries named invalido, in any letter case, are skipped.
                if (itemInfo.nomeItem.ToLower() != "invalido")
                {

                    Image image = Imagens.baixar(itemInfo.linkImagem);


                    // Only entries with a non-zero quantidade get a card, and that quantity is
                    // also the plus button's cap.
                    if (itemInfo.quantidade != 0)
                    {


                        Button btnItem = new Button();
                        btnItem.Name = itemInfo.nomeItem;
                        btnItem.Size = new System.Drawing.Size(60, 90);
                        btnItem.BackgroundImage = image;
                        btnItem.BackgroundImageLayout = ImageLayout.Zoom;

                        //tipo mercadoria
                        btnItem.Tag = itemInfo.nomeItem;
                        btnItem.Dock = DockStyle.Fill;
                        btnItem.FlatStyle = FlatStyle.Flat;
                        btnItem.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
                        btnItem.FlatAppearance.BorderSize = 0;
                        btnItem.FlatAppearance.MouseOverBackColor = Color.Transparent;
                        btnItem.FlatAppearance.MouseDownBackColor = Color.Transparent;

                        Panel panel = new Panel();
                        panel.Size = new System.Drawing.Size(250, 280);

                        Panel panelDireita = new Panel();
                        panelDireita.Dock = DockStyle.Bottom;
                        panelDireita.Size = new Size(panelDireita.Width, 50);


                        TableLayoutPanel tableLayoutContador = LayoutTablePanel.tableLayout(3, 1);

                        TextBox txtBoxQuantidade = new TextBox();
                        // The Name joins the item name and the image link, while the Tag keeps the
                        // bare name that pedido() passes to getItemByName.
                        txtBoxQuantidade.Name = "quantidade_" + itemInfo.nomeItem + "_" + itemInfo.linkImagem;
                        txtBoxQuantidade.Tag = itemInfo.nomeItem;

                        txtBoxQuantidade.Multiline = true;
                        // Read-only, so within this code only the minus and plus handlers change
                        // the text, which keeps it a value that int.Parse accepts.
                        txtBoxQuantidade.ReadOnly = true;

                        txtBoxQuantidade.BackColor = Color.FromArgb(65, 224, 163);
                        txtBoxQuantidade.ForeColor = Color.White;
                        txtBoxQuantidade.Text = "0";
                        txtBoxQuantidade.Dock = DockStyle.Fill;
                        txtBoxQuantidade.TextAlign = HorizontalAlignment.Center;
                        txtBoxQuantidade.Font = new Font(MV_V1.View.Componentes.Fonte.fonte, 28, FontStyle.Bold);
                        txtBoxQuantidade.BorderStyle = BorderStyle.None;

                        txtBoxQuantidades.Add(txtBoxQuantidade);


                        Button btnMenos = MV_V1.View.Componentes.Botoes.botaoRemover();
                        btnMenos.Name = "BotaoRem_" + itemInfo.nomeItem;
                        // Each handler is a closure over this card's own box, so cards never share
                        // a count.
                        btnMenos.Click += decrementar(txtBoxQuantidade, itemInfo.nomeItem);



                        Button btnMais = MV_V1.View.Componentes.Botoes.botaoAdicionar();
                        btnMais.Name = "BotaoAdd_" + itemInfo.nomeItem;
                        btnMais.Click += incrementar(txtBoxQuantidade, itemInfo.nomeItem, itemInfo.quantidade);


                        tableLayoutContador.Controls.Add(btnMenos, 0, 0);
                        tableLayoutContador.Controls.Add(txtBoxQuantidade, 1, 0);
                        tableLayoutContador.Controls.Add(btnMais, 2, 0);

                        panelDireita.Controls.Add(tableLayoutContador);

                        panel.Controls.Add(btnItem);
                        panel.Controls.Add(panelDireita);

                        flowLayoutPanel.Controls.Add(panel);
                    }
                }
            }
            return flowLayoutPanel;

        }

        /// <summary>
        /// Returns a click handler bound to one box and its stock cap. For example, with a cap of 3
        /// the box goes 0, 1, 2, 3, and further clicks leave it at 3.
        /// </summary>
        private EventHandler incrementar(TextBox textBox, string nome, int quantidadeMaxima)
        {
            return (sender, e) =>
            {
                // Lógica de incremento específica para cada item
                int numero = int.Parse(textBox.Text);
                if (numero < quantidadeMaxima)
                {
                    numero++;
                    textBox.Text = String.Format("{0}", numero);
                }
            };
        }
        /// <summary>
        /// The lower bound is zero, so a click at 0 changes nothing.
        /// </summary>
        private EventHandler decrementar(TextBox textBox, string nome)
        {
            return (sender, e) =>
            {
                // Lógica de decremento específica para cada item
                int numero = int.Parse(textBox.Text);
                if (numero > 0)
                {
                    numero--;
                    textBox.Text = String.Format("{0}", numero);
                }
            };
        }

        /// <summary>
        /// Both timers are stopped before the modal loading dialog, so neither the screen saver nor
        /// a slide fires during the switch. Once the login form is shown, this form is closed
        /// rather than hidden.
        /// </summary>
        private void loginAdmin(object sender, EventArgs e)
        {
            timerPainelCarrinho.Stop();
            timerPainelCarrinho.Enabled = false;
            timerProtetorDeTela.Stop();
            timerProtetorDeTela.Enabled = false;
            DialogCarregando dialogCarregando = new DialogCarregando(300);
            dialogCarregando.ShowDialog();
            Application.DoEvents();
            FormLogin f = new FormLogin(maquinaDeVenda);
            f.Show();
            dialogCarregando.Close();
            this.Close();

        }



        /// <summary>
        /// Rebuilds listaPedidos from scratch. Each box with a count above zero is looked up by its
        /// Tag name: the first matching Item supplies id, name, image link and price, and the box
        /// supplies the quantity. A name with no match is dropped. For example, boxes showing 2, 0
        /// and 1 give two entries.
        /// </summary>
        private void pedido()
        {
            listaPedidos.Clear();

            foreach (TextBox textBox in txtBoxQuantidades)
            {
                if (int.Parse(textBox.Text) > 0)
                {
                    List<Item> listaItems = maquinaDeVenda.getItemByName((string)textBox.Tag);
                    if (listaItems.Count > 0)
                    {
                        Item item = listaItems.First();
                        Pedido p = new Pedido(item.id_mercadoria, item.nome, item.GetLinkImagem(), int.Parse(textBox.Text), item.preco);
                        listaPedidos.Add(p);
                    }
                }

            }
            // Old rows are removed from the item area before the second loop adds a fresh table
            // from listarItens, so the cart shows only the new list.
            foreach (Control c in painelCarrinho.Controls)
            {
                if (c.Name.Equals("painelItensCarrinho"))
                {
                    c.Controls.Clear();
                }
            }
            foreach (Control c in painelCarrinho.Controls)
            {
                if (c.Name.Equals("painelItensCarrinho"))
                {
                    c.Controls.Add(listarItens());

                }
            }

        }
        /// <summary>
        /// Stops both timers so no tick reaches a closing form; the Close in loginAdmin also comes
        /// through here.
        /// </summary>
        private void FormCriarPedido_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.timerPainelCarrinho.Stop();
            this.timerPainelCarrinho.Enabled = false;
            this.timerProtetorDeTela.Stop();
            this.timerProtetorDeTela.Enabled = false;


        }
    }
}
