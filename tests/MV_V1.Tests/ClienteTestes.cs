/*
 * Drives the customer ordering screens against a seeded database: each test builds a machine with
 * Iniciar, opens FormCriarPedido on it, picks products through their add buttons and slides the
 * cart panel in. Later steps follow the order into FormFinalizarPedido and Pagamento through
 * handlers set up before the click that opens each form. Stock rows are edited mid-test to make
 * items run out or come back. Results are checked on screen texts, on the recorded dialog messages
 * and in the stock and sales tables. AbrirCarrinho has to run before Pagar, because Pagar presses
 * the continue button inside the cart panel.
 */
using MV_V1.Model;
using MV_V1.Tests.Apoio;
using MV_V1.View.Componentes.ProtetorDeTela;
using MV_V1.View.Usuario;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MV_V1.Tests
{
    /// <summary>
    /// Jobs 2 a 6: escolher, carrinho, finalizar, pagar e dispensar, protetor de tela.
    /// </summary>
    public class ClienteTestes : TesteComBanco
    {
        private FormCriarPedido AbrirPedido(MaquinaDeVenda mv)
        {
            // The form is shown, not only built, so its controls are live and later checks on
            // Visible start from true.
            FormCriarPedido form = new FormCriarPedido(mv);
            form.Show();
            return form;
        }

        private static void Escolher(FormCriarPedido form, string produto, int vezes)
        {
            // Relies on add buttons being named BotaoAdd_ followed by the product name, just as
            // remove buttons use BotaoRem_.
            for (int i = 0; i < vezes; i++) Ui.Clicar(Ui.Botao(form, "BotaoAdd_" + produto));
        }

        private static Panel AbrirCarrinho(FormCriarPedido form)
        {
            // The cart panel is captured before opening, so its position can be compared once the
            // slide has finished.
            Panel carrinho = Ui.Achar<Panel>(form, p => p.Name == "painelCarrinho");
            // The cart toggle has no name to search by, so it is matched as the right-docked
            // button with empty text and a background image; a second button like that would make
            // this match ambiguous.
            Ui.Clicar(Ui.Achar<Button>(form, b => b.Dock == DockStyle.Right && b.Text == "" && b.BackgroundImage != null));
            // Opening the cart disables the product list, and the test waits for that before
            // measuring the panel.
            Ui.Esperar(() => !Ui.Achar<FlowLayoutPanel>(form, f => true).Enabled);
            // Fully inside means the left edge is at most client width minus panel width; a
            // 300-wide panel in an 800-wide client must sit at 500 or less.
            Assert.True(carrinho.Left <= form.ClientSize.Width - carrinho.Width);
            return carrinho;
        }

        [Fact]
        public void Escolha_oferece_so_produtos_em_estoque_entre_zero_e_o_estoque()
        {
            // Zeroing item 3's stock removes it from the offer, so only two products keep buttons
            // whose Tag holds a string.
            Executar("UPDATE mercadorias_por_produtos SET quantidade_atual_da_mercadoria = 0 WHERE mercadoria_id = 3");
            Ui.Rodar(() =>
            {
                FormCriarPedido form = AbrirPedido(Iniciar());
                Assert.Equal(new[] { "Agua", "Refrigerante" }, Ui.Todos(form).OfType<Button>().Where(b => b.Tag is string).Select(b => b.Name));

                TextBox agua = form.txtBoxQuantidades.Single(t => t.Name.StartsWith("quantidade_Agua_"));
                // Nine additions against Agua's stock of 8 stop at 8, and nine removals stop at 0
                // instead of going negative.
                Escolher(form, "Agua", 9);
                Assert.Equal("8", agua.Text);
                for (int i = 0; i < 9; i++) Ui.Clicar(Ui.Botao(form, "BotaoRem_Agua"));
                Assert.Equal("0", agua.Text);
            });
        }

        [Fact]
        public void Carrinho_lista_os_escolhidos_com_total_e_fecha_com_clique_fora()
        {
            Ui.Rodar(() =>
            {
                FormCriarPedido form = AbrirPedido(Iniciar());
                Escolher(form, "Agua", 2);
                Escolher(form, "Suco", 1);
                Panel carrinho = AbrirCarrinho(form);

                // Line totals are quantity times unit price, so 2 Agua at 3.50 give R$ 7.00; the
                // continue button text is dropped because it sits in the same panel.
                Assert.Equal(new[] { "Agua", "Quantidade: 2", "Total: R$ 7.00", "Suco", "Quantidade: 1", "Total: R$ 7.25" },
                    Ui.Textos(Ui.Achar<Panel>(carrinho, p => p.Name == "painelItensCarrinho")).Where(t => !t.Contains("Continuar")));

                // A click on the title label counts as a click outside the cart; the panel must
                // then sit at or past the right edge, fully off-screen.
                Ui.Clicar(Ui.Achar<Label>(form, l => l.Text == form.titulo));
                Ui.Esperar(() => Ui.Achar<FlowLayoutPanel>(form, f => true).Enabled);
                Assert.True(carrinho.Left >= form.ClientSize.Width);
            });
        }

        [Fact]
        public void Finalizar_confere_o_estoque_no_banco_e_lista_itens_e_total()
        {
            // A foto da Agua falta no storage: as telas abrem sem a imagem
            Executar("UPDATE mercadorias SET foto_mercadoria = 'sem_foto.png' WHERE id = 1");
            Ui.Rodar(() =>
            {
                FormCriarPedido form = AbrirPedido(Iniciar());
                Escolher(form, "Agua", 2);
                Escolher(form, "Refrigerante", 1);
                Panel carrinho = AbrirCarrinho(form);

                // Stock of item 2 is zeroed after it was chosen, so continuing must re-check the
                // database and refuse Refrigerante with a single error dialog.
                Executar("UPDATE mercadorias_por_produtos SET quantidade_atual_da_mercadoria = 0 WHERE mercadoria_id = 2");
                Ui.Clicar(Ui.Botao(carrinho, "Continuar →"));
                Assert.Equal("DialogErro: Quantidade Insuficiente do item: Refrigerante  ", Assert.Single(Ui.Mensagens));

                // With stock restored to 4, the same click opens FormFinalizarPedido; the handler
                // copies its texts and closes it.
                Executar("UPDATE mercadorias_por_produtos SET quantidade_atual_da_mercadoria = 4 WHERE mercadoria_id = 2");
                string[] textos = null;
                Ui.AoAbrir<FormFinalizarPedido>(finalizar => { textos = Ui.Textos(finalizar).ToArray(); finalizar.Close(); });
                Ui.Clicar(Ui.Botao(carrinho, "Continuar →"));
                Assert.Equal(new[] { "Agua", "Quantidade: 2", "Total: R$ 7.00", "Refrigerante", "Quantidade: 1", "Total: R$ 6.00" },
                    textos.Where(t => t.StartsWith("Agua") || t.StartsWith("Refri") || t.StartsWith("Quantidade") || t.StartsWith("Total: ")));
                // The two line totals, 7.00 and 6.00, add up to the order total of 13.00.
                Assert.Contains("Total do Pedido: R$ 13.00", textos);
            });
        }

        private void Pagar(FormCriarPedido form, Action<Pagamento> naTelaDePagamento)
        {
            // Handlers are nested: when the finalize form opens, it arms the payment handler,
            // presses its own continue button, then closes. The chain starts only when the cart's
            // continue button is pressed.
            Ui.AoAbrir<FormFinalizarPedido>(finalizar =>
            {
                Ui.AoAbrir<Pagamento>(naTelaDePagamento);
                Ui.Clicar(Ui.Botao(finalizar, "Continuar →"));
                finalizar.Close();
            });
            Ui.Clicar(Ui.Botao(Ui.Achar<Panel>(form, p => p.Name == "painelCarrinho"), "Continuar →"));
        }

        [Fact]
        public void Pagamento_pede_forma_e_CPF_e_dispensa_baixa_o_estoque_e_registra_a_venda()
        {
            Ui.Rodar(() =>
            {
                FormCriarPedido form = AbrirPedido(Iniciar());
                Escolher(form, "Agua", 2);
                AbrirCarrinho(form);
                Pagar(form, pagamento =>
                {
                    // The first finish press has no payment method and the second has PIX but no
                    // CPF; these give the two errors later checked in that order.
                    Ui.Clicar(Ui.Botao(pagamento, "btnFinalizarPedido"));
                    Ui.Clicar(Ui.Botao(pagamento, "PIX"));
                    Ui.Clicar(Ui.Botao(pagamento, "btnFinalizarPedido"));
                    Ui.Achar<TextBox>(pagamento, t => true).Text = "12345678900";
                    Ui.Clicar(Ui.Botao(pagamento, "btnFinalizarPedido"));
                    Assert.Contains("Processando Pagamento ...", Ui.Textos(pagamento));
                    // A completed sale ends with a new FormCriarPedido visible as the only visible
                    // form, and up to 30 seconds are allowed for the dispense.
                    Ui.Esperar(() => Application.OpenForms.OfType<FormCriarPedido>().Any(f => f != form && f.Visible), 30000);
                    Assert.Single(Application.OpenForms.Cast<Form>(), f => f.Visible);
                });

                Assert.True(form.IsDisposed);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is FormFinalizarPedido || f is Pagamento);
                Assert.Equal(new[] { "DialogErro: Selecione uma forma de pagamento antes de finalizar o pedido.  ", "DialogErro: Informe seu CPF antes de finalizar o pedido.  " }, Ui.Mensagens);
                // Agua in product slot 1 drops from 8 to 6, and the sales report holds item 1,
                // quantity 2 and price paid 7.
                Assert.Equal(6L, Executar("SELECT sum(quantidade_atual_da_mercadoria) FROM mercadorias_por_produtos WHERE produto_id = 1 AND mercadoria_id = 1"));
                Assert.Equal("1 2 7", Executar("SELECT concat_ws(' ', mercadoria_id, quantidade, preco_pago) FROM relatorio_de_vendas"));
            });
        }

        [Fact]
        public void Queda_sem_sinal_do_sensor_termina_em_timeout_e_dialogo_de_erro()
        {
            Ui.Rodar(() =>
            {
                MaquinaDeVenda mv = Iniciar();
                FormCriarPedido form = AbrirPedido(mv);
                Escolher(form, "Suco", 1);
                AbrirCarrinho(form);
                // Management is closed before paying, so no dispense signal can arrive and the
                // sale must run into its timeout.
                mv.IO_Remoto.closeManagement();
                Ui.Esperar(() => !mv.IO_Remoto.management);
                Pagar(form, pagamento =>
                {
                    Ui.Clicar(Ui.Botao(pagamento, "Cartão"));
                    Ui.Clicar(Ui.Botao(pagamento, "Crédito"));
                    Ui.Achar<TextBox>(pagamento, t => true).Text = "12345678900";
                    Ui.Clicar(Ui.Botao(pagamento, "btnFinalizarPedido"));
                    Ui.Esperar(() => Ui.Mensagens.Count > 0, 30000);
                    pagamento.Close();
                });

                Assert.Equal("DialogErro: ERRO  Timeout Drop de Item", Assert.Single(Ui.Mensagens));
                // Suco's stock stays at 2 and the query finds no sale row, so a timed-out dispense
                // neither lowers stock nor records a sale.
                Assert.Equal(2L, Executar("SELECT sum(quantidade_atual_da_mercadoria) FROM mercadorias_por_produtos WHERE mercadoria_id = 3"));
                Assert.Null(Executar("SELECT id FROM relatorio_de_vendas"));
            });
        }

        [Fact]
        public void Protetor_de_tela_abre_apos_a_ociosidade_e_um_clique_volta_ao_pedido()
        {
            Ui.Rodar(() =>
            {
                FormCriarPedido form = AbrirPedido(Iniciar());
                // The private idle counter is set to 58 by reflection, so the screensaver can open
                // within the 5-second wait.
                typeof(FormCriarPedido).GetField("contadorTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, 58);
                Ui.Esperar(() => Application.OpenForms.OfType<ProtetorDeTela>().Any(p => p.Visible), 5000);
                Assert.False(form.Visible);

                ProtetorDeTela protetor = Ui.Aberta<ProtetorDeTela>();
                // One click on the screensaver's first control hides it and shows a new
                // FormCriarPedido rather than the hidden original.
                Ui.Clicar(protetor.Controls[0]);
                Assert.False(protetor.Visible);
                Assert.Contains(Application.OpenForms.OfType<FormCriarPedido>(), f => f != form && f.Visible);
            });
        }
    }
}
