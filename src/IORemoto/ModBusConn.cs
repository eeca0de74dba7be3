using EasyModbus;
using System;

namespace MV_V1.IORemoto
{
    //https://easymodbustcp.net/downloadsEn.htm
    public class ModBusConn
    {

        /// <summary>
        /// IP do endereço
        /// </summary>
        public string ipAddress;

        /// <summary>
        /// Porta do modbus
        /// </summary>
        public int port;

        /// <summary>
        /// Classe modbus tcp
        /// </summary>
        public ModbusClient modbusTCP;

        /// <summary>
        /// Entradas disponiveis 
        /// </summary>
        public bool[] inputs;

        /// <summary>
        /// Saidas disponiveis 
        /// </summary>
        public bool[] outputs;

        /// <summary>
        /// Indexes dos modulos digitais disponiveis
        /// </summary>
        public int[] indexesDigitalInputs;

        /// <summary>
        /// Indexes das saidas digitais disponiveis
        /// </summary>
        public int[] indexesDigitalOutputs;

        /// <summary> 
        /// N entradas dos modulos disponiveis
        /// </summary>
        protected int nInModulos;        

        /// <summary>
        /// N saidas dos modulos disponiveis
        /// </summary>
        protected int nOutModulos;

        /// <summary>
        /// Virificar se tem connexao valida
        /// </summary>
        public bool connected = false;

        /// <summary>
        /// Delimitar para nao criar multiplos threads
        /// </summary>
        public bool management = false;

        /// <summary>
        /// fecha o thread
        /// </summary>
        public bool closeManage = false;

        public bool error;

        public string status;

        /// <summary>
        /// Numero de indexes readed
        /// </summary>
        private int nIndexesReadDefault = 8;



        /// <summary>
        ///  Metodo construtor
        /// </summary>
        public ModBusConn(string ipAddress, int port, int[] indexesDigitalInputs, int[] indexesDigitalOutputs)
        {
            this.ipAddress = ipAddress;
            this.port = port;
            this.modbusTCP = new ModbusClient(ipAddress,port);
            this.connected = false;

            this.indexesDigitalInputs = indexesDigitalInputs;
            this.nInModulos = indexesDigitalInputs.Length;
            this.indexesDigitalOutputs = indexesDigitalOutputs;
            this.nOutModulos = indexesDigitalOutputs.Length;

            this.inputs = new bool[this.nInModulos * this.nIndexesReadDefault];
            this.outputs = new bool[this.nOutModulos * this.nIndexesReadDefault];

            this.connected = false;
            this.error = false;
            this.status = "";
        }

        /// <summary>
        ///  Metodo 2 construtor
        /// </summary>
        public ModBusConn(string ipAddress, int port)
        {
            this.ipAddress = ipAddress;
            this.port = port;
            this.modbusTCP = new ModbusClient(ipAddress, port);
            this.connected = false;

            this.indexesDigitalInputs = new int[] { 0 };
            this.indexesDigitalOutputs = new int[] { 0 };
            this.inputs = new bool[this.nIndexesReadDefault];
            this.outputs = new bool[this.nIndexesReadDefault];
        }

        /// <summary>
        /// Metodo que irá conectar 1x com o modbus
        /// </summary>
        public bool Connect() {
            
            this.modbusTCP.Disconnect();
            this.modbusTCP = new ModbusClient(ipAddress, port);
            this.modbusTCP.ConnectionTimeout = 3000;

            try
            {
                this.modbusTCP.Connect();
                this.connected = true;
                this.status = "CONECTADO";
            }
            catch (Exception)
            {
                this.status = "FALHA EM CONECTAR";
                this.connected = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Metodo que tenta conectar ate der certo
        /// </summary>
        public void KeepTryingConnection() {
            while (!this.connected && !this.closeManage) {
                Connect();
            }
            this.error = false;
            this.status = "";
        }

        /// <summary>
        /// Desconectar
        /// </summary>
        public void Disconnect() {

            if (this.connected) {
                modbusTCP.Disconnect();
                this.connected = false;
            }

        }

        /// <summary>
        /// Escreve um valor de coil
        /// </summary>
        public void WriteCoilValue(int index, bool value) {
            modbusTCP.WriteSingleCoil(index, value);
        }

        /// <summary>
        /// Escreve valores de coils
        /// </summary>
        public void WriteCoilsValue(int index, bool[] values)
        {
            modbusTCP.WriteMultipleCoils(index, values);
        }

        /// <summary>
        /// Ler valor de uma entrada digital 
        /// </summary>
        public bool ReadInput(int index) {
            bool[] values = modbusTCP.ReadDiscreteInputs(index, 1);
            return values[0];
        }

        /// <summary>
        /// Ler valores de uma entrada digital 
        /// </summary>
        public bool[] ReadInputs(int index, int quantity) {
            return modbusTCP.ReadDiscreteInputs(index, quantity);
        }

        /// <summary>
        /// Ler valor de uma entrada analogica 
        /// </summary>
        public int ReadInputRegister(int index)
        {
            int[] values = modbusTCP.ReadInputRegisters(index, 1);
            return values[0];
        }

        /// <summary>
        /// Ler valor de uma entrada analogica 
        /// </summary>
        public int[] ReadInputRegisters(int index, int quantity)
        {
            return modbusTCP.ReadInputRegisters(index, quantity);
        }

        /// <summary>
        /// Ler valors de uma entrada analogica HoldingRegisters (Saida)
        /// </summary>
        public int ReadHoldingRegister(int index) {
            int[] values = modbusTCP.ReadHoldingRegisters(index, 1);
            return values[0];
        }

        /// <summary>
        /// Ler valors de uma entrada analogica HoldingRegisters (Saida)
        /// </summary>
        public int[] ReadHoldingRegisters(int index, int quantity)
        {
            return modbusTCP.ReadHoldingRegisters(index, quantity);
        }


        #region Thread

        /// <summary>
        /// Inicia o gerenciamento
        /// </summary>
        public void startManagement() {
            if (!this.management)
            {
                this.management = true;
                System.Threading.Thread thread = new System.Threading.Thread(() => manageConnection());
                thread.Start();

            }
        }

        /// <summary>
        /// Fecha o gerenciamento
        /// </summary>
        public void closeManagement()
        {
            if (this.management)
            {
                this.closeManage = true;
            }
        }

        /// <summary>
        /// Gerencia a connexao com o modbus
        /// </summary>
        //https://easymodbustcp.net/ExceptionCodesEn.htm -> referencia dos erros do easymodbus
        public void manageConnection() {
            bool[] container;
            bool[] containerWrite = new bool[this.nIndexesReadDefault];

            while (!this.closeManage) {

                int count;
                if (this.connected)
                {
                    count = 0;
                    foreach (int item in this.indexesDigitalInputs)
                    {
                        try
                        {
                            container = ReadInputs(item, this.nIndexesReadDefault);
                            for (int index = 0; index < this.nIndexesReadDefault; index++)
                            {
                                this.inputs[count] = container[index];
                                count++;
                            }

                        }
                        catch (Exception ex)
                        {
                            this.error = true;
                            this.status = "ERRO :" + ex.Message;
                            this.connected = false;
                            KeepTryingConnection();
                            break;
                        }
                    }

                }
                
                

                count = 0;
                if (this.connected)
                {
                    foreach (int item in this.indexesDigitalOutputs)
                    {
                        //Preserche o valor de array
                        try
                        {
                            for (int index = 0; index < containerWrite.Length; index++)
                            {
                                containerWrite[index] = this.outputs[count];
                                count++;
                            }
                            //Envia a string
                            WriteCoilsValue(item, containerWrite);
                        }
                        catch (Exception ex)
                        {
                            this.error = true;
                            this.status = "ERRO :" + ex.Message;
                            this.connected = false;
                            KeepTryingConnection();
                            break;
                        }
                    }
                }
                

                if (!this.connected) {
                    KeepTryingConnection();
                }

                System.Threading.Thread.Sleep(200);
            }

            this.management = false;
            this.closeManage = false;

        }

        #endregion
    }


}
