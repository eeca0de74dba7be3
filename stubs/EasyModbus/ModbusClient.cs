/*
 * Stand-in for the EasyModbus library, which NuGet does not serve here: a plain Modbus TCP client
 * over TcpClient (MBAP header, function codes 2, 3, 4, 5 and 15) with only the members that
 * IORemoto/ModBusConn calls. A Modbus exception reply or a lost connection becomes an exception.
 */
using System;
using System.IO;
using System.Net.Sockets;

namespace EasyModbus
{
    public class ModbusClient
    {
        private readonly string ipAddress;
        private readonly int port;
        private TcpClient tcpClient;
        private NetworkStream stream;
        private ushort transacao;

        /// <summary>
        /// Tempo maximo (ms) para conectar e para cada resposta
        /// </summary>
        public int ConnectionTimeout { get; set; } = 1000;

        public ModbusClient(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
        }

        public void Connect()
        {
            tcpClient = new TcpClient();
            IAsyncResult conexao = tcpClient.BeginConnect(ipAddress, port, null, null);
            if (!conexao.AsyncWaitHandle.WaitOne(ConnectionTimeout))
            {
                tcpClient.Close();
                throw new TimeoutException("Modbus sem resposta em " + ipAddress + ":" + port);
            }
            tcpClient.EndConnect(conexao);
            tcpClient.ReceiveTimeout = ConnectionTimeout;
            tcpClient.SendTimeout = ConnectionTimeout;
            stream = tcpClient.GetStream();
        }

        public void Disconnect()
        {
            stream?.Close();
            tcpClient?.Close();
            stream = null;
        }

        public bool[] ReadDiscreteInputs(int startingAddress, int quantity)
        {
            byte[] resposta = Requisitar(2, Bloco(startingAddress, quantity));
            bool[] valores = new bool[quantity];
            for (int i = 0; i < quantity; i++)
            {
                valores[i] = (resposta[2 + i / 8] & (1 << (i % 8))) != 0;
            }
            return valores;
        }

        public int[] ReadInputRegisters(int startingAddress, int quantity)
        {
            return Registradores(Requisitar(4, Bloco(startingAddress, quantity)), quantity);
        }

        public int[] ReadHoldingRegisters(int startingAddress, int quantity)
        {
            return Registradores(Requisitar(3, Bloco(startingAddress, quantity)), quantity);
        }

        public void WriteSingleCoil(int startingAddress, bool value)
        {
            Requisitar(5, Bloco(startingAddress, value ? 0xFF00 : 0x0000));
        }

        public void WriteMultipleCoils(int startingAddress, bool[] values)
        {
            int nBytes = (values.Length + 7) / 8;
            byte[] dados = new byte[5 + nBytes];
            Array.Copy(Bloco(startingAddress, values.Length), dados, 4);
            dados[4] = (byte)nBytes;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i])
                {
                    dados[5 + i / 8] |= (byte)(1 << (i % 8));
                }
            }
            Requisitar(15, dados);
        }

        private static byte[] Bloco(int endereco, int valor)
        {
            return new byte[] { (byte)(endereco >> 8), (byte)endereco, (byte)(valor >> 8), (byte)valor };
        }

        private static int[] Registradores(byte[] resposta, int quantity)
        {
            int[] valores = new int[quantity];
            for (int i = 0; i < quantity; i++)
            {
                valores[i] = (resposta[2 + 2 * i] << 8) | resposta[3 + 2 * i];
            }
            return valores;
        }

        /// <summary>
        /// Envia a PDU com o cabecalho MBAP e devolve a PDU da resposta, ja conferida
        /// </summary>
        private byte[] Requisitar(byte funcao, byte[] dados)
        {
            if (stream == null)
            {
                throw new IOException("Modbus nao conectado");
            }
            transacao++;
            byte[] quadro = new byte[8 + dados.Length];
            quadro[0] = (byte)(transacao >> 8);
            quadro[1] = (byte)transacao;
            quadro[4] = (byte)((dados.Length + 2) >> 8);
            quadro[5] = (byte)(dados.Length + 2);
            quadro[6] = 1;
            quadro[7] = funcao;
            Array.Copy(dados, 0, quadro, 8, dados.Length);
            stream.Write(quadro, 0, quadro.Length);

            byte[] cabecalho = Ler(7);
            int tamanho = (cabecalho[4] << 8) | cabecalho[5];
            if (((cabecalho[0] << 8) | cabecalho[1]) != transacao || tamanho < 3)
            {
                throw new IOException("Modbus: resposta invalida");
            }
            byte[] resposta = Ler(tamanho - 1);
            if (resposta[0] == (funcao | 0x80))
            {
                throw new IOException("Modbus: excecao " + resposta[1] + " na funcao " + funcao);
            }
            if (resposta[0] != funcao)
            {
                throw new IOException("Modbus: resposta de outra funcao");
            }
            return resposta;
        }

        private byte[] Ler(int quantidade)
        {
            byte[] buffer = new byte[quantidade];
            int lidos = 0;
            while (lidos < quantidade)
            {
                int n = stream.Read(buffer, lidos, quantidade - lidos);
                if (n == 0)
                {
                    throw new IOException("Modbus: conexao perdida");
                }
                lidos += n;
            }
            return buffer;
        }
    }
}
