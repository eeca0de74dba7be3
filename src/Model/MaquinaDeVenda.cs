/*
 * Models a vending machine as an altura x largura grid of Item slots that drives its motors,
 * sensors, elevator and refrigerator through a remote I/O connection. Initialization builds the
 * configuration, the grid and the I/O link, then starts a thread that exchanges I/O arrays with
 * the elevator and refrigerator. InicializaMercadorias then fills the slots from the database.
 * verificaPedido checks stock and Pedido dispenses one unit at a time through dropItem. Slot
 * (linha, coluna) uses I/O index linha*largura + coluna for both its motor output and its drop
 * sensor input.
 */
using MV_V1.DataBase;
using MV_V1.IORemoto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MV_V1.Model
{
    public class MaquinaDeVenda
    {
        /// <summary>
        /// Database id of this machine. It is set only by InicializaMaquinaBancoDeDados and is used
        /// by every database query that is scoped to the machine.
        /// </summary>
        public long id;
        // id do banco
        public string nome;
        /// <summary>
        /// Indexed [linha, coluna]. After initialization every cell holds an Item, and empty cells
        /// have cadastrado false. The lookup loops read nome and ids from every cell directly, so
        /// no cell may be null once they run.
        /// </summary>
        public Item[,] itens;
        public int altura;
        public int largura;
        public bool habilitado;
        public ModBusConn IO_Remoto;
        /// <summary>
        /// The one timer that bounds each wait in dropItem. Its limit comes from timeoutDropItem,
        /// or is 10000 ms in the four-argument constructor.
        /// </summary>
        public AsyncTimer TimeoutDrop;
        public Elevador elevador;
        public bool elevadorPresente;
        public Refrigerador refrigerador;
        public bool refrigeradorPresente;
        /// <summary>
        /// gerenciaElevRefrig is true while ManageElevRefrig runs. closeGerenciamento asks that
        /// loop to stop at its next pass.
        /// </summary>
        private bool gerenciaElevRefrig = false;
        private bool closeGerenciamento = false;

        /// <summary>
        /// The configuration kept from the last Inicializa call and returned by GetConfiguracoes.
        /// </summary>
        protected MVConfig config;

        /// <summary>
        /// Connects and starts I/O management at once, using fixed one-entry index arrays. The grid
        /// cells stay null here and no elevator or refrigerator is created.
        /// </summary>
        public MaquinaDeVenda(string nome, int altura, int largura, bool habilitado)
        {
            this.nome = nome;
            this.altura = altura;
            this.largura = largura;
            this.habilitado = habilitado;
            itens = new Item[this.altura, this.largura];
            TimeoutDrop = new AsyncTimer("TimeoutDrop", 10000);

            int[] indexIn = new int[] { 2000 };
            int[] indexOut = new int[] { 2000 };
            IO_Remoto = new ModBusConn("192.168.0.50", 502, indexIn, indexOut);
            IO_Remoto.Connect();
            IO_Remoto.startManagement();
            elevadorPresente = false;
        }

        /// <summary>
        /// Leaves every field unset. One of the Inicializa methods must run before any grid, I/O or
        /// elevator method.
        /// </summary>
        public MaquinaDeVenda()
        {

        }


        /// <summary>
        /// Reads the configuration from a fixed local JSON path and uses a fixed machine name. id
        /// is not set here.
        /// </summary>
        public void InicializaMaquinaArquivo()
        {
            MVConfig mvConfig = new MVConfig();
            mvConfig.initializeByFile("C:\\Users\\nome\\Desktop\\MaquinaDeVenda\\MVConfig.json");
            this.config = mvConfig;
            this.nome = "TESTES";
            this.altura = mvConfig.altura;
            this.largura = mvConfig.largura;
            TimeoutDrop = new AsyncTimer("TimeoutDrop", mvConfig.timeoutDropItem);

            this.itens = new Item[mvConfig.altura, mvConfig.largura];
            this.habilitado = true;
            IO_Remoto = new ModBusConn(mvConfig.ip_modbus, mvConfig.port_modbus, mvConfig.indexesDigitalInput, mvConfig.indexesDigitalOutput);
            IO_Remoto.Connect();
            IO_Remoto.startManagement();
            elevadorPresente = mvConfig.elevador;
            if (mvConfig.elevador)
            {
                // The elevator receives altura together with its input and output indexes and its
                // movement timeout.
                elevador = new Elevador(altura, mvConfig.indexEntradasElevador, mvConfig.indexSubir, mvConfig.indexDescer, mvConfig.timeoutMovElevador);

            }
            refrigeradorPresente = mvConfig.refrigerador;
            if (mvConfig.refrigerador)
            {
                refrigerador = new Refrigerador(mvConfig.indexSaida, mvConfig.indexEntrada, mvConfig.timeoutControleRefrigerador);
                refrigerador.StartManagement();
            }
            // The exchange thread starts before ReferenciaElevador, so I/O is already flowing to
            // the elevator while ZeramentoElevador runs.
            StartElevRefrigManager();
            // Replaces the null cells of the newly created array with empty Items, which the later
            // lookups need.
            InicializaArray2DItens();
            ReferenciaElevador();
        }
        /// <summary>
        /// Runs the same sequence as InicializaMaquinaArquivo, with different sources. The text of
        /// the file named by Configuracoes is used as the product name to load from the database,
        /// and that record supplies id, nome and the configuracoes text parsed into MVConfig.
        /// </summary>
        public void InicializaMaquinaBancoDeDados()
        {
            try
            {
                string nomeArquivo = GetNomeArquivo();
                Produtos prod = Produtos.CreateByDB(nomeArquivo);
                this.id = prod.id;
                this.nome = prod.nome;
                MVConfig mvConfig = MVConfig.CreateByText(prod.configuracoes);
                this.config = mvConfig;
                this.altura = mvConfig.altura;
                this.largura = mvConfig.largura;
                TimeoutDrop = new AsyncTimer("TimeoutDrop", mvConfig.timeoutDropItem);

                this.itens = new Item[mvConfig.altura, mvConfig.largura];
                this.habilitado = true;
                IO_Remoto = new ModBusConn(mvConfig.ip_modbus, mvConfig.port_modbus, mvConfig.indexesDigitalInput, mvConfig.indexesDigitalOutput);
                IO_Remoto.Connect();
                IO_Remoto.startManagement();
                elevadorPresente = mvConfig.elevador;
                if (mvConfig.elevador)
                {
                    elevador = new Elevador(altura, mvConfig.indexEntradasElevador, mvConfig.indexSubir, mvConfig.indexDescer, mvConfig.timeoutMovElevador);

                }
                refrigeradorPresente = mvConfig.refrigerador;
                if (mvConfig.refrigerador)
                {
                    refrigerador = new Refrigerador(mvConfig.indexSaida, mvConfig.indexEntrada, mvConfig.timeoutControleRefrigerador);
                    refrigerador.StartManagement();
                }
                StartElevRefrigManager();
                InicializaArray2DItens();
                ReferenciaElevador();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Must run after an Inicializa method has set id and filled the grid. It loads this
        /// machine's slot rows, then the product rows for their mercadoria ids, and pairs the two
        /// lists by the same position i. Row i of lista must therefore describe the product at row
        /// i of listMercadorias, and the loop length follows listMercadorias.
        /// </summary>
        public void InicializaMercadorias(bool recarregarImagens)
        {
            try
            {
                List<Mercadorias_por_produto> lista = new List<Mercadorias_por_produto>();
                List<long> idMercadorias = new List<long>();
                List<Mercadorias> listMercadorias = new List<Mercadorias>();
                lista = Mercadorias_por_produto.getDataDB(id);

                foreach (Mercadorias_por_produto mprod in lista)
                {
                    idMercadorias.Add(mprod.mercadoria_id);
                }
                listMercadorias = Mercadorias.getDataByIdDB(idMercadorias);

                for (int i = 0; i < listMercadorias.Count; i++)
                {
                    Item item;
                    int linha = lista[i].linha;
                    int coluna = lista[i].coluna;
                    string foto = listMercadorias[i].foto_mercadoria;
                    long id = lista[i].id;
                    long idMercadoria = listMercadorias[i].Id;
                    string mercadoria = listMercadorias[i].mercadoria;
                    int quantidade = lista[i].quantidade_atual_da_mercadoria;
                    float preco = lista[i].preco;
                    // The motor output and the sensor input share one index. For example, with
                    // largura 5, linha 2 and coluna 3 give 13.
                    int indexOut = CalculaAutomaticoIndex(linha, coluna);
                    int indexIn = CalculaAutomaticoIndex(linha, coluna);
                    item = new Item(id, idMercadoria, mercadoria, quantidade, preco, foto, indexOut, indexIn);
                    // A cell that already holds a cadastrado item keeps it, and the new Item is
                    // not placed.
                    InserirItemNaMaquina(item, linha, coluna);
                }
                // Every file in the image folder is deleted before the images are downloaded
                // again.
                if (recarregarImagens)
                {
                    ExcluirImagens();
                    AtualizarImagensMercadorias();
                }
                // Runs even when images are not reloaded, so each Item's diretorioImagem matches
                // the current grid.
                atualizarDiretorioImagemItens();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Only writes the new slot to the database. The in-memory grid is unchanged until
        /// InicializaMercadorias runs again. A price of 0 or less and an occupied cell are
        /// rejected, and an out-of-range linha or coluna throws from the array access.
        /// </summary>
        public void CadastrarItem(long id_mercadoria, int quantidade, float preco, int linha, int coluna)
        {
            try
            {
                if (preco <= 0)
                {
                    throw new Exception("Valor invalido para o preco");
                }
                if (itens[linha, coluna] == null || itens[linha, coluna].cadastrado == false)
                {
                    Mercadorias_por_produto.CadastrarItemDB(id, id_mercadoria, quantidade, preco, linha, coluna);
                }
                else
                {
                    throw new Exception("Ja ha um item cadastrado nesse espaco");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        protected void InserirItemNaMaquina(Item item, int linha, int coluna)
        {
            if (itens[linha, coluna] == null || itens[linha, coluna].cadastrado == false)
            {
                itens[linha, coluna] = item;
            }
        }
        public Item getItem(int linha, int coluna)
        {
            return itens[linha, coluna];
        }

        /// <summary>
        /// Refreshes quantities from the database, then for each requested name sums quantidade
        /// over all cells with that nome, including cells whose disponivel is false. A shortfall
        /// throws with that name instead of returning false. Each entry is checked on its own: two
        /// entries of 3 for the same name both pass against 5 units in total. Example: slots
        /// holding 3 and 2 cover a request for 5 but not 6.
        /// </summary>
        public bool verificaPedido(List<string> nome, List<int> quantidade)
        {
            BuscaQuantidadeItensDB();
            int aux;
            Item item;
            for (int i = 0; i < nome.Count; i++)
            {
                aux = 0;
                for (int linha = 0; linha < altura; linha++)
                {
                    for (int coluna = 0; coluna < largura; coluna++)
                    {
                        item = itens[linha, coluna];
                        if (nome[i].Equals(item.nome))
                        {
                            aux += item.quantidade;
                        }

                    }
                }
                if (aux < quantidade[i])
                {
                    throw new Exception("Quantidade Insuficiente do item: " + nome[i]);
                }
            }
            return true;
        }
        /// <summary>
        /// Same check as the name-list overload, with the name and the quantity taken from each
        /// Pedido.
        /// </summary>
        public bool verificaPedido(List<Pedido> pedidos)
        {
            

            BuscaQuantidadeItensDB();
            int aux;
            Item item;
            for (int i = 0; i < pedidos.Count(); i++)
            {
                aux = 0;
                for (int linha = 0; linha < altura; linha++)
                {
                    for (int coluna = 0; coluna < largura; coluna++)
                    {
                        item = itens[linha, coluna];
                        if (pedidos[i].nomeItem.Equals(item.nome))
                        {
                            aux += item.quantidade;
                        }

                    }
                }
                if (aux < pedidos[i].quantidade)
                {
                    throw new Exception("Quantidade Insuficiente do item: " + pedidos[i].nomeItem);
                }
            }
            return true;
        }

        /// <summary>
        /// Turns output saida on, waits for input entrada to rise and then fall, turns the output
        /// off and checks the timer. Both waits poll every 200 ms and end early once TimeoutDrop
        /// finishes. The method either returns true or throws, so callers never receive false.
        /// </summary>
        public bool dropItem(int saida, int entrada)
        {
            IO_Remoto.outputs[saida] = true;
            TimeoutDrop.startTimer();
            // If the sensor is already high, the first wait is skipped and only the falling edge
            // is awaited.
            if (IO_Remoto.inputs[entrada] == false)//espera o sensor de queda ativar
            {
                while (IO_Remoto.inputs[entrada] == false && TimeoutDrop.finished == false)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }

            while (IO_Remoto.inputs[entrada] == true && TimeoutDrop.finished == false)//espera o sensor de queda desativar
            {
                System.Threading.Thread.Sleep(200);
            }
            IO_Remoto.outputs[saida] = false;
            TimeoutDrop.closeTimer();
            // allowJob is set together with finished, so this is true when the timer reached its
            // limit before this check, which then counts as a timeout.
            if (TimeoutDrop.isAllowable())//verifica timeout
            {
                throw new Exception("Timeout Drop de Item");
            }

            return true;


        }
        /// <summary>
        /// Dispenses the listed quantities one unit at a time. Each unit comes from the cell with
        /// that nome and the most stock. If an elevator is present, a message box is shown and the
        /// elevator is sent to the cell's row, and a false result makes this method return false. A
        /// successful drop decrements the stock in memory and in the database, then pauses 1 s.
        /// Units already dropped stay dispensed when a later step throws. The elevator is finally
        /// sent to PosicaoEntrega.
        /// </summary>
        public bool Pedido(List<string> nome, List<int> quantidade)
        {
            int aux;
            int[] index;
            Item item;
            for (int i = 0; i < nome.Count; i++)
            {
                aux = quantidade[i];
                while (aux > 0)//repete o processo enquanto a quantidade do item a ser dispensado for maior do que 0
                {
                    // When no cell has this name, an empty new Item comes back.
                    // VerificarPosicaoItem then throws because that object is not in the grid, so
                    // the insufficiency branch below is reached only for a matching cell that is
                    // not disponivel.
                    item = VerificarOndeRetirarItem(nome[i]);
                    index = VerificarPosicaoItem(item);
                    if (nome[i].Equals(item.nome) && item.disponivel)
                    {
                        if (elevadorPresente)
                        {
                            System.Windows.Forms.MessageBox.Show("ELEVADOR");
                            // Grid rows start at 0 and floors start at 1, so row 0 is floor 1.
                            if (elevador.EnviaAndar(index[0] + 1) == false)
                            {
                                return false;
                            }
                        }

                        if (dropItem(item.indexOut, item.indexIn))
                        {
                            item.retirar(1);
                            aux--;
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            throw new Exception("Erro para Dropar Item");
                        }
                    }
                    else
                    {
                        throw new Exception("Quantidade Insuficiente do item: " + nome[i]);
                    }
                    if (aux <= 0)
                    {
                        break;
                    }
                }
            }
            if (elevadorPresente)
            {
                if (elevador.PosicaoEntrega() == false)
                {
                    throw new Exception("Elevador nao retornou a posicao inicial");
                }
            }
            return true;
        }
        /// <summary>
        /// Dispenses like the name-list overload, reading names and quantities from each Pedido.
        /// After the elevator returns, every Pedido is recorded in the sales report. A throw or a
        /// false return skips the report, including for units already dropped.
        /// </summary>
        public bool Pedido(List<Pedido> pedidos)
        {
            int aux;
            int[] index;
            Item item;
            for (int i = 0; i < pedidos.Count; i++)
            {
                aux = pedidos[i].quantidade;
                while (aux > 0)//repete o processo enquanto a quantidade do item a ser dispensado for maior do que 0
                {
                    item = VerificarOndeRetirarItem(pedidos[i].nomeItem);
                    index = VerificarPosicaoItem(item);
                    if (pedidos[i].nomeItem.Equals(item.nome) && item.disponivel)
                    {
                        if (elevadorPresente)
                        {
                            System.Windows.Forms.MessageBox.Show("ELEVADOR");
                            if (elevador.EnviaAndar(index[0] + 1) == false)
                            {
                                return false;
                            }
                        }

                        if (dropItem(item.indexOut, item.indexIn))
                        {
                            item.retirar(1);
                            aux--;
                            System.Threading.Thread.Sleep(1000);
                        }
                        else
                        {
                            throw new Exception("Erro para Dropar Item");
                        }
                    }
                    else
                    {
                        throw new Exception("Quantidade Insuficiente do item: " + pedidos[i].nomeItem);
                    }
                    if (aux <= 0)
                    {
                        break;
                    }
                }
            }
            if (elevadorPresente)
            {
                if (elevador.PosicaoEntrega() == false)
                {
                    throw new Exception("Elevador nao retornou a posicao inicial");
                }
            }
            LogVenda(pedidos);
            return true;
        }


        /// <summary>
        /// Starts at most one exchange thread. A call while it runs does nothing.
        /// </summary>
        public void StartElevRefrigManager()
        {
            if (gerenciaElevRefrig == false)
            {
                gerenciaElevRefrig = true;
                System.Threading.Thread thread = new System.Threading.Thread(() => ManageElevRefrig());
                thread.Start();
            }
        }

        /// <summary>
        /// Only requests the stop. The thread clears both flags when it exits, so a restart is
        /// ignored until that has happened.
        /// </summary>
        public void CloseElevRefrigManager()
        {
            if (gerenciaElevRefrig)
            {
                closeGerenciamento = true;
            }
        }

        /// <summary>
        /// Every 100 ms, hands the current input array to the elevator and the refrigerator and
        /// lets each write into the output array by reference. With neither device present, the
        /// loop ends at once and clears the flags.
        /// </summary>
        public void ManageElevRefrig()
        {
            while (closeGerenciamento == false && (elevadorPresente || refrigeradorPresente))
            {
                if (elevadorPresente)
                {
                    elevador.AtualizaEntradasElevador(IO_Remoto.inputs);
                    elevador.InsereSaidasElevador(ref IO_Remoto.outputs);
                }
                if (refrigeradorPresente)
                {
                    refrigerador.AtualizaEntradasRefrigerador(IO_Remoto.inputs);
                    refrigerador.InsereSaidasRefrigerador(ref IO_Remoto.outputs);
                }
                System.Threading.Thread.Sleep(100);
            }
            gerenciaElevRefrig = false;
            closeGerenciamento = false;
        }

        /// <summary>
        /// Row-major index with no bounds check. For example, with largura 4, linha 1 and coluna 2
        /// give 6.
        /// </summary>
        public int CalculaAutomaticoIndex(int linha, int coluna)
        {
            return linha * largura + coluna;
        }

        private void InicializaArray2DItens()
        {
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    itens[i, j] = new Item();
                }
            }
        }
        /// <summary>
        /// Drives every slot's motor once in row-major order, using the same index for output and
        /// sensor. The first timeout ends the run and is rethrown with its message wrapped.
        /// </summary>
        public void CalibrarMotores()
        {
            int automaticIndex;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    automaticIndex = CalculaAutomaticoIndex(i, j);
                    try
                    {
                        dropItem(automaticIndex, automaticIndex);
                        System.Threading.Thread.Sleep(500);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception("ERRO AO CALIBRAR MOTOR: " + ex.Message, ex);
                    }

                }
            }
        }
        public void ReferenciaElevador()
        {
            if (elevadorPresente)
            {
                elevador.ZeramentoElevador();
            }
        }
        /// <summary>
        /// Returns the first cell whose id_maquina matches. With no match, a new empty Item
        /// (cadastrado false) is returned instead of null. Empty cells have id_maquina 0, so id 0
        /// returns the first empty cell.
        /// </summary>
        public Item getItemByID(long id)
        {
            Item item = new Item();
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    if (itens[i, j].id_maquina == id)
                    {
                        return itens[i, j];
                    }
                }
            }
            return item;
        }
        /// <summary>
        /// When nome is "invalido", every empty cell matches, because empty Items carry that name.
        /// </summary>
        public List<Item> getItemByName(string nome)
        {
            List<Item> itenslist = new List<Item>();
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    if (itens[i, j].nome == nome)
                    {
                        itenslist.Add(itens[i, j]);
                    }
                }

            }
            return itenslist;
        }
        /// <summary>
        /// Empty cells have id_mercadoria 0, so id 0 returns them as well.
        /// </summary>
        public List<Item> getAllItensByMercadoriaID(long id)
        {
            List<Item> itenslist = new List<Item>();
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    if (itens[i, j].id_mercadoria == id)
                    {
                        itenslist.Add(itens[i, j]);
                    }
                }

            }
            return itenslist;
        }

        /// <summary>
        /// Saves one slot's image in pathImagens as &lt;id_maquina&gt;.&lt;last dot-separated part
        /// of fotoMercadoria&gt;. An id with no match yields the empty Item, whose null
        /// fotoMercadoria makes Split throw.
        /// </summary>
        public void atualizarImagemByID(long id)
        {
            Item item = getItemByID(id);

            string[] splited = item.fotoMercadoria.Split('.');
            string ext = splited[splited.Length - 1];


            using (WebClient webClient = new WebClient())
            {
                string url = Configuracoes.Configuracoes.urlBaseStorageSite + "/" + item.fotoMercadoria;
                webClient.DownloadFile(url, String.Format("{0}\\{1}.{2}", Configuracoes.Configuracoes.pathImagens, item.id_maquina, ext));
            }
        }
        /// <summary>
        /// Collects each distinct fotoMercadoria among cadastrado cells in row-major order,
        /// together with the id_maquina of the first cell that uses it. Each image is downloaded
        /// once under that id. MatrizImagens names files after the first cell per nome, so the two
        /// line up as long as nome and fotoMercadoria correspond one to one.
        /// </summary>
        public void AtualizarImagensMercadorias()
        {
            //Descobrir quais mercadorias podem ser repetidas, para evitar repetição de download
            List<string> ExtensoesDownload = new List<string>();
            List<string> NomeDeMercadoriasLocal = new List<string>();
            Item item;
            bool jaTem;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    item = getItem(i, j);
                    if (item.cadastrado)
                    {
                        jaTem = false;
                        for (int x = 0; x < ExtensoesDownload.Count; x++)
                        {
                            if (ExtensoesDownload[x].Equals(item.fotoMercadoria))
                            {
                                jaTem = true;
                            }
                        }
                        if (jaTem == false)
                        {
                            ExtensoesDownload.Add(getItem(i, j).fotoMercadoria);
                            NomeDeMercadoriasLocal.Add(getItem(i, j).id_maquina.ToString());
                        }
                    }

                }
            }

            try
            {
                for (int i = 0; i < ExtensoesDownload.Count; i++)
                {
                    string[] splited = ExtensoesDownload[i].Split('.');
                    string ext = splited[splited.Length - 1];


                    using (WebClient webClient = new WebClient())
                    {
                        string url = Configuracoes.Configuracoes.urlBaseStorageSite + "/" + ExtensoesDownload[i];
                        webClient.DownloadFile(url, Configuracoes.Configuracoes.pathImagens + "\\" + NomeDeMercadoriasLocal[i] + "." + ext);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed download stops the remaining ones and is rethrown with a prefixed
                // message. Files already saved remain.
                throw new Exception("Erro ao fazer o download das Imagens.\n" + ex.Message);
            }
        }
        /// <summary>
        /// Deletes only the files directly inside pathImagens. Subfolders and their contents are
        /// left.
        /// </summary>
        public void ExcluirImagens()
        {
            System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(Configuracoes.Configuracoes.pathImagens);
            foreach (System.IO.FileInfo file in di.GetFiles())
            {
                file.Delete();

            }
        }

        /// <summary>
        /// Unlike verificaPedido, counts only cells whose disponivel is true.
        /// </summary>
        public int quantidadePorNome(string nome)
        {
            int aux = 0;
            Item item;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    item = itens[i, j];
                    if (item.nome.Equals(nome) && item.disponivel)
                    {
                        aux += item.quantidade;
                    }
                }
            }
            return aux;
        }
        public int quantidadePorMercadoriaID(long id)
        {
            int aux = 0;
            Item item;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    item = itens[i, j];
                    if (item.id_mercadoria == id && item.disponivel)
                    {
                        aux += item.quantidade;
                    }
                }
            }
            return aux;
        }

        public void finalizaMaquinaDeVenda()
        {
            CloseElevRefrigManager();
            IO_Remoto.closeManagement();
        }

        /// <summary>
        /// Scans in row-major order with &gt;=, so among equal stocks the last matching cell wins.
        /// For example, rows 0 and 2 both holding 4 select row 2. A match holding 0 is still chosen
        /// when it is the best one, and the caller then throws because it is not disponivel.
        /// Matches with negative stock are never chosen.
        /// </summary>
        private Item VerificarOndeRetirarItem(string nome)
        {
            Item item = new Item();
            int mostItens = 0;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    if (itens[i, j].nome.Equals(nome) && itens[i, j].quantidade >= mostItens)
                    {
                        mostItens = itens[i, j].quantidade;
                        item = itens[i, j];
                    }
                }
            }
            return item;
        }
        /// <summary>
        /// Compares references, so only an Item object actually stored in the grid is found. The
        /// result is {linha, coluna}.
        /// </summary>
        public int[] VerificarPosicaoItem(Item item)
        {
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    if (item == itens[i, j])
                    {
                        return new int[] { i, j };
                    }
                }
            }
            throw new Exception("Item Não Encontrado ao verificar posicao");
        }
        /// <summary>
        /// Builds each cell's local image path: an empty string for cells that are not cadastrado,
        /// otherwise pathImagens\&lt;id_maquina&gt;.&lt;extension&gt;. Cells repeating a nome reuse
        /// the path of the first such cell. For example, cells with id_maquina 7 and 9 holding the
        /// same product both map to the file named 7.
        /// </summary>
        public string[,] MatrizImagens()
        {
            string[,] matriz = new string[altura, largura];
            Item item;
            List<string> nomesRepetidos = new List<string>();
            List<string> diretorioRepetido = new List<string>();
            bool jafoi;
            string[] splited;
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    item = itens[i, j];
                    if (item.cadastrado)
                    {
                        jafoi = false;
                        for (int x = 0; x < nomesRepetidos.Count; x++)
                        {
                            if (nomesRepetidos[x].Equals(item.nome))
                            {
                                matriz[i, j] = diretorioRepetido[x];
                                jafoi = true;
                                break;
                            }
                        }

                        if (jafoi == false)
                        {
                            splited = item.fotoMercadoria.Split('.');
                            nomesRepetidos.Add(item.nome);
                            diretorioRepetido.Add(Configuracoes.Configuracoes.pathImagens + @"\" + item.id_maquina.ToString() + "." + splited[splited.Length - 1]);
                            matriz[i, j] = Configuracoes.Configuracoes.pathImagens + @"\" + item.id_maquina.ToString() + "." + splited[splited.Length - 1];
                        }

                    }
                    else
                    {
                        matriz[i, j] = "";
                    }

                }
            }
            return matriz;
        }

        /// <summary>
        /// Copies the MatrizImagens result into each cell's diretorioImagem, so empty cells get an
        /// empty string.
        /// </summary>
        private void atualizarDiretorioImagemItens()
        {
            string[,] matrizImagens = MatrizImagens();
            for (int i = 0; i < altura; i++)
            {
                for (int j = 0; j < largura; j++)
                {
                    itens[i, j].diretorioImagem = matrizImagens[i, j];
                }
            }
        }

        /// <summary>
        /// Sends the id_maquina of every cadastrado cell in row-major order and assigns the
        /// returned quantities back by position. The result must follow that order with at least as
        /// many entries. Only quantidade is overwritten, and disponivel keeps its previous value.
        /// </summary>
        private void BuscaQuantidadeItensDB()
        {
            //BUSCA APENAS OS ITENS CADASTRADOS
            List<Item> bdl = new List<Item>();
            List<long> idMercDB = new List<long>();
            List<int> quantidades = new List<int>();
            Item item;
            for (int linha = 0; linha < altura; linha++)
            {
                for (int coluna = 0; coluna < largura; coluna++)
                {
                    item = getItem(linha, coluna);
                    if (item.cadastrado)
                    {
                        idMercDB.Add(item.id_maquina);
                        bdl.Add(item);
                    }

                }
            }

            quantidades = Mercadorias_por_produto.getListQuantidadeDB(idMercDB, id);
            for (int i = 0; i < bdl.Count; i++)
            {
                bdl[i].quantidade = quantidades[i];
            }
        }


        /// <summary>
        /// Deletes the slot's database row and resets the same Item object in place, so the cell
        /// holds an empty Item afterwards.
        /// </summary>
        public void excluirItem(int linha, int coluna)
        {
            itens[linha, coluna].DeletarItem();
        }

        /// <summary>
        /// The local itens shadows the grid field. With no matching cell it throws before the
        /// database is touched. Otherwise the database price is written first and then copied to
        /// every matching cell.
        /// </summary>
        public void AtualizarPrecoMercadoria(long mercadoria_id, float preco)
        {
            List<Item> itens = getAllItensByMercadoriaID(mercadoria_id);
            if (itens.Count == 0)
            {
                throw new Exception("Mercadoria nao encontrada");
            }
            Mercadorias_por_produto.SendPrecoDB(id, mercadoria_id, preco);

            for (int i = 0; i < itens.Count; i++)
            {
                itens[i].preco = preco;
            }
        }
        /// <summary>
        /// Sets the quantity outright rather than adding to it. The database is written first, then
        /// quantidade and disponivel are updated together.
        /// </summary>
        public void AtualizarQuantidadeItem(long id_maquina, int quantidade)
        {
            Item item = getItemByID(id_maquina);
            if (!item.cadastrado)
            {
                throw new Exception("Mercadoria nao encontrada");
            }
            Mercadorias_por_produto.SendQuantidadeDB(id_maquina, quantidade);
            item.quantidade = quantidade;
            item.disponivel = quantidade > 0;
        }

        /// <summary>
        /// Groups cadastrado cells by nome into one Pedido each, summing their quantidade. The id,
        /// image link and price come from the first cell for that nome in row-major order.
        /// </summary>
        public List<Pedido> GetItensInfo()
        {
            List<Pedido> itensInfo = new List<Pedido>();
            Item item;
            bool jafoi;
            Pedido LastPedido;
            for (int linha = 0; linha < altura; linha++)//PERCORRE A MATRIZ DE ITENS
            {
                for (int coluna = 0; coluna < largura; coluna++)
                {
                    jafoi = false;
                    item = itens[linha, coluna];
                    if (item.cadastrado)
                    {
                        for (int i = 0; i < itensInfo.Count; i++)
                        {
                            if (item.nome.Equals(itensInfo[i].nomeItem))
                            {
                                jafoi = true;
                                itensInfo[i].quantidade += item.quantidade;
                                break;
                            }
                        }
                        if (jafoi == false)
                        {
                            LastPedido = new Pedido(item.id_mercadoria, item.nome, item.GetLinkImagem(), item.quantidade, item.preco);
                            itensInfo.Add(LastPedido);
                        }
                    }


                }
            }
            return itensInfo;
        }

        public List<Relatorio_de_vendas> LeituraVendasMaquina(int linhas, bool crescente)
        {
            return Relatorio_de_vendas.GetData(this.id, linhas, crescente);
        }
        public List<Relatorio_de_vendas> LeituraVendasMaquinaComNome(int linhas, bool crescente)
        {
            return Relatorio_de_vendas.GetDataWithName(this.id, linhas, crescente);
        }
        /// <summary>
        /// Writes one sales row per Pedido, with the total taken from PrecoPedido.
        /// </summary>
        protected void LogVenda(List<Pedido> pedidos)
        {
            foreach (Pedido pedido in pedidos)
            {
                Relatorio_de_vendas.InsertData(id, pedido.id_mercadoria, pedido.quantidade, pedido.PrecoPedido());
            }
        }

        /// <summary>
        /// The whole file content, untrimmed, becomes the product name looked up in
        /// InicializaMaquinaBancoDeDados.
        /// </summary>
        protected string GetNomeArquivo()
        {
            return System.IO.File.ReadAllText(Configuracoes.Configuracoes.ObterPathNomeMV());
        }

        public MVConfig GetConfiguracoes()
        {
            return config;
        }

        /// <summary>
        /// The index must lie in 0..altura*largura-1 (0..11 for a 3x4 grid). The output is then set
        /// and stays that way until changed again.
        /// </summary>
        public void ManutMotor(int index, bool sinal)
        {
            if (index < 0 || index >= altura * largura)
            {
                throw new Exception("Index Invalido");
            }
            IO_Remoto.outputs[index] = sinal;
        }
        /// <summary>
        /// Here altura and largura are a row and a column that shadow the fields. Only the combined
        /// index is checked, so with largura 4 the pair (0, 5) passes as index 5 and drives the
        /// motor of cell (1, 1).
        /// </summary>
        public void ManutMotor(int altura, int largura, bool sinal)
        {
            int index = this.CalculaAutomaticoIndex(altura, largura);
            if (index < 0 || index >= this.altura * this.largura)
            {
                throw new Exception("Index Invalido");
            }
            IO_Remoto.outputs[index] = sinal;
        }
        /// <summary>
        /// Reads the drop sensor that shares the motor's index, under the same bounds as
        /// ManutMotor.
        /// </summary>
        public bool ManutSinalMotor(int index)
        {
            if (index < 0 || index >= altura * largura)
            {
                throw new Exception("Index Invalido");
            }
            return IO_Remoto.inputs[index];
        }
        /// <summary>
        /// Single-slot form of CalibrarMotores, with no bounds check on the index.
        /// </summary>
        public void CalibrarMotor(int index)
        {
            try
            {
                dropItem(index, index);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                throw new Exception("ERRO AO CALIBRAR MOTOR: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Row and column are turned into one index, without a bounds check, before the drop.
        /// </summary>
        public void CalibrarMotor(int altura, int largura)
        {
            int index = this.CalculaAutomaticoIndex(altura, largura);
            try
            {
                dropItem(index, index);
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception ex)
            {
                throw new Exception("ERRO AO CALIBRAR MOTOR: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Only sets the elevator's subir flag, which stays set until ManutPararElevador clears
        /// both flags.
        /// </summary>
        public void ManutSubirElevador()
        {
            if (this.elevadorPresente == false)
            {
                throw new Exception("Não há elevador na máquina");
            }
            this.elevador.subir = true;
        }
        public void ManutDescerElevador()
        {
            if (this.elevadorPresente == false)
            {
                throw new Exception("Não há elevador na máquina");
            }
            this.elevador.descer = true;
        }
        public void ManutPararElevador()
        {
            if (this.elevadorPresente == false)
            {
                throw new Exception("Não há elevador na máquina");
            }
            this.elevador.subir = false;
            this.elevador.descer = false;
        }

        /// <summary>
        /// Runs every motor once, then homes the elevator. A drop timeout ends the sequence before
        /// homing.
        /// </summary>
        public void ReferenciaMaquinaCompleta()
        {
            CalibrarMotores();
            ReferenciaElevador();
        }
    }
}
