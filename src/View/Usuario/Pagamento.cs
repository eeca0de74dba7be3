/*
 * Runs the payment step of an order. It shows the total, takes the user from a choice of payment
 * method to a CPF field, and then waits five seconds before submitting the order list to the
 * machine. atualizarPainelLista swaps a named panel in place inside lista, so each choice replaces
 * the previous row: PIX goes straight to the CPF panel, while Cartão first shows Débito and
 * Crédito. The three boolean flags record which route was taken, and finalizarPedido checks them
 * and the shared txtCPF box before starting a one-shot timer. On success the timer handler opens a
 * fresh order form and hides this form and the two forms passed in.
 */
using MV_V1.Model;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Usuario
{
    public class Pagamento : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        public List<Pedido> listaPedidos;
        /// <summary>
        /// Computed by the caller; this form only displays it.
        /// </summary>
        public float precoTotal;
        /// <summary>
        /// Kept so that the success path can hide the earlier order and checkout forms once a new
        /// order form is shown.
        /// </summary>
        public FormCriarPedido formCriarPedido;
        public FormFinalizarPedido formFinalizarPedido;

        public String titulo = "Pagamento";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Each table is created together with the form. The 1x1 main table holds lista, lista's
        /// two rows split 50/50 between the total and the current choice panel, and the two-column
        /// tables split 50/50.
        /// </summary>
        public TableLayoutPanel tablePanelPrincipal = LayoutTablePanel.tableLayout(1, 1);
        public TableLayoutPanel formasDePagamento = LayoutTablePanel.tableLayout(2, 1);
        public TableLayoutPanel lista = LayoutTablePanel.tableLayout(1, 2);
        public TableLayoutPanel formasDePagamentoCartao = LayoutTablePanel.tableLayout(2, 1);
        /// <summary>
        /// A single text box reused by every CPF panel that getPainelCPF builds. The typed CPF
        /// therefore survives when the panel is rebuilt after a failed payment, and finalizarPedido
        /// reads the same box that is on screen.
        /// </summary>
        protected TextBox txtCPF = new TextBox();
        protected Panel panelRodapeContent = new Panel();

        /// <summary>
        /// Set when a method is chosen and never cleared in this form; finalizarPedido needs only
        /// one of them to be true.
        /// </summary>
        protected bool pixSelecionado = false;
        protected bool debitoSelecionado = false;
        protected bool creditoSelecionado = false;
        private System.ComponentModel.IContainer components = null;

        public Pagamento(MaquinaDeVenda maquinaDeVenda, List<Pedido> listaPedidos, float preco, FormCriarPedido form, FormFinalizarPedido formFinalizar)
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            Load += formLoad;
            this.BackColor = Color.FromArgb(38, 181, 126);
            this.maquinaDeVenda = maquinaDeVenda;
            this.listaPedidos = listaPedidos;
            this.precoTotal = preco;
            this.formCriarPedido = form;
            this.formFinalizarPedido = formFinalizar;

            // montandoLayout fills controles, which LayoutPadrao must receive already populated.
            montandoLayout();

            LayoutPadrao layout = new LayoutPadrao(this, titulo, controles, false);
            this.Controls.Add(layout.layoutPadrao());
        }

        private void formLoad(object sender, EventArgs e)
        {
        }

        public TableLayoutPanel carregarConteudo()
        {
            lista.BackColor = Color.FromArgb(65, 224, 163);
            lista.AutoScroll = true;
            // F2 formats with two decimals in the current culture, so 12.5 shows as 12.50 or
            // 12,50.
            Label labelTotal = Componentes.Labels.label("Total do Pedido: R$ " + precoTotal.ToString("F2"), DockStyle.Fill, 20);
            labelTotal.Size = new Size(400, labelTotal.Height);
            labelTotal.Dock = DockStyle.Fill;
            labelTotal.TextAlign = ContentAlignment.MiddleCenter;
            labelTotal.ForeColor = Color.White;


            Button btnCartao = Componentes.Botoes.botaoPadrao();
            btnCartao.Text = "Cartão";
            btnCartao.Dock = DockStyle.Fill;
            btnCartao.BackColor = Color.Azure;
            btnCartao.Click += selecionouCartao;

            Button btnPIX = Componentes.Botoes.botaoPadrao();
            btnPIX.Text = "PIX";
            btnPIX.Dock = DockStyle.Fill;
            btnPIX.BackColor = Color.Azure;
            btnPIX.Click += selecionouPIX;

            // atualizarPainelLista searches for this name when a payment button replaces this
            // panel.
            formasDePagamento.Name = "PainelFormasDePagamento";
            formasDePagamento.Controls.Add(btnCartao, 0, 0);
            formasDePagamento.Controls.Add(btnPIX, 1, 0);

            lista.Controls.Add(formasDePagamento, 0, 1);
            lista.Controls.Add(labelTotal, 0, 0);

            return lista;
        }

        private void selecionouPIX(object sender, EventArgs e)
        {
            pixSelecionado = true;
            atualizarPainelLista("PainelFormasDePagamento", getPainelCPF());
        }

        private void selecionouCartao(object sender, EventArgs e)
        {
            Button btnDebito = Componentes.Botoes.botaoPadrao();
            btnDebito.Text = "Débito";
            btnDebito.Dock = DockStyle.Fill;
            btnDebito.BackColor = Color.Azure;
            btnDebito.Click += selecionouDebito;

            Button btnCredito = Componentes.Botoes.botaoPadrao();
            btnCredito.Text = "Crédito";
            btnCredito.Dock = DockStyle.Fill;
            btnCredito.BackColor = Color.Azure;
            btnCredito.Click += selecionouCredito;
            // Named so that the Débito or Crédito handler can replace this panel with the CPF
            // panel.
            formasDePagamentoCartao.Name = "PainelFormasDePagamentoCartao";
            formasDePagamentoCartao.Controls.Add(btnDebito, 0, 0);
            formasDePagamentoCartao.Controls.Add(btnCredito, 1, 0);
            atualizarPainelLista("PainelFormasDePagamento", formasDePagamentoCartao);
        }

        private void selecionouCredito(object sender, EventArgs e)
        {
            creditoSelecionado = true;
            atualizarPainelLista("PainelFormasDePagamentoCartao", getPainelCPF());
        }

        private void selecionouDebito(object sender, EventArgs e)
        {
            debitoSelecionado = true;
            atualizarPainelLista("PainelFormasDePagamentoCartao", getPainelCPF());
        }

        public void montandoLayout()
        {
            tablePanelPrincipal.Controls.Add(carregarConteudo(), 0, 0);
            panelRodapeContent.Dock = DockStyle.Bottom;

            Button btnConfirmar = Componentes.Botoes.botaoPadrao();
            btnConfirmar.Name = "btnFinalizarPedido";
            btnConfirmar.Text = "Finalizar Pedido →";
            btnConfirmar.ForeColor = Color.White;
            btnConfirmar.BackColor = Color.FromArgb(55, 200, 145);
            btnConfirmar.Dock = DockStyle.Right;
            btnConfirmar.Size = new Size(200, btnConfirmar.Height);
            btnConfirmar.Click += finalizarPedido;

            Button voltar = Componentes.Botoes.botaoPadrao();
            voltar.Name = "btnVoltar";
            voltar.Text = "← Voltar";
            voltar.ForeColor = Color.White;
            voltar.BackColor = Color.FromArgb(234, 9, 61);
            voltar.Dock = DockStyle.Left;
            voltar.Size = new Size(200, voltar.Height);
            voltar.Click += voltarCriarPedido;

            panelRodapeContent.Controls.Add(voltar);
            panelRodapeContent.Controls.Add(btnConfirmar);
            controles.Add(tablePanelPrincipal);
            controles.Add(panelRodapeContent);
        }

        private void finalizarPedido(object sender, EventArgs e)
        {
            try
            {
                if (pixSelecionado || creditoSelecionado || debitoSelecionado)
                {
                    if (!txtCPF.Text.Equals(""))
                    {
                        Label processandoPagamento = Componentes.Labels.label("Processando Pagamento ...", DockStyle.Top, 24);
                        processandoPagamento.Name = "lblProcessandoPagamento";
                        processandoPagamento.Size = new Size(processandoPagamento.Width, 70);
                        processandoPagamento.ForeColor = Color.White;
                        // Replaces the CPF panel with the status label. The label's own name lets
                        // the failure path swap the CPF panel back in.
                        atualizarPainelLista("PainelCPF", processandoPagamento);
                        // Disabling both footer buttons keeps a second click from starting another
                        // timer or leaving the page during processing.
                        bloquearRodape();
                        Timer timer = new Timer();
                        // This is a Windows Forms timer, so Tick runs on the UI thread about 5000
                        // ms after Start, which keeps the processing label on screen for that
                        // time.
                        timer.Interval = 5000;
                        timer.Tick += (s, ev) =>
                        {
                            try
                            {
                                maquinaDeVenda.Pedido(listaPedidos);
                                // Stopping before ShowDialog matters: a modal dialog keeps pumping
                                // messages, so a running timer would tick again and resubmit the
                                // order.
                                timer.Stop();
                                DialogCarregando dialog = new DialogCarregando(300);
                                dialog.ShowDialog();
                                Application.DoEvents();
                                FormCriarPedido formCriarPedido = new FormCriarPedido(maquinaDeVenda);
                                formCriarPedido.Show();
                                // All three earlier forms are hidden rather than closed, which
                                // leaves only the new order form visible.
                                this.formCriarPedido.Hide();
                                this.formFinalizarPedido.Hide();
                                this.Hide();
                            }
                            catch (Exception ex)
                            {
                                // On failure the timer is stopped too, so the order is tried once
                                // per click. The footer and the CPF panel then come back for
                                // another attempt.
                                timer.Stop();
                                habilitarRodape();
                                DialogErro errro = new DialogErro("ERRO", ex.Message);
                                errro.ShowDialog();
                                atualizarPainelLista("lblProcessandoPagamento", getPainelCPF());
                            }

                        };
                        timer.Start();
                    }
                    else
                    {
                        DialogErro erro = new DialogErro("Informe seu CPF antes de finalizar o pedido.", "");
                        erro.ShowDialog();
                    }
                }
                else
                {
                    DialogErro erro = new DialogErro("Selecione uma forma de pagamento antes de finalizar o pedido.", "");
                    erro.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // This outer handler covers only building and starting the timer. Exceptions from
                // Pedido are raised later, in Tick, and are handled by the inner catch.
                DialogErro erro = new DialogErro("ERRO", ex.Message);
                erro.ShowDialog();
            }
        }

        public TableLayoutPanel getPainelCPF()
        {
            // Three equal columns of 33 percent. The CPF panel goes in the middle one, and the
            // outer columns stay empty as margins.
            TableLayoutPanel tablePanelPainel = LayoutTablePanel.tableLayout(3, 1);
            tablePanelPainel.Name = "PainelCPF";
            Panel panelCPF = new Panel();
            panelCPF.Dock = DockStyle.Fill;
            Label lblCPF = Labels.label("Informe o seu CPF e finalize o pedido", DockStyle.Top, 18);
            lblCPF.Size = new Size(lblCPF.Width, 70);
            lblCPF.ForeColor = Color.White;
            txtCPF.Dock = DockStyle.Top;
            txtCPF.Multiline = false;
            txtCPF.Font = new Font(Componentes.Fonte.fonte, 24, FontStyle.Bold);
            panelCPF.Controls.Add(txtCPF);
            // Both are docked to the top. The label, added last, docks first, so it sits above the
            // text box.
            panelCPF.Controls.Add(lblCPF);

            tablePanelPainel.Controls.Add(panelCPF, 1, 0);

            return tablePanelPainel;
        }

        public void atualizarPainelLista(string nomeControle, Control novoControle)
        {
            foreach (Control item in lista.Controls)
            {
                if (item.Name.Equals(nomeControle))
                {
                    lista.Controls.Remove(item);
                }
            }
            // Added without a cell position, the new control takes the first free cell, which is
            // the one the removed control left. If no name matched, nothing is removed before the
            // add.
            lista.Controls.Add(novoControle);
        }

        public void bloquearRodape()
        {
            foreach (Control controle in panelRodapeContent.Controls)
            {
                // Buttons are matched by the names set in montandoLayout, so renaming either
                // button there would leave it enabled during processing.
                if (controle.Name.Equals("btnVoltar") || controle.Name.Equals("btnFinalizarPedido"))
                {
                    controle.Enabled = false;
                }
            }
        }

        public void habilitarRodape()
        {
            foreach (Control controle in panelRodapeContent.Controls)
            {
                if (controle.Name.Equals("btnVoltar") || controle.Name.Equals("btnFinalizarPedido"))
                {
                    controle.Enabled = true;
                }
            }
        }

        private void voltarCriarPedido(object sender, EventArgs e)
        {
            // Only this form closes; the order and checkout forms are left as they were.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Text = "Pagamento";
        }
    }
}
