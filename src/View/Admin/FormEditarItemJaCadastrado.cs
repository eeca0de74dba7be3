/*
 * Shows one vending machine slot that already holds an item. The view has the item's image, a
 * stock count that only the plus and minus buttons change, and an editable unit price. The
 * constructor loads the item at the given row and column from MaquinaDeVenda. montandoLayout then
 * fills the shared controles list, and LayoutPadrao wraps that list with the item name as the
 * title, so the list must be complete before LayoutPadrao is created. Confirmar writes the count
 * and the price back through MaquinaDeVenda, and Retirar Item removes the slot's item; either
 * success closes the form.
 */
using CircularProgressBar;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WinFormAnimation;

namespace MV_V1.View.Admin
{
    public partial class FormEditarItemJaCadastrado: Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public int linhaItem;
        public int colunaItem;
        /// <summary>
        /// Read once in the constructor; its id_maquina and id_mercadoria are the keys the save
        /// handler writes to, and its nome becomes the window title.
        /// </summary>
        public Item item;
        public string titulo = "";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Kept as a field rather than a local so the save handler can read the final count after
        /// the plus and minus handlers have changed its text.
        /// </summary>
        public TextBox quantidade = new TextBox();
        public TextBox preco = new TextBox();
        public FormEditarItemJaCadastrado(MaquinaDeVenda mv, int linhaItem, int colunaItem)
        {
            InitializeComponent();
            var resolution = Screen.PrimaryScreen.Bounds;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.None;
            // Full screen width and a height 500 pixels short of the primary screen, e.g. a
            // 1920x1080 screen gives a centred 1920x580 window.
            this.Size = new System.Drawing.Size(resolution.Width, resolution.Height - 500);
            this.BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = mv;
            this.linhaItem = linhaItem;
            this.colunaItem = colunaItem;
            // Must come before montandoLayout, which reads this item's image link, count and
            // price.
            this.item = maquinaDeVenda.getItem(linhaItem, colunaItem);
            montandoLayout();
            titulo = item.nome;
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, true);
            this.Controls.Add(layoutPadrao.layoutPadrao());
        }

        private void montandoLayout()
        {
            // Layout Padrao
            TableLayoutPanel table2Lines = LayoutTablePanel.tableLayout(2, 1);
            table2Lines.BackColor = Color.FromArgb(65, 224, 163);

            // Imagem do produto
            var image = Imagens.baixar(this.item.GetLinkImagem());
            Panel panelImagem = new Panel();
            panelImagem.Dock = DockStyle.Fill;
            panelImagem.BackgroundImage = image;
            panelImagem.BackgroundImageLayout = ImageLayout.Zoom; // Para ajustar a imagem automaticamente
            Panel panelInputs = new Panel();
            panelInputs.Dock = DockStyle.Fill;

            //inputs Form

            // Montando layout e componentes para insert no install do produto
            TableLayoutPanel tableLinhaCompleta = LayoutTablePanel.tableLayout(1, 4);
            
            // Label Qtd e Input
            Panel panelQtd = new Panel();
            panelQtd.Dock = DockStyle.Fill;
            Label labelQtd = Labels.label("Quantidade", DockStyle.Top, 22);
            labelQtd.ForeColor = Color.White;
            labelQtd.Size = new Size(panelQtd.Width, 80);
            quantidade.Text = $"{this.item.quantidade}";
            // Read-only and disabled, so the count changes only through the plus and minus
            // buttons, which always write a whole number that int.Parse accepts.
            quantidade.ReadOnly = true;
            quantidade.Enabled = false;
            quantidade.Dock = DockStyle.Fill;
            quantidade.TextAlign = HorizontalAlignment.Center;
            // The font size comes from the panel's height read before the panel is docked and laid
            // out, so it reflects the panel's initial height, not its final one.
            quantidade.Font = new System.Drawing.Font(quantidade.Font.FontFamily, panelQtd.Height);
            quantidade.BorderStyle = BorderStyle.None;
            quantidade.BackColor = Color.FromArgb(65, 224, 163);
            quantidade.ForeColor = Color.White;
            

            // Input e Label Preco
            Panel panelPreco = new Panel();
            panelPreco.Dock = DockStyle.Fill;
            Label labelPreco = Labels.label("Preço da Unidade (R$)", DockStyle.Top, 22);
            labelPreco.ForeColor = Color.White;
            labelPreco.Size = new Size(panelPreco.Width, 80);
            // Formatted with two decimals in the current culture; the save handler parses it back
            // with float.Parse in the same culture.
            preco.Text = this.item.preco.ToString("F2");
            preco.ReadOnly = false;
            preco.Enabled = true;
            preco.Dock = DockStyle.Fill;
            preco.TextAlign = HorizontalAlignment.Center;
            preco.Font = new System.Drawing.Font(preco.Font.FontFamily, panelPreco.Height - 60);
            preco.BorderStyle = BorderStyle.None;
            preco.BackColor = Color.FromArgb(65, 224, 163);
            preco.ForeColor = Color.White;

            // Maximized Buttons
            Button botaoAtualizar = Componentes.Botoes.botaoPadrao();
            botaoAtualizar.Text = "Confirmar";
            botaoAtualizar.ForeColor = Color.White;
            botaoAtualizar.BackColor = Color.FromArgb(55, 200, 145);
            botaoAtualizar.Dock = DockStyle.Fill;
            botaoAtualizar.Click += new System.EventHandler(confimarSalvar);

            Button botaoRetirarItem = Componentes.Botoes.botaoPadrao();
            botaoRetirarItem.Text = "Retirar Item";
            botaoRetirarItem.ForeColor = Color.White;
            botaoRetirarItem.BackColor = Color.FromArgb(234, 9, 61);
            botaoRetirarItem.Dock = DockStyle.Fill;
            // removerItem returns a handler that keeps the row and column passed here.
            botaoRetirarItem.Click += removerItem(this.linhaItem, this.colunaItem);

            //incremento e decremento
            Button botaoIncrementarQtd = Componentes.Botoes.botaoAdicionar();
            botaoIncrementarQtd.Dock = DockStyle.Right;
            botaoIncrementarQtd.Click += incrementar(this.quantidade);
            
            Button botaoDecrementarQtd = Componentes.Botoes.botaoRemover();
            botaoDecrementarQtd.Dock = DockStyle.Left;
            botaoDecrementarQtd.Click += decrementar(this.quantidade);
            
            // Adicionando componentes no panel
            panelQtd.Controls.Add(quantidade);
            // The Fill text box was added just before these docked controls, so under WinForms
            // docking order it takes only the space the buttons and label leave.
            panelQtd.Controls.Add(botaoDecrementarQtd);
            panelQtd.Controls.Add(botaoIncrementarQtd);
            panelQtd.Controls.Add(labelQtd);
            panelPreco.Controls.Add(preco);
            panelPreco.Controls.Add(labelPreco);
            //Adicionando no panel de inputs
            tableLinhaCompleta.Controls.Add(panelQtd, 0, 0);
            tableLinhaCompleta.Controls.Add(panelPreco, 0, 1);
            tableLinhaCompleta.Controls.Add(botaoAtualizar, 0, 2);
            tableLinhaCompleta.Controls.Add(botaoRetirarItem, 0, 3);
            panelInputs.Controls.Add(tableLinhaCompleta);
            // Panels nos layout
            table2Lines.Controls.Add(panelImagem, 0, 0);
            table2Lines.Controls.Add(panelInputs, 1, 0);
            controles.Add(table2Lines);

        }

        /// <summary>
        /// Saves the count first and the price second. If the price text does not parse, the
        /// exception arrives after the count is already written. The error dialog then shows the
        /// full exception text and the form stays open.
        /// </summary>
        private void confimarSalvar(object sender, EventArgs e)
        {
            try
            {
                maquinaDeVenda.AtualizarQuantidadeItem(this.item.id_maquina, int.Parse(quantidade.Text));
                maquinaDeVenda.AtualizarPrecoMercadoria(this.item.id_mercadoria, float.Parse(preco.Text));

                DialogSucesso ds = new DialogSucesso("Item Atualizado com Sucesso!", "Agora o item está atualizado e disponível para compra!");
                ds.ShowDialog();
                this.Close();
            }
            catch (Exception erro)
            {
                DialogErro er = new DialogErro("Falha ao atualizar item", erro.ToString());
                er.ShowDialog();
            }
        }

        /// <summary>
        /// Builds a Click handler whose slot coordinates are fixed when it is created. On success
        /// it closes the form; on failure it shows an error with an empty detail and leaves the
        /// form open.
        /// </summary>
        private EventHandler removerItem(int linhaItem, int colunaItem)
        {
            return delegate (object sender, EventArgs e) {
                try
                {
                    // Chama a função 'excluirItem' da camada Model
                    maquinaDeVenda.excluirItem(linhaItem, colunaItem);

                    DialogSucesso ds = new DialogSucesso("Item Retirado com Sucesso!", "");
                    ds.ShowDialog();
                    this.Close();
                }
                catch (Exception erro)
                {
                    DialogErro de = new DialogErro("Falha ao retirar item", "");
                    de.ShowDialog();
                }

            };
        }

        /// <summary>
        /// Returns a handler that lowers the shown count by one but stops at zero, e.g. 1 becomes 0
        /// and a further click leaves 0; nothing is saved until Confirmar.
        /// </summary>
        private EventHandler decrementar(System.Windows.Forms.TextBox quantidade)
        {
            return delegate (object sender, EventArgs e) {
                int qtd = int.Parse(quantidade.Text);
                if (qtd > 0)
                {
                    qtd -= 1;
                    quantidade.Text = $"{qtd}";
                }

            };
        }

        /// <summary>
        /// Returns a handler that raises the shown count by one with no upper bound; like
        /// decrementar, it only changes the text box.
        /// </summary>
        private EventHandler incrementar(System.Windows.Forms.TextBox quantidade)
        {
            // 'delegate' para pode passar paramentros junto do evento
            return delegate (object sender, EventArgs e) {
                // Sobreescrevendo o 'EventHandler' no objeto
                int qtd = int.Parse(quantidade.Text);
                qtd += 1;
                quantidade.Text = $"{qtd}";
            };
        }
    }
}
