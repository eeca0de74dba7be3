/*
 * Drives one elevator axis through two output flags and reads its sensors from a block of
 * controller inputs. AtualizaEntradasElevador copies the inputs into entradas, and
 * InsereSaidasElevador writes subir and descer into the caller's output array. PosicaoEntrega and
 * EnviaAndar set one flag, poll every 200 ms until the target sensor is on or TimeoutElevador
 * finishes, then clear it. The error flag gates every move: it starts set, a timeout sets it
 * again, and only LimpaErro or ZeramentoElevador clear it.
 */
using MV_V1.DataBase;
using System.Threading;

namespace MV_V1.Model
{
    public class Elevador
    {
        public int andar;
        public int altura;
        public bool[] entradas;
        public int indexEntradasElevador;
        public int indexSubir;
        public int indexDescer;
        public bool subir;
        public bool descer;
        public bool error;
        public string status;
        public AsyncTimer TimeoutElevador = new AsyncTimer("TimeoutElevador", 10000);

        public Elevador(int altura, int indexEntradasElevador, int indexSubir, int indexDescer, int timeout)
        {
            this.andar = 0;
            this.altura = altura;
            // Holds altura + 2 slots. EnviaAndar waits on entradas[andar] for andar 0..altura, and
            // PosicaoEntrega waits on entradas[0].
            this.entradas = new bool[altura + 2];
            this.indexEntradasElevador = indexEntradasElevador;
            this.indexSubir = indexSubir;
            this.indexDescer = indexDescer;
            this.TimeoutElevador = new AsyncTimer("TimeoutElevador", timeout);
            // Starts in error, so no move runs until LimpaErro or ZeramentoElevador is called.
            this.error = true;
            this.status = "PRECISA DE ZERAMENTO";
        }

        public void InsereSaidasElevador(ref bool[] saidas)
        {
            saidas[this.indexSubir] = this.subir;
            saidas[this.indexDescer] = this.descer;
        }

        public void AtualizaEntradasElevador(bool[] entradasCLP)
        {
            // Example: altura 5 and indexEntradasElevador 10 copy entradasCLP[10..16] into
            // entradas[0..6], so entradasCLP must reach that far.
            for (int i = 0; i < this.altura + 2; i++)
            {
                this.entradas[i] = entradasCLP[this.indexEntradasElevador + i];
            }
        }

        public bool PosicaoEntrega()
        {
            if (!error)
            {
                this.descer = true;
                this.TimeoutElevador.startTimer();
                // The loop blocks the calling thread and ends early only if entradas is refreshed
                // while it waits.
                while (!this.entradas[0] && !this.TimeoutElevador.finished)
                {
                    Thread.Sleep(200);
                }
                this.descer = false;

                this.TimeoutElevador.closeTimer();
                // When isAllowable is true after closeTimer, the move counts as a timeout and
                // error blocks later moves.
                if (this.TimeoutElevador.isAllowable())
                {
                    this.error = true;
                    this.status = "Timeout Elevador";
                    return false;
                }
                else
                {
                    this.andar = 0;
                    return true;
                }
            }
            else
                return false;
        }

        public bool EnviaAndar(int andar)
        {
            if (!error)
            {
                if (andar > this.altura || andar < 0)
                {
                    return false;
                }
                else if (this.andar == andar)
                {
                    return true;
                }
                else
                {
                    // Example: at andar 2, a request for 4 sets subir and waits on entradas[4]. A
                    // request for 0 sets descer and waits on entradas[0].
                    if (this.andar > andar)
                    {
                        this.descer = true;
                    }
                    else
                    {
                        this.subir = true;
                    }

                    this.TimeoutElevador.startTimer();
                    while (!this.entradas[andar] && !this.TimeoutElevador.finished)
                    {
                        Thread.Sleep(200);
                    }
                    this.subir = false;
                    this.descer = false;

                    this.TimeoutElevador.closeTimer();
                    if (this.TimeoutElevador.isAllowable())
                    {
                        this.error = true;
                        this.status = "Timeout Elevador";
                        return false;
                    }
                    else
                    {
                        this.andar = andar;
                        return true;
                    }
                }
            }
            else
                return false;
        }

        public void LimpaErro()
        {
            this.error = false;
            this.status = "OK";
        }

        public void ZeramentoElevador()
        {
            this.error = false;
            this.status = "OK";
            // error must be cleared first because PosicaoEntrega refuses while it is set. Its
            // result is discarded, so a failed homing shows only in error and status.
            PosicaoEntrega();
        }
    }
}
