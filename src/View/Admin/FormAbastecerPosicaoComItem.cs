/*
 * Restocking screen for one slot of the vending machine, addressed by row and column. The
 * constructor fetches the slot's item and builds its content into the controles list before
 * handing that list and the item's name to LayoutPadrao. The minus and plus buttons only change
 * the number shown in a read-only text box. Confirm turns the difference between that number and
 * the stored quantity into an add or a withdraw on the item. Remove empties the slot. Each action
 * reports its result in a modal dialog and closes this form only on success.
 */
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Admin
{
    public class FormAbastecerPosicaoComItem : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public int linhaItem, colunaItem;
        public Item item;
        public string titulo = "";
        /// <summary>
        /// Filled by montandoLayout and passed to LayoutPadrao, so it must be populated before the
        /// LayoutPadrao is created.
        /// </summary>
        public List<Control> controles = new List<Control>();
        System.ComponentModel.IContainer components = null;

        public FormAbastecerPosicaoComItem(MaquinaDeVenda mv, int linhaItem, int colunaItem)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.None;
            Size = new Size(1080, 1000);
            BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = mv;
            this.linhaItem = linhaItem;
            this.colunaItem = colunaItem;
            // The same Item object is kept and changed later by the confirm handler, so changes go
            // to the machine's item and not to a copy.
            this.item = maquinaDeVenda.getItem(linhaItem, colunaItem);
            montandoLayout();
            titulo = item.nome;
            LayoutPadrao layout = new LayoutPadrao(this,titulo, controles,true);
            Controls.Add(layout.layoutPadrao());
        }

        private void montandoLayout()
        {
            // Two columns in one row: the product image goes in column 0 and the controls in
            // column 1.
            TableLayoutPanel canvas = LayoutTablePanel.tableLayout(2,1);
            canvas.BackColor = Color.FromArgb(65, 224, 163);

            // The picture is downloaded synchronously while the form is being constructed. Without
            // it (no link, a broken link or no network) the form opens with no picture.
            Image imageFromWeb = Imagens.baixar(item.GetLinkImagem());
            Panel imagem = new Panel()
            {
                Dock = DockStyle.Fill,
                BackgroundImage = imageFromWeb,
                BackgroundImageLayout = ImageLayout.Zoom
            };

            Panel painelBotoes = new Panel()
            {
                Dock = DockStyle.Fill,
            };
           
            TableLayoutPanel tabelaBotoes = LayoutTablePanel.tableLayout(1,4);

            Panel painelQuantidade = new Panel()
            {
                Dock = DockStyle.Fill,
            };
            Label labelQuantidade = Labels.label("Quantidade", DockStyle.Top, 22);
            labelQuantidade.ForeColor = Color.White;
            labelQuantidade.Size = new Size(painelQuantidade.Width, 80);
            TextBox quantidadeT = new TextBox()
            {
                Text = $"{item.quantidade}",
                ReadOnly = true,
                Enabled = false,
                Dock = DockStyle.Fill,
                TextAlign = HorizontalAlignment.Center,
                Font = new System.Drawing.Font(new TextBox().Font.FontFamily, painelQuantidade.Height),
                BorderStyle = BorderStyle.None,
                BackColor = Color.FromArgb(65, 224, 163),
                ForeColor = Color.White,
            };

            Button botaoAdicionarQuantidade = Botoes.botaoAdicionar();
            botaoAdicionarQuantidade.Dock = DockStyle.Right;
            // Each handler closes over this text box, which holds the pending count until Confirm
            // is pressed.
            botaoAdicionarQuantidade.Click += incrementar(quantidadeT);
            Button botaoSubtrairQuantidade = Botoes.botaoRemover();
            botaoSubtrairQuantidade.Dock = DockStyle.Left;
            botaoSubtrairQuantidade.Click += decrementar(quantidadeT);



            // The fill text box is added first, and docking handles the most recently added
            // controls first. So the label takes the top, the plus and minus buttons take the
            // right and left edges, and the text box fills the rest.
            painelQuantidade.Controls.Add(quantidadeT);
            painelQuantidade.Controls.Add(botaoSubtrairQuantidade);
            painelQuantidade.Controls.Add(botaoAdicionarQuantidade);
            painelQuantidade.Controls.Add(labelQuantidade);
         

            Button confirmar = Botoes.botaoPadrao();
            confirmar.Text = "Confirmar";
            confirmar.ForeColor = Color.White;
            confirmar.BackColor = Color.FromArgb(55, 200, 145);
            confirmar.Dock = DockStyle.Fill;
            confirmar.Click += confimarAbastecimento(quantidadeT);

            Button excluirItem = Botoes.botaoPadrao();
            excluirItem.Text = "Retirar Item";
            excluirItem.ForeColor = Color.White;
            excluirItem.BackColor = Color.FromArgb(234, 9, 61);
            excluirItem.Dock = DockStyle.Fill;
            excluirItem.Click += removerItem(linhaItem,colunaItem);

            // Row 1 is left empty as a gap between the quantity controls and the action buttons.
            tabelaBotoes.Controls.Add(painelQuantidade, 0, 0);
            tabelaBotoes.Controls.Add(confirmar, 0, 2);
            tabelaBotoes.Controls.Add(excluirItem, 0, 3);

            painelBotoes.Controls.Add(tabelaBotoes);

            canvas.Controls.Add(imagem, 0,0);
            canvas.Controls.Add(painelBotoes, 1,0);

            controles.Add(canvas);
           
        }

        /// <summary>
        /// The parameters carry the same row and column as the fields. On success the form closes
        /// after the dialog. On failure the form stays open so the user can try again.
        /// </summary>
        private EventHandler removerItem(int linhaItem, int colunaItem) {

            return delegate {
                try
                {
                  
                    maquinaDeVenda.excluirItem(linhaItem,colunaItem);
                    DialogSucesso dialog = new DialogSucesso("Item Retirado com Sucesso!", "");
                    dialog.ShowDialog();
                    Close();
                }
                catch (Exception)
                {
                    DialogErro dialog = new DialogErro("Falha ao retirar item","");
                    dialog.ShowDialog();
                    return;
                }
            };
        }
        /// <summary>
        /// The change is the typed count minus the stored count. For example, stored 5 and typed 8
        /// gives adicionar(3), and typed 2 gives -3, negated to retirar(3). An unchanged count
        /// gives 0, which goes to the else branch as retirar(0).
        /// </summary>
        private EventHandler confimarAbastecimento(TextBox quantidade)
        {
            return delegate
            {
                try
                {
                    if (int.Parse(quantidade.Text)- item.quantidade > 0)
                    {
                        item.adicionar(int.Parse(quantidade.Text) - item.quantidade);
                    }
                    else
                    {
                        item.retirar((int.Parse(quantidade.Text) - item.quantidade) *-1);
                    }
                   
                    DialogSucesso dialog = new DialogSucesso("Item Atualizado com Sucesso!", "");
                    dialog.ShowDialog();
                    Close();
                }
                catch (Exception)
                {
                    DialogErro dialog = new DialogErro("Falha ao atualizar item", "");
                    dialog.ShowDialog();
                    return;
                }
            };
        }
        /// <summary>
        /// Lowers the shown count by one and never below 0, so pressing it at 0 leaves 0.
        /// </summary>
        private EventHandler decrementar(TextBox quantidade)
        {
            return delegate
            {
                int valor = int.Parse(quantidade.Text);
                if (valor > 0)
                {
                    valor--;
                    quantidade.Text = $"{valor}";
                }
            };
        }

        /// <summary>
        /// Raises the shown count by one with no upper limit. The text only ever comes from the
        /// item's quantity or from these two handlers, so it parses as a whole number.
        /// </summary>
        private EventHandler incrementar(TextBox quantidade)
        {
            return delegate
            {
                int valor = int.Parse(quantidade.Text);
                valor++;
                quantidade.Text = $"{valor}";
            };
        }

        /// <summary>
        /// InitializeComponent never creates components, so only the base disposal does work here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The 800×450 client size set here is overridden by the 1080×1000 Size applied in the
        /// constructor afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // FormAbastecerPosicaoComItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "FormAbastecerPosicaoComItem";
            this.Text = "AbastecerPosicaoComItem";
            this.ResumeLayout(false);

        }
    }
}
