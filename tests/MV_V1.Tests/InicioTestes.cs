/*
 * Runs the application's private static Main through reflection, with the machine name set by
 * NomeDaMaquina beforehand, and checks either the first screen or the error shown. In the success
 * case, a handler for FormCriarPedido's opening keeps its machine, registers it, collects product
 * button names and calls Application.ExitThread, so that Main can return. The failure test runs
 * Main twice: once with an unknown machine name, and once with a connection string aimed at a
 * closed port. A finally block restores the original connection string.
 */
using MV_V1.Model;
using MV_V1.Tests.Apoio;
using MV_V1.View.Usuario;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MV_V1.Tests
{
    /// <summary>
    /// Job 1: Program.Main le o NomeMV.txt, carrega a maquina do banco, conecta o I/O e abre
    /// FormCriarPedido; sem maquina ou sem banco, mostra a mensagem sem quebrar.
    /// </summary>
    public class InicioTestes : TesteComBanco
    {
        private static void RodarMain()
        {
            typeof(MaquinaDeVenda).Assembly.GetType("MV_V1.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        [Fact]
        public void Main_abre_FormCriarPedido_com_a_maquina_do_banco()
        {
            Ui.Rodar(() =>
            {
                MaquinaDeVenda mv = null;
                string[] produtos = null;
                Ui.AoAbrir<FormCriarPedido>(form =>
                {
                    mv = form.maquinaDeVenda;
                    Registrar(mv);
                    produtos = Ui.Todos(form).OfType<Button>().Where(b => b.Tag is string).Select(b => b.Name).ToArray();
                    // ExitThread ends this thread's message loop, which lets the Main invocation
                    // below return to the assertions.
                    Application.ExitThread();
                });
                NomeDaMaquina("MV_Demo");
                RodarMain();

                Assert.Equal(new[] { "Agua", "Refrigerante", "Suco" }, produtos);
                Assert.True(mv.IO_Remoto.connected);
                Assert.Equal("Agua", mv.getItem(1, 0).nome);
                // Slot (1, 0) must hold Agua with quantity 3 and output index 3, while slot (0, 2)
                // must stay unregistered.
                Assert.Equal(3, mv.getItem(1, 0).quantidade);
                Assert.Equal(3, mv.getItem(1, 0).indexOut);
                Assert.False(mv.getItem(0, 2).cadastrado);
            });
        }

        [Fact]
        public void Main_mostra_o_erro_sem_maquina_no_banco_ou_sem_banco()
        {
            Ui.Rodar(() =>
            {
                NomeDaMaquina("MaquinaInexistente");
                RodarMain();
                Assert.Contains("Nao pode transcrever o arquivo de configuracao do banco", Assert.Single(Ui.Mensagens));

                string conexao = Configuracoes.Configuracoes.databaseConn;
                // Port 1 with Timeout=2 makes the connection fail quickly; the message for this
                // run is the second one recorded.
                Configuracoes.Configuracoes.databaseConn = "Host=127.0.0.1;Port=1;Username=postgres;Database=db_site_totem;Timeout=2";
                try { RodarMain(); }
                finally { Configuracoes.Configuracoes.databaseConn = conexao; }
                Assert.Contains("Falha em buscar os dados do Banco de Dados (PRODUTOS)", Ui.Mensagens[1]);
            });
        }
    }
}
