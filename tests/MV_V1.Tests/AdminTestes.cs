using MV_V1.DataBase;
using MV_V1.Model;
using MV_V1.Tests.Apoio;
using MV_V1.View.Admin;
using MV_V1.View.Usuario;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MV_V1.Tests
{
    /// <summary>
    /// Jobs 7 a 14: login, home do admin e as telas de cada bloco.
    /// </summary>
    public class AdminTestes : TesteComBanco
    {
        private static readonly string[] blocos = { "CONFIGURAÇÕES", "ESTOQUE", "ABASTECIMENTO", "EDITAR ITENS", "MANUTENÇÃO", "RELATÓRIO DE VENDAS" };

        private static string[] Blocos(FormHomeAdmin home)
        {
            return Ui.Textos(home).Where(blocos.Contains).OrderBy(t => Array.IndexOf(blocos, t)).ToArray();
        }

        private static FormHomeAdmin Logar(MaquinaDeVenda mv, string usuario)
        {
            FormCriarPedido pedido = new FormCriarPedido(mv);
            pedido.Show();
            Ui.Clicar(Ui.Achar<Button>(pedido, b => b.Dock == DockStyle.Left && b.Text == "" && b.BackgroundImage != null));
            FormLogin login = Ui.Aberta<FormLogin>();
            login.txtBoxUsuario.Text = usuario;
            Ui.Clicar(Ui.Botao(login, "Login"));
            return Ui.Aberta<FormHomeAdmin>();
        }

        private static Button Posicao(Form form, int linha, int coluna)
        {
            TableLayoutPanel grade = Ui.Todos(form).OfType<TableLayoutPanel>().First(t => t.Controls.OfType<Button>().Any(b => b.Tag is string));
            return (Button)grade.GetControlFromPosition(coluna, linha);
        }

        private static Button MaisOuMenos(Form form, DockStyle lado)
        {
            return Ui.Achar<Button>(form, b => b.Dock == lado && b.Text == "" && b.Name != "btnFechar" && b.BackgroundImage != null);
        }

        [Theory]
        [InlineData("admin", "ESTOQUE ABASTECIMENTO EDITAR ITENS MANUTENÇÃO RELATÓRIO DE VENDAS")]
        [InlineData("operador", "ESTOQUE ABASTECIMENTO")]
        public void Login_entrega_o_usuario_digitado_como_nivel_de_acesso(string usuario, string esperados)
        {
            Ui.Rodar(() => Assert.Equal(esperados, string.Join(" ", Blocos(Logar(Iniciar(), usuario)))));
        }

        [Fact]
        public void Cada_bloco_abre_sua_tela_e_Voltar_retorna_a_home_do_mesmo_nivel()
        {
            Ui.Rodar(() =>
            {
                FormHomeAdmin home = Logar(Iniciar(), "Zentania");
                Type[] telas = { typeof(FormConfiguraçoesDaMaquina), typeof(FormEstoque), typeof(FormAbastecimento), typeof(FormEditarItens), typeof(FormManutencao), typeof(FormRelatorios) };
                for (int i = 0; i < blocos.Length; i++)
                {
                    Label bloco = Ui.Achar<Label>(home, l => l.Text == blocos[i]);
                    Ui.Clicar(bloco.Parent.Controls.OfType<Button>().Single());
                    Form tela = Application.OpenForms.Cast<Form>().Last(f => f.Visible && f != home);
                    Assert.IsType(telas[i], tela);
                    Assert.False(home.Visible);

                    Ui.Clicar(Ui.Botao(tela, "← Voltar"));
                    home = Ui.Aberta<FormHomeAdmin>();
                    Assert.Equal(blocos, Blocos(home));
                }
                Ui.Clicar(Ui.Botao(home, "← Voltar"));
                Assert.False(home.Visible);
                Assert.Contains(Application.OpenForms.OfType<FormCriarPedido>(), f => f.Visible);
            });
        }

        [Fact]
        public void Configuracoes_mostra_o_MVConfig_carregado()
        {
            Ui.Rodar(() =>
            {
                FormConfiguraçoesDaMaquina form = new FormConfiguraçoesDaMaquina(Iniciar(), "Zentania");
                form.Show();
                Assert.Equal(new[] { "2", "3", "127.0.0.1", "5020", "False", "False" }, Ui.Todos(form).OfType<TextBox>().Select(t => t.Text));
            });
        }

        [Fact]
        public void Estoque_mostra_cada_produto_com_o_total_das_suas_posicoes()
        {
            Ui.Rodar(() =>
            {
                FormEstoque form = new FormEstoque(Iniciar(), "admin");
                form.Show();
                Assert.Equal(new[] { "Agua", "QUANTIDADE: 8", "Refrigerante", "QUANTIDADE: 4", "Suco", "QUANTIDADE: 2" },
                    Ui.Todos(form).OfType<Label>().Where(l => l.Parent is TableLayoutPanel).Select(l => l.Text));
            });
        }

        [Fact]
        public void Abastecimento_salva_reposicao_e_retirada_e_Retirar_Item_esvazia_a_posicao()
        {
            Executar("UPDATE mercadorias SET foto_mercadoria = 'sem_foto.png' WHERE id = 3");
            Ui.Rodar(() =>
            {
                FormAbastecimento form = new FormAbastecimento(Iniciar(), "operador");
                form.Show();
                Assert.False(Posicao(form, 0, 2).Visible);

                Ui.AoAbrir<FormAbastecerPosicaoComItem>(tela =>
                {
                    Ui.Clicar(MaisOuMenos(tela, DockStyle.Right));
                    Ui.Clicar(MaisOuMenos(tela, DockStyle.Right));
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                });
                Ui.Clicar(Posicao(form, 1, 1));
                Assert.Equal(4, Executar("SELECT quantidade_atual_da_mercadoria FROM mercadorias_por_produtos WHERE produto_id = 1 AND linha = 1 AND coluna = 1"));

                Ui.AoAbrir<FormAbastecerPosicaoComItem>(tela =>
                {
                    for (int i = 0; i < 3; i++) Ui.Clicar(MaisOuMenos(tela, DockStyle.Left));
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                });
                Ui.Clicar(Posicao(Ui.Aberta<FormAbastecimento>(), 1, 1));
                Assert.Equal(1, Executar("SELECT quantidade_atual_da_mercadoria FROM mercadorias_por_produtos WHERE produto_id = 1 AND linha = 1 AND coluna = 1"));

                Ui.AoAbrir<FormAbastecerPosicaoComItem>(tela => Ui.Clicar(Ui.Botao(tela, "Retirar Item")));
                Ui.Clicar(Posicao(Ui.Aberta<FormAbastecimento>(), 0, 1));
                Assert.Null(Executar("SELECT id FROM mercadorias_por_produtos WHERE produto_id = 1 AND linha = 0 AND coluna = 1"));
                Assert.False(Posicao(Ui.Aberta<FormAbastecimento>(), 0, 1).Visible);
                Assert.Equal(new[] { "DialogSucesso: Item Atualizado com Sucesso!  ", "DialogSucesso: Item Atualizado com Sucesso!  ", "DialogSucesso: Item Retirado com Sucesso!  " }, Ui.Mensagens);
            });
        }

        [Fact]
        public void Editar_item_salva_quantidade_e_o_preco_em_todas_as_posicoes_da_mercadoria()
        {
            Executar("UPDATE mercadorias SET foto_mercadoria = 'sem_foto.png' WHERE id = 1");
            Ui.Rodar(() =>
            {
                FormEditarItens form = new FormEditarItens(Iniciar(), "admin");
                form.Show();
                Ui.AoAbrir<FormEditarItemJaCadastrado>(tela =>
                {
                    Ui.Clicar(MaisOuMenos(tela, DockStyle.Right));
                    tela.preco.Text = "4.00";
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                });
                Ui.Clicar(Posicao(form, 0, 0));
                Assert.True(form.IsDisposed);

                Assert.StartsWith("DialogSucesso: Item Atualizado com Sucesso!", Assert.Single(Ui.Mensagens));
                Assert.Equal("0 0 6 4|1 0 3 4", Executar("SELECT string_agg(concat_ws(' ', linha, coluna, quantidade_atual_da_mercadoria, preco), '|' ORDER BY linha) FROM mercadorias_por_produtos WHERE produto_id = 1 AND mercadoria_id = 1"));
            });
        }

        [Fact]
        public void Posicao_vazia_recebe_mercadoria_do_catalogo_com_preco_e_recusa_sem_preco()
        {
            Ui.Rodar(() =>
            {
                FormEditarItens form = new FormEditarItens(Iniciar(), "admin");
                form.Show();
                Ui.AoAbrir<FormEditarPosicaoVazia>(tela =>
                {
                    Ui.Clicar(Ui.Botao(tela, "Chocolate"));
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                    tela.txtPreco.Text = "4.75";
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                });
                Ui.Clicar(Posicao(form, 0, 2));

                Ui.AoAbrir<FormEditarPosicaoVazia>(tela =>
                {
                    Ui.Clicar(Ui.Botao(tela, "Agua"));
                    Assert.Equal("R$ 3.50", tela.txtPreco.Text);
                    Ui.Clicar(Ui.Botao(tela, "Confirmar"));
                });
                Ui.Clicar(Posicao(Ui.Aberta<FormEditarItens>(), 1, 2));

                Assert.Equal("DialogErro: Falha ao Cadastrar Item  Informe o preço do item.", Ui.Mensagens[0]);
                Assert.Equal(3, Ui.Mensagens.Count);
                Assert.Equal("4 0 4.75 0 2|1 0 3.5 1 2", Executar("SELECT string_agg(concat_ws(' ', mercadoria_id, quantidade_atual_da_mercadoria, preco, linha, coluna), '|' ORDER BY id) FROM mercadorias_por_produtos WHERE produto_id = 1 AND id > 4"));
            });
        }

        [Fact]
        public void Abastecer_posicao_vazia_cadastra_mercadoria_nova_com_o_preco_digitado()
        {
            Executar("UPDATE mercadorias SET foto_mercadoria = 'sem_foto.png' WHERE id = 4");
            Ui.Rodar(() =>
            {
                FormAbastecerPosicaoVazia form = new FormAbastecerPosicaoVazia(Iniciar(), 0, 2);
                form.Show();
                Ui.Clicar(Ui.Botao(form, "Agua"));
                Ui.Clicar(Ui.Botao(form, "Chocolate"));
                Ui.Clicar(MaisOuMenos(form, DockStyle.Right));
                Ui.Clicar(Ui.Botao(form, "Confirmar"));
                form.txtPreco.Text = "4.75";
                Ui.Clicar(Ui.Botao(form, "Confirmar"));

                Assert.StartsWith("DialogErro: Falha ao Abastecer Item", Ui.Mensagens[0]);
                Assert.StartsWith("DialogSucesso: Item Adicionado com Sucesso!", Ui.Mensagens[1]);
                Assert.Equal("4 1 4.75 0 2", Executar("SELECT concat_ws(' ', mercadoria_id, quantidade_atual_da_mercadoria, preco, linha, coluna) FROM mercadorias_por_produtos WHERE id > 6"));
            });
        }

        [Fact]
        public void Manutencao_liga_e_desliga_o_motor_da_posicao_e_calibra_com_erro_no_timeout()
        {
            Ui.Rodar(() =>
            {
                MaquinaDeVenda mv = Iniciar();
                FormManutencao form = new FormManutencao(mv, "admin");
                form.Show();

                Ui.Clicar(Ui.Botao(form, "btn_lig_deslig_1_0"));
                Assert.Equal(new[] { 3 }, Enumerable.Range(0, mv.IO_Remoto.outputs.Length).Where(i => mv.IO_Remoto.outputs[i]));
                Ui.Esperar(() => mv.IO_Remoto.inputs[3], 3000);
                Ui.Clicar(Ui.Botao(form, "btn_lig_deslig_1_0"));
                Assert.DoesNotContain(true, mv.IO_Remoto.outputs);

                Ui.Clicar(Ui.Botao(form, "btn_calibrar_0_1"));
                Assert.Empty(Ui.Mensagens);

                mv.IO_Remoto.closeManagement();
                Ui.Esperar(() => !mv.IO_Remoto.management);
                Ui.Clicar(Ui.Botao(form, "btn_calibrar_0_1"));
                Assert.Equal("DialogErro: ERRO  ERRO AO CALIBRAR MOTOR: Timeout Drop de Item", Assert.Single(Ui.Mensagens));
            });
        }

        [Fact]
        public void Relatorios_filtram_por_datas_e_mercadoria()
        {
            Executar(@"INSERT INTO relatorio_de_vendas (produto_id, mercadoria_id, quantidade, preco_pago, data, valor_locador) VALUES
                (1, 1, 1, 3.5, '2026-03-01 10:00', 0), (1, 1, 2, 7, '2026-03-05 12:00', 0), (1, 2, 1, 6, '2026-03-05 23:30', 0),
                (1, 2, 1, 6, '2026-03-10 09:00', 0), (2, 4, 1, 4.5, '2026-03-05 11:00', 0)");
            Ui.Rodar(() =>
            {
                FormRelatorios form = new FormRelatorios(Iniciar(), "admin");
                form.Show();
                DataGridView grade = Ui.Achar<DataGridView>(form, d => true);
                Func<string> vendas = () => string.Join(" ", ((List<Relatorio_de_vendas>)grade.DataSource).Select(r => r.mercadoria + "@" + r.data.Day));
                DateTimePicker[] datas = Ui.Todos(form).OfType<DateTimePicker>().ToArray();
                DateTimePicker inicial = datas.Single(d => d.Parent.Controls.OfType<Label>().Single().Text == "Filtrar Data Inicial");
                DateTimePicker final = datas.Single(d => d != inicial);
                Assert.Equal("Agua@1 Agua@5 Refrigerante@5 Refrigerante@10", vendas());

                final.Value = new DateTime(2026, 3, 5);
                inicial.Value = new DateTime(2026, 3, 5);
                Assert.Equal("Agua@5 Refrigerante@5", vendas());

                Ui.Achar<ComboBox>(form, c => true).SelectedItem = "Agua";
                Assert.Equal("Agua@5", vendas());
                inicial.Value = new DateTime(2026, 3, 1);
                Assert.Equal("Agua@1 Agua@5", vendas());
            });
        }
    }
}
