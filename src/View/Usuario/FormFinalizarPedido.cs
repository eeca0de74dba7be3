/*
 * Shows the list received from the ordering screen for review: one row per entry with name,
 * quantity and line total, plus the grand total in the bottom bar. Inside the constructor's
 * montandoLayout call, listarItens sums precoTotal before the total label is created, and that
 * order must hold. Back closes the form and returns to the caller's ShowDialog. Continue opens
 * Pagamento modally with the list, the total, the ordering form and this form.
 */
using MV_V1.Configuracoes;
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Usuario
{
    public partial class FormFinalizarPedido : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        /// <summary>
        /// The same list object that the ordering form holds, not a copy.
        /// </summary>
        public List<Pedido> listaPedidos;
        /// <summary>
        /// Starts at 0 and is only ever added to in listarItens, so it is correct only after
        /// exactly one call.
        /// </summary>
        public float precoTotal;
        /// <summary>
        /// Kept only to be passed on to Pagamento.
        /// </summary>
        public FormCriarPedido formCriarPedido;

        public string titulo = "Finalizar Pedido";
        public List<Control> controles = new List<Control>();
        public FormFinalizarPedido(MaquinaDeVenda maquinaDeVenda, List<Pedido> listaPedidos, FormCriarPedido form)
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            this.Load += formLoad;
            this.BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = maquinaDeVenda;
            this.listaPedidos = listaPedidos;
            this.formCriarPedido = form;
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, this.titulo, controles, false);
            this.Controls.Add(layoutPadrao.layoutPadrao());

        }

        private void formLoad(object sender, EventArgs e)
        {
        }
        public TableLayoutPanel listarItens()
        {

            TableLayoutPanel tableLayout = LayoutTablePanel.tableLayout(1, 1);
            tableLayout.BackColor = Color.FromArgb(65, 224, 163);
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

                Label labelNome = Labels.label(listaPedidos[i].nomeItem, DockStyle.Fill, 20);
                labelNome.TextAlign = ContentAlignment.MiddleCenter;

                Label labelQunatidade = Labels.label(String.Format("Quantidade: {0}", listaPedidos[i].quantidade), DockStyle.Fill, 20);
                labelQunatidade.TextAlign = ContentAlignment.MiddleCenter;

                Label labelPreco = Labels.label("Total: R$ " + listaPedidos[i].PrecoPedido().ToString("F2"), DockStyle.Fill, 20);
                labelPreco.TextAlign = ContentAlignment.MiddleCenter;
                // Adds each line total as the rows are built; for example, lines of 5.00 and 3.50
                // leave 8.50.
                precoTotal += listaPedidos[i].PrecoPedido();
                tableLayoutDados.Controls.Add(labelNome, 0, 0);
                tableLayoutDados.Controls.Add(labelQunatidade, 0, 1);
                tableLayoutDados.Controls.Add(labelPreco, 0, 2);

                tableLayoutItens.Controls.Add(tableLayoutDados, 1, 0);
                tableLayoutItens.Dock = DockStyle.Top;

                tableLayout.Controls.Add(tableLayoutItens, 0, i);

            }
            return tableLayout;
        }
        public void montandoLayout()
        {

            Panel panelContent = new Panel();
            panelContent.Dock = DockStyle.Fill;
            panelContent.Controls.Add(listarItens());

            Panel panelControle = new Panel();
            panelControle.Dock = DockStyle.Bottom;


            Button btnAvancar = Botoes.botaoPadrao();
            btnAvancar.Text = "Continuar →";
            btnAvancar.ForeColor = Color.White;
            btnAvancar.BackColor = Color.FromArgb(55, 200, 145);
            btnAvancar.Dock = DockStyle.Right;
            btnAvancar.Size = new System.Drawing.Size(200, btnAvancar.Height);
            btnAvancar.Click += pagamento;


            Button btnvoltar = Botoes.botaoPadrao();
            btnvoltar.Text = "← Voltar";
            btnvoltar.ForeColor = Color.White;

            btnvoltar.BackColor = Color.FromArgb(234, 9, 61);
            btnvoltar.Dock = DockStyle.Left;
            btnvoltar.Size = new System.Drawing.Size(200, btnvoltar.Height);
            btnvoltar.Click += voltarCriarPedido;


            // Reads precoTotal, which listarItens filled at the top of this method.
            Label label = Labels.label("Total do Pedido: R$ " + precoTotal.ToString("F2"), DockStyle.Fill, 20);
            label.Size = new System.Drawing.Size(400, label.Height);
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.ForeColor = Color.White;
            panelControle.Controls.Add(btnvoltar);
            panelControle.Controls.Add(label);
            panelControle.Controls.Add(btnAvancar);


            controles.Add(panelContent);
            controles.Add(panelControle);

        }
        /// <summary>
        /// Blocks until Pagamento closes, then disposes it.
        /// </summary>
        private void pagamento(object sender, EventArgs e)
        {
            Pagamento pagamento = new Pagamento(maquinaDeVenda, listaPedidos, precoTotal, formCriarPedido, this);
            pagamento.ShowDialog();
            pagamento.Dispose();

        }
        private void voltarCriarPedido(object sender, EventArgs e)
        {
            // Closing returns control to the ShowDialog call in FormCriarPedido, which then
            // disposes this form.
            this.Close();
        }

    }


}
