using Newtonsoft.Json;
using System;
using System.IO;

namespace MV_V1.Model
{
    public class MVConfig
    {
        //配置全局
        public int altura;

        public int largura;

        public int timeoutDropItem;


        // IO remoto
        public string ip_modbus;

        public int port_modbus;

        public int[] indexesDigitalInput;

        public int[] indexesDigitalOutput;

        public bool elevador;

        public int timeoutMovElevador;

        public int indexEntradasElevador;

        public int indexSubir;

        public int indexDescer;


        // Refrigerador
        public bool refrigerador;

        public int indexSaida;

        public int indexEntrada;

        public int timeoutControleRefrigerador;



        /// <summary>
        /// 通过文件初始化
        /// </summary>
        /// <param name="path">路径</param>
        public void initializeByFile(string path)
        {
            string jsonText = File.ReadAllText(path);

            MVConfig config_file = JsonConvert.DeserializeObject<MVConfig>(jsonText);

            // 配置全局
            this.altura = config_file.altura;
            this.largura = config_file.largura;
            this.timeoutDropItem = config_file.timeoutDropItem;

            // IO remoto
            this.ip_modbus = config_file.ip_modbus;
            this.port_modbus = config_file.port_modbus;
            this.indexesDigitalInput = config_file.indexesDigitalInput;
            this.indexesDigitalOutput = config_file.indexesDigitalOutput;
            this.elevador = config_file.elevador;
            this.timeoutMovElevador = config_file.timeoutMovElevador;
            this.indexEntradasElevador = config_file.indexEntradasElevador;
            this.indexSubir = config_file.indexSubir;
            this.indexDescer = config_file.indexDescer;

            // Refrigerador
            this.refrigerador = config_file.refrigerador;
            this.indexSaida = config_file.indexSaida;
            this.indexEntrada = config_file.indexEntrada;
            this.timeoutControleRefrigerador = config_file.timeoutControleRefrigerador;
        }

        /// <summary>
        /// 通过文本初始化
        /// </summary>
        /// <param name="jsonText">JSON 文本</param>
        public void initializeByText(string jsonText)
        {
            MVConfig config_file = JsonConvert.DeserializeObject<MVConfig>(jsonText);

            // 配置全局
            this.altura = config_file.altura;
            this.largura = config_file.largura;
            this.timeoutDropItem = config_file.timeoutDropItem;

            // IO remoto
            this.ip_modbus = config_file.ip_modbus;
            this.port_modbus = config_file.port_modbus;
            this.indexesDigitalInput = config_file.indexesDigitalInput;
            this.indexesDigitalOutput = config_file.indexesDigitalOutput;
            this.elevador = config_file.elevador;
            this.timeoutMovElevador = config_file.timeoutMovElevador;
            this.indexEntradasElevador = config_file.indexEntradasElevador;
            this.indexSubir = config_file.indexSubir;
            this.indexDescer = config_file.indexDescer;

            // Refrigerador
            this.refrigerador = config_file.refrigerador;
            this.indexSaida = config_file.indexSaida;
            this.indexEntrada = config_file.indexEntrada;
            this.timeoutControleRefrigerador = config_file.timeoutControleRefrigerador;
        }

        public MVConfig(MVConfig config)
        {
            // 配置全局
            this.altura = config.altura;
            this.largura = config.largura;
            this.timeoutDropItem = config.timeoutDropItem;

            // IO remoto
            this.ip_modbus = config.ip_modbus;
            this.port_modbus = config.port_modbus;
            this.indexesDigitalInput = config.indexesDigitalInput;
            this.indexesDigitalOutput = config.indexesDigitalOutput;
            this.elevador = config.elevador;
            this.timeoutMovElevador = config.timeoutMovElevador;
            this.indexEntradasElevador = config.indexEntradasElevador;
            this.indexSubir = config.indexSubir;
            this.indexDescer = config.indexDescer;

            // Refrigerador
            this.refrigerador = config.refrigerador;
            this.indexSaida = config.indexSaida;
            this.indexEntrada = config.indexEntrada;
            this.timeoutControleRefrigerador = config.timeoutControleRefrigerador;
        }


        /// <summary>
        /// 创建配置的方法
        /// </summary>
        public static MVConfig CreateByText(string jsonText)
        {
            try
            {
                return JsonConvert.DeserializeObject<MVConfig>(jsonText);
            }
            catch (Exception)
            {
                throw new Exception("Nao pode transcrever o arquivo de configuracao do banco");
            }
        }

        public MVConfig()
        {
        }
    }
}
