/*
 * Holds the machine configuration read from JSON with Newtonsoft.Json: dimensions, a drop timeout,
 * the Modbus address and I/O indexes, elevator settings and refrigerator settings.
 * initializeByFile and initializeByText deserialize a temporary MVConfig and then copy each field
 * into the current instance. CreateByText returns the deserialized object directly instead. The
 * copy constructor duplicates an existing instance field by field.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace MV_V1.Model
{
    public class MVConfig
    {
        //Configuracao global
        public int altura;

        public int largura;

        public int timeoutDropItem;


        // IO remoto
        public string ip_modbus;

        public int port_modbus;

        /// <summary>
        /// These arrays are shared by reference with whichever object they were copied from, so
        /// changing elements in one instance shows in the other.
        /// </summary>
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
        /// Inicializa pelo arquivo
        /// </summary>
        /// <param name="path">caminho do arquivo</param>
        public void initializeByFile(string path)
        {
            // A missing or unreadable file throws here, and nothing in this method catches it.
            string jsonText = File.ReadAllText(path);

            // JSON keys that are missing leave their fields at the default 0, false or null. The
            // JSON text "null" deserializes to null, and the next line then throws
            // NullReferenceException.
            MVConfig config_file = JsonConvert.DeserializeObject<MVConfig>(jsonText);

            // Configuracao global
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
        /// Inicializa pelo texto
        /// </summary>
        /// <param name="jsonText">texto JSON</param>
        public void initializeByText(string jsonText)
        {
            // Behaves like initializeByFile minus the file read, with the same default and null
            // handling.
            MVConfig config_file = JsonConvert.DeserializeObject<MVConfig>(jsonText);

            // Configuracao global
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
        /// Top-level values are copied, but the two index arrays are assigned by reference, not
        /// cloned.
        /// </summary>
        public MVConfig(MVConfig config)
        {
            // Configuracao global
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
        /// Metodo que cria a configuracao
        /// </summary>
        public static MVConfig CreateByText(string jsonText)
        {
            try
            {
                // Returns null for the JSON text "null" rather than throwing.
                return JsonConvert.DeserializeObject<MVConfig>(jsonText);
            }
            catch (Exception)
            {
                // The original parse error and its message are dropped, and only this fixed text
                // reaches the caller.
                throw new Exception("Nao pode transcrever o arquivo de configuracao do banco");
            }
        }

        /// <summary>
        /// Newtonsoft.Json constructs through this parameterless constructor, then fills public
        /// fields by name.
        /// </summary>
        public MVConfig()
        {
        }
    }
}
