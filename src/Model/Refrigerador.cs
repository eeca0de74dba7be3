/*
 * Drives a refrigerator output from a temperature-OK input on a polling thread.
 * AtualizaEntradasRefrigerador copies the input bit from an array into sensTemperaturaOK, and
 * InsereSaidasRefrigerador writes the refrigerador flag into an outputs array. Between those two
 * calls, Management decides every 100 ms whether the unit should run. The fields are shared
 * between the caller's thread and the management thread without locking.
 */
namespace MV_V1.Model
{
    public class Refrigerador
    {
        /// <summary>
        /// Commanded output state, false until Management, LigarRefrigerador or the default value
        /// sets it.
        /// </summary>
        public bool refrigerador;

        public int indexSaida;

        public bool sensTemperaturaOK;

        public int indexEntrada;

        public bool management;

        public bool closeManager;

        public AsyncTimer timerControle;

        public bool erro;

        public string status;

        /// <summary>
        /// Coonstrutor
        /// </summary>
        public Refrigerador(int indexSaida, int indexEntrada, int timerControle)
        {
            this.indexSaida = indexSaida;
            this.indexEntrada = indexEntrada;
            this.timerControle = new AsyncTimer("Timer Controle", timerControle);

            this.erro = false;
            this.status = "";
        }

        /// <summary>
        /// insere as saidas
        /// </summary>
        public void InsereSaidasRefrigerador(ref bool[] saidas)
        {
            // Touches only the slot at indexSaida, so the caller's array must be longer than
            // indexSaida. The other outputs are left as they are.
            saidas[indexSaida] = refrigerador;
        }

        /// <summary>
        /// Atualiza as entradas 
        /// </summary>

        public void AtualizaEntradasRefrigerador(bool[] entradasCLP)
        {
            // indexEntrada must lie inside entradasCLP, or this throws IndexOutOfRangeException.
            sensTemperaturaOK = entradasCLP[indexEntrada];
        }


        /// <summary>
        /// Ligar o refrigerador
        /// </summary>
        public void LigarRefrigerador()
        {
            refrigerador = true;
        }

        /// <summary>
        /// Desligar o refrigerador
        /// </summary>
        public void DesligarRefrigerador()
        {
            refrigerador = false;
        }

        /// <summary>
        /// Status para tela
        /// </summary>
        public void AtualizarStatus()
        {
            string stringRefrigerador = "DESLIGADO";
            string stringTemperatura = "EM ANDAMENTO";
            if (refrigerador)
            {
                stringRefrigerador = "LIGADO";
            }
            if (sensTemperaturaOK)
            {
                stringTemperatura = "CONCLUIDO";
            }

            if (erro)
            {
                status = "ERRO! REFRIGERADOR " + stringRefrigerador + " E REFRIGERAMENTO " + stringTemperatura;
            }
            else
            {
                status = "REFRIGERADOR " + stringRefrigerador + " E REFRIGERAMENTO " + stringTemperatura;
            }

        }

        /// <summary>
        /// Inicializa o gerenciamento da thread
        /// </summary>
        public void StartManagement()
        {
            if (!management)
            {
                management = true;
                System.Threading.Thread thread = new System.Threading.Thread(() => Management());
                thread.Start();

            }
        }

        /// <summary>
        /// Fecha a thread
        /// </summary>
        public void CloseManagement()
        {
            closeManager = true;
        }

        /// <summary>
        /// Gerenciamento do while
        /// </summary>
        public void Management()
        {

            bool lastValueSensor = false;
            bool shouldRun = false;

            while (!closeManager)
            {
                // When the sensor goes from false to true, the timer restarts and the unit keeps
                // running after temperature is reached.
                if (sensTemperaturaOK && !lastValueSensor)
                {
                    timerControle.closeTimer();
                    timerControle.startTimer();
                    shouldRun = true;
                }

                // After the timer reports allowable, the extra run time ends until the next rising
                // edge.
                if (timerControle.isAllowable())
                {
                    shouldRun = false;
                }

                // Example: sensor false means run; sensor true with the timer still pending means
                // run; sensor true with the timer done means stop.
                if (shouldRun || sensTemperaturaOK == false)
                {
                    refrigerador = true;
                }
                else
                {
                    refrigerador = false;
                }

                lastValueSensor = sensTemperaturaOK;
                System.Threading.Thread.Sleep(100);
            }
            // Both flags reset on exit, so StartManagement can launch a new thread afterwards.
            management = false;
            closeManager = false;
        }
    }
}
