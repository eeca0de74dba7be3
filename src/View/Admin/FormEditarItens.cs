/*
 * Draws the vending machine as a grid of slot buttons, altura rows by largura columns, with row
 * numbers on the left and column numbers on top. A slot holding an item shows its image and opens
 * FormEditarItemJaCadastrado. A slot whose item is named "invalido" shows a plus icon and opens
 * FormEditarPosicaoVazia. Both open as modal dialogs; when one closes, the handler shows a loading
 * dialog, opens a fresh FormEditarItens and closes this one, so the grid is rebuilt from
 * MaquinaDeVenda rather than patched. Voltar returns to FormHomeAdmin by the same sequence.
 */
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static MV_V1.Configuracoes.Configuracoes;

namespace MV_V1.View.Admin
{
    public partial class FormEditarItens : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        /// <summary>
        /// Only passed on to the forms this one opens, so each rebuilt grid or home form keeps the
        /// same access level.
        /// </summary>
        protected string nivelAcesso;
        public string titulo = "EDITAR ITENS";
        public List<Control> controles = new List<Control>();

        public FormEditarItens(MaquinaDeVenda mv, string nivelAcesso)
        {
            InitializeComponent();
            this.maquinaDeVenda = mv;
            this.BackColor = Color.FromArgb(38, 181, 126);
            WindowState = FormWindowState.Maximized;
            FormBorderStyle = FormBorderStyle.None;
            montandoLayout(); // 'Layout' Componentes
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, false);
            this.Controls.Add(layoutPadrao.layoutPadrao());
            // Set after the layout is built, which is enough because the field is read only inside
            // click handlers that run later.
            this.nivelAcesso = nivelAcesso;
        }
        public void montandoLayout()
        {
            // Layout Padrao
            TableLayoutPanel layout = LayoutTablePanel.tableLayout(1, 1);
            // The whole grid, together with its number indicators, sits in the single cell of this
            // table.
            layout.Controls.Add(carregarConteudo(), 0, 0);

            // Maquinado Button Voltar
            Panel buttonPanelBaixo = new Panel();
            buttonPanelBaixo.Dock = DockStyle.Bottom;

            Button botaoVoltar = Componentes.Botoes.botaoPadrao();
            botaoVoltar.Text = "← Voltar";
            botaoVoltar.ForeColor = Color.White;
            botaoVoltar.BackColor = Color.FromArgb(234, 9, 61);
            botaoVoltar.Dock = DockStyle.Left;
            botaoVoltar.Size = new Size(200, botaoVoltar.Height);
            botaoVoltar.Click += new EventHandler(voltarAdmin);
            buttonPanelBaixo.Controls.Add(botaoVoltar);
            
            // Panels do 'layout'
            controles.Add(layout);
            controles.Add(buttonPanelBaixo);

        }

        /// <summary>
        /// Builds the scrolling content panel by adding, in this order, the slot grid, the left row
        /// indicator and the top column indicator.
        /// </summary>
        public Panel carregarConteudo()
        {
            Panel conteudo = new Panel();
            conteudo.Dock = DockStyle.Fill;
            conteudo.AutoScroll = true;
            conteudo.VerticalScroll.Visible = false;
            conteudo.VerticalScroll.Enabled = false;
            conteudo.HorizontalScroll.Visible = false;
            conteudo.HorizontalScroll.Enabled = false;
            conteudo.BackColor = Color.FromArgb(65, 224, 163);

            foreach (Control controle in controlesPainelConteudo())
            {
                conteudo.Controls.Add(controle);
            }
            // Esquerda Painel
            TableLayoutPanel panelIndicadorEsquerdo;
            // Machines with fewer than 3 rows still get a 4-row indicator table, the same minimum
            // the slot grid uses, so both tables keep matching rows; otherwise there is one row
            // per machine row. For altura 2 the table has 4 rows, and only rows 0 and 1 get
            // labels.
            if (maquinaDeVenda.altura > 3)
            {
                panelIndicadorEsquerdo = LayoutTablePanel.tableLayout(1, maquinaDeVenda.altura);
                panelIndicadorEsquerdo.AutoScroll = true;
            }
            else if (maquinaDeVenda.altura < 3)
            {
                panelIndicadorEsquerdo = LayoutTablePanel.tableLayout(1, 4);
                panelIndicadorEsquerdo.AutoScroll = true;
            }
            else
            {
                panelIndicadorEsquerdo = LayoutTablePanel.tableLayout(1, maquinaDeVenda.altura);
                panelIndicadorEsquerdo.AutoScroll = true;
            }
            panelIndicadorEsquerdo.BackColor = Color.Transparent;
            
            
            panelIndicadorEsquerdo.Dock = DockStyle.Left;
            // Labels start at 0, matching the row index passed to getItem and to the edit forms.
            for (int i = 0; i < maquinaDeVenda.altura; i++)
            {
                Label panelIndicadorNumberLine = Componentes.Labels.label($"{i}",DockStyle.Top, 28);
                panelIndicadorNumberLine.ForeColor = Color.White;
                panelIndicadorNumberLine.TextAlign = ContentAlignment.MiddleCenter;
                panelIndicadorNumberLine.Size = new Size(250, 200);
                panelIndicadorEsquerdo.Controls.Add(panelIndicadorNumberLine, 0, i);
            }

            // Panel de cima
            TableLayoutPanel panelIndicadorCima = LayoutTablePanel.tableLayout(maquinaDeVenda.largura+1, 1);
            panelIndicadorCima.Dock = DockStyle.Top;
            panelIndicadorCima.BackColor = Color.Transparent;
            // The top table has one extra column. Column 0 stays empty above the row indicator,
            // and label i goes to column i + 1, so with largura 5 the labels 0 to 4 fill columns 1
            // to 5.
            for (int i = 0; i < maquinaDeVenda.largura; i++)
            {
                Label panelIndicadorNumberLine = Componentes.Labels.label($"{i}", DockStyle.Fill, 28);
                panelIndicadorNumberLine.ForeColor = Color.White;
                panelIndicadorNumberLine.TextAlign = ContentAlignment.BottomCenter;
                panelIndicadorCima.Controls.Add(panelIndicadorNumberLine, i + 1, 0);
            }
            conteudo.Controls.Add(panelIndicadorEsquerdo);
            conteudo.Controls.Add(panelIndicadorCima);

            return conteudo;
        }

        /// <summary>
        /// Builds one table with a button for every slot and returns a list holding only that
        /// table, so the caller adds it the same way as any other control.
        /// </summary>
        private List<Control> controlesPainelConteudo()
        {
            List<Control> itens = new List<Control>();
            int numberCeils = this.maquinaDeVenda.altura;
            TableLayoutPanel tableLinha;
            // Whatever largura is, the table gets 4 rows when altura is below 3 and altura rows
            // otherwise. For example, largura 20 with altura 5 skips the first branch and reaches
            // the last, which also builds 5 rows.
            if (maquinaDeVenda.largura <= 15 && maquinaDeVenda.altura > 3)
            {
                tableLinha = LayoutTablePanel.tableLayout(maquinaDeVenda.largura, numberCeils);
                tableLinha.AutoScroll = true;
            }
            else if (maquinaDeVenda.altura < 3)
            {
                tableLinha = LayoutTablePanel.tableLayout(maquinaDeVenda.largura, 4);
                tableLinha.AutoScroll = true;
            }
            else
            {
                tableLinha = LayoutTablePanel.tableLayout(maquinaDeVenda.largura, numberCeils);
                tableLinha.AutoScroll = true;
            }

            for (int i = 0; i < numberCeils; i++)
            {  // Itera as Linhas da Container
                // Faz as colunas
                for (int j = 0; j < this.maquinaDeVenda.largura; j++)
                { // Itera as colunas
                    // Looked up by row then column; an item named "invalido" marks an empty slot.
                    Item item = this.maquinaDeVenda.getItem(i, j);
                    if(!item.nome.Equals("invalido"))
                    {
                        var image = Imagens.baixar(item.GetLinkImagem());
                        Button BotaoMatriz = new Button();
                        BotaoMatriz.BackgroundImage = image;
                        BotaoMatriz.BackgroundImageLayout = ImageLayout.Zoom; // Para ajustar a imagem automaticamente
                        BotaoMatriz.Size = new Size(250, 170);
                        BotaoMatriz.Font = new Font(Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic);
                        BotaoMatriz.BackColor = Color.Transparent;
                        BotaoMatriz.ForeColor = Color.Black;
                        BotaoMatriz.FlatStyle = FlatStyle.Flat;
                        BotaoMatriz.FlatAppearance.BorderSize = 0;
                        BotaoMatriz.Tag = item.nome ?? "";
                        // Passing i and j as arguments fixes their current values in the returned
                        // handler; a lambda reading the loop variables directly would see only
                        // their final values.
                        BotaoMatriz.Click += selecionaItem(i, j);
                        // Hover, leave and press all set the same green that the content panel
                        // uses.
                        BotaoMatriz.MouseEnter += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        BotaoMatriz.MouseLeave += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        BotaoMatriz.MouseDown += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        tableLinha.Controls.Add(BotaoMatriz, j, i); // Adiciona os botões na 'tableLinha'
                    }
                    else
                    {
                        Button BotaoMatriz = new Button();
                        // Empty slots use the local plus icon from the configured icon folder
                        // instead of a downloaded image.
                        BotaoMatriz.BackgroundImage = Image.FromFile(pathIcones + "/plus.png");
                        BotaoMatriz.BackgroundImageLayout = ImageLayout.Zoom; // Para ajustar a imagem automaticamente
                        BotaoMatriz.Size = new Size(250, 170);
                        BotaoMatriz.Font = new Font(Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic);
                        BotaoMatriz.BackColor = Color.Transparent;
                        BotaoMatriz.ForeColor = Color.Black;
                        BotaoMatriz.FlatStyle = FlatStyle.Flat;
                        BotaoMatriz.FlatAppearance.BorderSize = 0;
                        BotaoMatriz.Tag = "vazio";
                        // Opens the add-item form for this row and column.
                        BotaoMatriz.Click += selecionaItemVazio(i, j);
                        BotaoMatriz.MouseEnter += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        BotaoMatriz.MouseLeave += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        BotaoMatriz.MouseDown += (s, e) => { BotaoMatriz.BackColor = Color.FromArgb(65, 224, 163); };
                        tableLinha.Controls.Add(BotaoMatriz, j, i); // Adiciona os botões na 'tableLinha'
                    }

                }
            }
            itens.Add(tableLinha);

            return itens;
        }

        /// <summary>
        /// Handler for a filled slot. ShowDialog blocks until the edit form closes, and the grid is
        /// then reopened from the machine's current data.
        /// </summary>
        private EventHandler selecionaItem(int linhaItem, int colunaItem)
        {
            return delegate (object sender, EventArgs e)
            {
                FormEditarItemJaCadastrado formEditarItemJaCadastrado = new FormEditarItemJaCadastrado(this.maquinaDeVenda, linhaItem, colunaItem);
                formEditarItemJaCadastrado.ShowDialog();
                // A modal loading dialog is shown and closed before the replacement grid is built,
                // and DoEvents then processes pending window messages.
                DialogCarregando dialogCarregando = new DialogCarregando(300); dialogCarregando.ShowDialog();
                Application.DoEvents();
                

                FormEditarItens formEditarItens = new FormEditarItens(maquinaDeVenda, this.nivelAcesso);
                formEditarItens.Show();
                // The replacement is shown before this form closes, so this form's controls are
                // discarded rather than refreshed.
                this.Close();
            };
        }
        /// <summary>
        /// Same reopen sequence as selecionaItem, but for an empty slot, opening the add-item form
        /// instead.
        /// </summary>
        private EventHandler selecionaItemVazio(int linhaItem, int colunaItem)
        {
            return delegate (object sender, EventArgs e)
            {
                FormEditarPosicaoVazia formEditarPosicaoVazia = new FormEditarPosicaoVazia(this.maquinaDeVenda, linhaItem, colunaItem);
                formEditarPosicaoVazia.ShowDialog();
                DialogCarregando dialogCarregando = new DialogCarregando(300); dialogCarregando.ShowDialog();
                Application.DoEvents();

                FormEditarItens formEditarItens = new FormEditarItens(maquinaDeVenda, this.nivelAcesso);
                formEditarItens.Show();
                this.Close();
            };
        }

        /// <summary>
        /// Shows the loading dialog, opens the admin home with the same machine and access level,
        /// then closes this form.
        /// </summary>
        private void voltarAdmin(object sender, EventArgs e)
        {
            DialogCarregando dialogCarregando = new DialogCarregando(300); dialogCarregando.ShowDialog();
            Application.DoEvents();
            FormHomeAdmin formHomeAdmin = new FormHomeAdmin(maquinaDeVenda, this.nivelAcesso);
            formHomeAdmin.Show();
            this.Close();
        }
        
    }
}
