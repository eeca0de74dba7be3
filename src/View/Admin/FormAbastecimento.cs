/*
 * Shows the admin refill screen: the machine's slots as a grid of altura rows by largura columns,
 * with row numbers on the left and column numbers on top. Each occupied slot is an image button.
 * Clicking it opens FormAbastecerPosicaoComItem modally for that row and column. When that dialog
 * closes, the handler shows a loading dialog, opens a fresh FormAbastecimento and closes this one,
 * so the grid is rebuilt from current data. The back button returns to FormHomeAdmin, passing the
 * same machine and nivelAcesso along.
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
    public partial class FormAbastecimento : Form
    {
        public MaquinaDeVenda? maquinaDeVenda;
        protected string nivelAcesso;
        public Panel PainelPrincipal = new Panel();
        public string titulo = "Abastecimento";
        public List<Control> controles = new List<Control>();

        public FormAbastecimento(MaquinaDeVenda maquinaDeVenda, string nivelAcesso)
        {
            // Assigned before the layout is built, because montandoLayoutDeFundo and
            // controlesPainelConteudo read altura, largura and the items from it.
            this.maquinaDeVenda = maquinaDeVenda;
            
            
            InitializeComponent();
           
            this.BackColor = Color.FromArgb(38, 181, 126);
           
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            montandoLayoutDeFundo();

            // controles must already hold PainelPrincipal here, which montandoLayoutDeFundo
            // guarantees.
            LayoutPadrao layout = new LayoutPadrao(this,titulo,controles,false);
            this.Controls.Add(layout.layoutPadrao());
            // Only read by click handlers after the form is shown, so setting it after the layout
            // is enough.
            this.nivelAcesso = nivelAcesso;
        }
        private void montandoLayoutDeFundo()
        {
            PainelPrincipal.Dock = DockStyle.Fill;
            PainelPrincipal.BackColor = Color.FromArgb(65, 224, 163);

            Button botonVoltar = new Button();
            botonVoltar.Text = "← Voltar";
            botonVoltar.Dock = DockStyle.Left;
            botonVoltar.Size = new Size(200, 80);
            botonVoltar.Font = new Font(Componentes.Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic);
            botonVoltar.BackColor = Color.FromArgb(234, 9, 61);
            botonVoltar.ForeColor = Color.White;
            botonVoltar.FlatStyle = FlatStyle.Flat;
            botonVoltar.FlatAppearance.BorderSize = 0;
            botonVoltar.Click += voltarFormAnterior;







            Label label = new Label();
            label.Text = "Produtos Atuais da Máquina" + Environment.NewLine + "Clique em uma posição para alterar os itens.";
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Font = new Font(Componentes.Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic);
            label.Dock = DockStyle.Fill;
            label.Size = new Size(label.Width, 100);
            label.ForeColor = Color.White;

            Panel panel = new Panel();
            panel.Dock = DockStyle.Top;
            panel.Controls.Add(label);

            Panel panelPrincipal = new Panel();
            panelPrincipal.Dock = DockStyle.Fill;





            // controlesPainelConteudo returns one table holding every slot button.
            foreach (Control botao in controlesPainelConteudo())
            {

                panelPrincipal.Controls.Add(botao);
            }

            TableLayoutPanel tablePainelItems;
            // In effect the row count is 4 when altura is below 3 and altura otherwise, the same
            // rule the slot grid uses. So for altura 2 the table has 4 rows with labels only in
            // rows 0 and 1.
            if (maquinaDeVenda.altura > 3)
            {
                tablePainelItems = LayoutTablePanel.tableLayout(1,maquinaDeVenda.altura);
                tablePainelItems.AutoScroll = true;
            }
            else if (maquinaDeVenda.altura < 3)
            {
                tablePainelItems = LayoutTablePanel.tableLayout(1, 4);
                tablePainelItems.AutoScroll = true;
            }
            else
            {
                tablePainelItems = LayoutTablePanel.tableLayout(1, maquinaDeVenda.altura);
                tablePainelItems.AutoScroll = true;
            }
            
            
            
            tablePainelItems.Dock = DockStyle.Left;
            tablePainelItems.BackColor = Color.Transparent;
            // Row numbers are zero-based, the same indexes passed to getItem and to the refill
            // forms.
            for(int i = 0; i < maquinaDeVenda.altura; i++)
            {
                Label linha = Labels.label(string.Format("{0}", i),DockStyle.Top,28);
                linha.ForeColor = Color.White;
                linha.TextAlign = ContentAlignment.MiddleCenter;
                linha.Size = new Size(250, 200);
                tablePainelItems.Controls.Add(linha,0,i);
            }

            // One extra column is left empty at index 0 above the row-number strip. For largura 4
            // there are 5 columns, and labels 0–3 sit in columns 1–4.
            TableLayoutPanel tableNumberoDaColuna = LayoutTablePanel.tableLayout(maquinaDeVenda.largura+1, 1);
            tableNumberoDaColuna.Dock = DockStyle.Top;
            tableNumberoDaColuna.BackColor = Color.Transparent;
            for(int j = 0; j < maquinaDeVenda.largura; j++)
            {
                Label coluna = Labels.label(string.Format("{0}", j), DockStyle.Fill,28);
                coluna.ForeColor = Color.White;
                coluna.TextAlign = ContentAlignment.BottomCenter;
                tableNumberoDaColuna.Controls.Add(coluna, j+1, 0);
            }




            Panel panelBotao = new Panel();
            panelBotao.Dock = DockStyle.Bottom;
            panelBotao.BackColor = Color.FromArgb(38, 181, 126);
            panelBotao.Controls.Add(botonVoltar);
            
            
            // Docked controls added last are laid out first: the header panel takes the top, then
            // the back-button bar the bottom, then the column numbers the next top strip, the row
            // numbers the left side, and the slot grid fills the rest.
            PainelPrincipal.Controls.Add(panelPrincipal);
            PainelPrincipal.Controls.Add(tablePainelItems);
            PainelPrincipal.Controls.Add(tableNumberoDaColuna);
            
            PainelPrincipal.Controls.Add(panelBotao);
            PainelPrincipal.Controls.Add(panel);
            
            controles.Add(PainelPrincipal);
        }

        /// <summary>
        /// The loading dialog is modal, so the home form only opens after it closes; DoEvents then
        /// processes pending messages before the new form is built.
        /// </summary>
        private void voltarFormAnterior(object sender, EventArgs e)
        {
            DialogCarregando dialogCarregando = new DialogCarregando(300);
            dialogCarregando.ShowDialog();
            Application.DoEvents();
            FormHomeAdmin form = new FormHomeAdmin(this.maquinaDeVenda, this.nivelAcesso);
            form.Show();
            this.Close();
        }
        /// <summary>
        /// Builds the slot grid. The row count follows the same rule as the row-number strip: 4
        /// when altura is below 3, otherwise altura.
        /// </summary>
        private List<Control> controlesPainelConteudo()
        {
            List<Control> Botoes = new List<Control>();
            int altura = maquinaDeVenda.altura;
            int largura = maquinaDeVenda.largura;
            TableLayoutPanel tableLayoutPanelLinhasEcolunas;

            if (largura <= 15 && altura > 3)
            {
                tableLayoutPanelLinhasEcolunas = LayoutTablePanel.tableLayout(largura, altura);
                tableLayoutPanelLinhasEcolunas.AutoScroll = true;
            }
            else if (altura < 3)
            {
                tableLayoutPanelLinhasEcolunas = LayoutTablePanel.tableLayout(largura, 4);
                tableLayoutPanelLinhasEcolunas.AutoScroll = true;
            }
            else
            {
                tableLayoutPanelLinhasEcolunas = LayoutTablePanel.tableLayout(largura, altura);
                tableLayoutPanelLinhasEcolunas.AutoScroll = true;
            }



            for (int linha = 0; linha < altura; linha++)
            {
                for (int coluna = 0; coluna < largura; coluna++)
                {

                    Item item = maquinaDeVenda.getItem(linha, coluna);
                    // An item named "invalido" marks an empty position; that cell gets an
                    // invisible placeholder button tagged "vazio" instead of an image button.
                    if (!item.nome.Equals("invalido"))
                    {
                        Image image = Imagens.baixar(item.GetLinkImagem());

                        Button BotaoMatriz = new Button()
                        {
                            BackgroundImage = image,
                            BackgroundImageLayout = ImageLayout.Zoom,
                            Size = new Size(250, 170),
                            Font = new Font(Componentes.Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic),
                            BackColor = Color.Transparent,
                            ForeColor = Color.Black,
                            FlatStyle = FlatStyle.Flat,
                            Tag = item.nome,
                
                            
                            
                        };
                        BotaoMatriz.FlatAppearance.BorderSize = 0;
                        // Passing linha and coluna through selecionaItem copies their current
                        // values into parameters; an inline lambda here would capture the shared
                        // for-loop variables and see their final values.
                        BotaoMatriz.Click += selecionaItem(linha, coluna);
                        //defini efeito visuai da cor ao mouse ficar neste botao
                        BotaoMatriz.MouseEnter += delegate (object sender, EventArgs e) {
                            BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163);
                        };
                        //defini efeito visuai da cor ao mouse sair deste botao
                        BotaoMatriz.MouseLeave += delegate (object sender, EventArgs e) {
                            BotaoMatriz.BackColor = Color.Transparent;
                        };
                        //defini efeito visuai da cor ao mouse clicar neste botao
                        BotaoMatriz.MouseDown += delegate (object sender, MouseEventArgs e) {
                            BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163);
                        };




                        tableLayoutPanelLinhasEcolunas.Controls.Add(BotaoMatriz, coluna, linha);
                        

                    }
                    else
                    {
                        Button BotaoMatriz = new Button()
                        {
                            Margin = new Padding(100, 100, 100, 100),
                            Dock = DockStyle.Fill,
                            Font = new Font(Componentes.Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic),
                            BackColor = Color.Transparent,
                            ForeColor = Color.Black,
                            FlatStyle = FlatStyle.Flat,
                            Tag = "vazio",
                            Visible = false,
                        };
                        BotaoMatriz.FlatAppearance.BorderSize = 0;




                        tableLayoutPanelLinhasEcolunas.Controls.Add(BotaoMatriz, coluna, linha);
                       

                    }
                }


            }

            Botoes.Add(tableLayoutPanelLinhasEcolunas);

            return Botoes;
        }
        /// <summary>
        /// Same refresh sequence as selecionaItem, but opens FormAbastecerPosicaoVazia for adding a
        /// product to position (i, j).
        /// </summary>
        private EventHandler selecionaItemVazio(int i, int j) 
        {
            return (sender, e) =>
            {
                FormAbastecerPosicaoVazia ItemAdicionar = new FormAbastecerPosicaoVazia(maquinaDeVenda, i, j);
                ItemAdicionar.ShowDialog();
                DialogCarregando dialogCarregando = new DialogCarregando(300);
                dialogCarregando.ShowDialog();
                Application.DoEvents();
                FormAbastecimento form = new FormAbastecimento(maquinaDeVenda,nivelAcesso);
                form.Show();
                this.Close();
            };
            
        } 
        /// <summary>
        /// Waits for the modal refill form, then replaces this screen with a new FormAbastecimento
        /// so the grid shows the updated slot.
        /// </summary>
        private EventHandler selecionaItem(int i, int j) 
        {
            return delegate (object sender, EventArgs e)
            {
                FormAbastecerPosicaoComItem ItemAdicionar = new FormAbastecerPosicaoComItem(maquinaDeVenda, i, j);
                ItemAdicionar.ShowDialog();
                DialogCarregando dialogCarregando = new DialogCarregando(300);
                dialogCarregando.ShowDialog();
                Application.DoEvents();
                FormAbastecimento form = new FormAbastecimento(maquinaDeVenda, nivelAcesso);
                form.Show();
                this.Close();

            };
        } 
    }
}
