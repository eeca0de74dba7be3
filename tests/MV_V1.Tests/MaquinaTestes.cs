/*
 * Exercises the hardware side of the machine: ModBusConn against a Python I/O module process,
 * AsyncTimer restarts, purchases through MaquinaDeVenda.Pedido with and without the elevator, and
 * the refrigerator control loop. IniciarModulo starts the module and waits for its first output
 * line before any connection is tried. Database-backed tests build their machine with Iniciar,
 * naming the elevator machine when needed, and check stock with SQL afterwards.
 */
using MV_V1.IORemoto;
using MV_V1.Model;
using MV_V1.Tests.Apoio;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace MV_V1.Tests
{
    /// <summary>
    /// Jobs 15 e 16: o I/O remoto, o elevador e o refrigerador com o modulo de I/O (stand-in).
    /// </summary>
    public class MaquinaTestes : TesteComBanco
    {
        private static Process IniciarModulo(string config)
        {
            // The JSON config goes as one quoted argument, with inner double quotes escaped as \"
            // so they reach the script intact.
            Process modulo = Process.Start(new ProcessStartInfo("python3", "\"" + Arquivo("stubs", "iomodule", "modulo_io.py") + "\" \"" + config.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            // Reading one line waits until the module has written its first output; if it never
            // writes, the test blocks here.
            modulo.StandardOutput.ReadLine();
            return modulo;
        }

        [Fact]
        public void ModBusConn_le_e_escreve_pelo_modulo_e_reconecta_depois_de_reiniciado()
        {
            string config = "{\"altura\": 1, \"largura\": 2, \"port_modbus\": 5030, \"indexesDigitalInput\": [0], \"indexesDigitalOutput\": [0]}";
            Process modulo = IniciarModulo(config);
            ModBusConn io = new ModBusConn("127.0.0.1", 5030);
            Ui.Rodar(() =>
            {
                try
                {
                    Assert.True(io.Connect());
                    io.startManagement();
                    // Writing output 1 and waiting for input 1 checks the round trip through the
                    // module.
                    io.outputs[1] = true;
                    Ui.Esperar(() => io.inputs[1], 3000);

                    // Killing the module must drop connected, and a restart on the same port must
                    // restore it without another Connect call.
                    modulo.Kill();
                    modulo.WaitForExit();
                    Ui.Esperar(() => !io.connected, 3000);
                    modulo = IniciarModulo(config);
                    Ui.Esperar(() => io.connected, 5000);
                    io.outputs[0] = true;
                    Ui.Esperar(() => io.inputs[0], 3000);
                }
                finally
                {
                    io.closeManagement();
                    // The module may already have been killed and replaced above, so only a
                    // still-running process is killed.
                    if (!modulo.HasExited) modulo.Kill();
                }
            });
        }

        [Fact]
        public void Pedido_dispensa_o_item_reposto_na_edicao_e_recusa_alem_do_estoque_sem_travar()
        {
            MaquinaDeVenda mv = Iniciar();
            mv.CadastrarItem(4, 0, 4.5f, 0, 2);
            mv.InicializaMercadorias(false);
            // After the machine reloads, slot (0, 2) holds the new item and its quantity is set to
            // 1, so exactly one purchase can succeed.
            mv.AtualizarQuantidadeItem(mv.getItem(0, 2).id_maquina, 1);
            Func<Task> comprar = () =>
            {
                Task compra = Task.Run(() => mv.Pedido(new List<Pedido> { new Pedido(4, "Chocolate", "", 1, 4.5f) }));
                // Each purchase runs on a worker task that must end within 15 seconds, which is
                // how the test shows the refused purchase does not hang.
                Assert.True(((IAsyncResult)compra).AsyncWaitHandle.WaitOne(15000));
                return compra;
            };

            Assert.Null(comprar().Exception);
            Assert.Equal(0, Executar("SELECT quantidade_atual_da_mercadoria FROM mercadorias_por_produtos WHERE produto_id = 1 AND mercadoria_id = 4"));
            // Task.Exception is an AggregateException, so the insufficient-stock message is read
            // from its InnerException.
            Assert.Equal("Quantidade Insuficiente do item: Chocolate", comprar().Exception.InnerException.Message);
        }

        [Fact]
        public void Timer_reiniciado_logo_apos_fechado_ainda_expira()
        {
            // A 300 ms timer that is started, closed and started again must still finish within 3
            // seconds and then be allowable.
            AsyncTimer timer = new AsyncTimer("TimeoutElevador", 300);
            timer.startTimer();
            timer.closeTimer();
            timer.startTimer();
            DateTime limite = DateTime.Now.AddSeconds(3);
            while (!timer.finished && DateTime.Now < limite) Thread.Sleep(50);
            Assert.True(timer.isAllowable());
        }

        [Fact]
        public void Compra_com_elevador_sobe_ao_andar_do_item_dispensa_e_volta_ao_zero()
        {
            Ui.Rodar(() =>
            {
                MaquinaDeVenda mv = Iniciar("MV_Demo_Elevador");
                Assert.False(mv.elevador.error);
                ConcurrentQueue<int> andares = new ConcurrentQueue<int>();
                bool comprando = true;
                // A background thread samples the elevator floor every 50 ms while the purchase
                // runs, so passing floor 2 can be seen even though the elevator ends at 0.
                Thread observador = new Thread(() => { while (comprando) { andares.Enqueue(mv.elevador.andar); Thread.Sleep(50); } });
                observador.Start();

                Assert.True(mv.Pedido(new List<Pedido> { new Pedido(4, "Chocolate", "", 1, 4.5f) }));
                comprando = false;
                observador.Join();

                Assert.Contains(2, andares);
                Assert.Equal(0, mv.elevador.andar);
                Assert.Equal("MessageBoxForm: ELEVADOR", Assert.Single(Ui.Mensagens));
                Assert.Equal(2, Executar("SELECT quantidade_atual_da_mercadoria FROM mercadorias_por_produtos WHERE produto_id = 2 AND mercadoria_id = 4"));
            });
        }

        [Fact]
        public void Refrigerador_liga_sem_temperatura_e_desliga_apos_o_tempo_de_controle()
        {
            Ui.Rodar(() =>
            {
                MaquinaDeVenda mv = Iniciar("MV_Demo_Elevador");
                MVConfig config = mv.GetConfiguracoes();
                // Output and input indexes come from the machine configuration, so the test
                // follows whatever pins that machine uses.
                Func<bool> ligado = () => mv.IO_Remoto.outputs[config.indexSaida];
                Func<bool> temperaturaOk = () => mv.IO_Remoto.inputs[config.indexEntrada];

                Ui.Esperar(temperaturaOk, 10000);
                DateTime inicio = DateTime.Now;
                Ui.Esperar(() => !ligado(), 10000);
                // The cooler must stay on for at least the control time after the temperature is
                // reached, less 300 ms of slack; a 2000 ms control time accepts 1700 ms.
                Assert.True((DateTime.Now - inicio).TotalMilliseconds >= config.timeoutControleRefrigerador - 300);

                // Once the temperature signal drops again, the output must switch back on within
                // one second.
                Ui.Esperar(() => !temperaturaOk(), 10000);
                Ui.Esperar(ligado, 1000);
            });
        }
    }
}
