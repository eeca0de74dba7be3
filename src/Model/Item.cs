/*
 * Holds one grid slot's product: its stock, price, image name and the I/O indexes of its motor and
 * sensor. adicionar and retirar change quantidade, recompute disponivel (true only when quantidade
 * > 0) and then write the new quantity to the database keyed by id_maquina. LerQuantidadeDB reads
 * that value back. The parameterless constructor and DeletarItem leave the same empty state:
 * cadastrado false, nome "invalido", price 0 and indexes 0. The grid code treats that state as a
 * free slot.
 */
using System;
namespace MV_V1.Model
{
    public class Item
    {
        public long id_maquina;//id da tabela de relacionamento
        public long id_mercadoria;
        public string nome;
        public int quantidade;
        public bool cadastrado;
        public bool disponivel;
        public float preco;
        public string fotoMercadoria;
        public int indexOut;
        public int indexIn;
        public bool bloqueado;
        public string diretorioImagem;

        /// <summary>
        /// The price check runs after every field is set and disponivel is computed, and only a
        /// price of exactly 0 is rejected.
        /// </summary>
        public Item(long id_maquina, long id_mercadoria, string nome, int quantidade, float preco, string fotoMercadoria, int indexOut, int indexIn)
        {
            this.id_maquina = id_maquina;
            this.id_mercadoria = id_mercadoria;
            this.nome = nome;
            this.quantidade = quantidade;
            this.preco = preco;
            this.fotoMercadoria = fotoMercadoria;
            this.indexOut = indexOut;
            this.indexIn = indexIn;
            cadastrado = true;
            bloqueado = false;
            verificaDisponivel();
            if (preco == 0)
            {
                throw new Exception("Preco do item nao pode ser 0");
            }
        }
        /// <summary>
        /// Leaves id_maquina, id_mercadoria and fotoMercadoria at their defaults (0, 0 and null),
        /// so any database write from this item uses id 0.
        /// </summary>
        public Item(string nome, int quantidade, float preco, int indexOut, int indexIn)
        {
            this.nome = nome;
            this.quantidade = quantidade;
            this.cadastrado = true;
            this.preco = preco;
            this.indexOut = indexOut;
            this.indexIn = indexIn;
            this.bloqueado = false;
            verificaDisponivel();
            if (preco == 0)
            {
                throw new Exception("Preco do item nao pode ser 0");
            }
        }

        public Item()
        {
            this.nome = "invalido";
            this.quantidade = 0;
            this.cadastrado = false;
            this.disponivel = false;
            this.preco = 0;
            this.indexOut = 0;
            this.indexIn = 0;
        }
        /// <summary>
        /// Accepts any amount, including a negative one. disponivel is updated before the database
        /// write, and the new total is returned.
        /// </summary>
        public int adicionar(int quantidade)
        {
            this.quantidade += quantidade;
            verificaDisponivel();
            AtualizaQuantidadeDB();

            return this.quantidade;
        }
        /// <summary>
        /// There is no lower bound: taking more than is held leaves a negative quantidade with
        /// disponivel false. Pedido calls this with 1 only after checking disponivel.
        /// </summary>
        public void retirar(int quantidade)
        {
            this.quantidade -= quantidade;
            verificaDisponivel();
            AtualizaQuantidadeDB();
        }
        /// <summary>
        /// Example: with quantidade 5, a request of 5 returns true and a request of 6 returns
        /// false.
        /// </summary>
        public bool verificaPedido(int quantidade)
        {
            if (this.quantidade >= quantidade)
                return true;
            return false;
        }
        private void verificaDisponivel()
        {
            if (this.quantidade > 0)
            {
                this.disponivel = true;
            }
            else
            {
                this.disponivel = false;
            }
        }
        protected void AtualizaQuantidadeDB()
        {
            DataBase.Mercadorias_por_produto.SendQuantidadeDB(id_maquina, quantidade);
        }
        public void LerQuantidadeDB()
        {
            quantidade = DataBase.Mercadorias_por_produto.getQuantidadeDB(id_maquina);
        }


        /// <summary>
        /// The fields are reset only after the database delete returns. If the delete throws, the
        /// item keeps its current state.
        /// </summary>
        public void DeletarItem()
        {
            try
            {
                DataBase.Mercadorias_por_produto.DeleteItemDB(id_maquina);
            }
            catch (Exception e)
            {
                throw e;
            }
            this.nome = "invalido";
            this.quantidade = 0;
            this.cadastrado = false;
            this.disponivel = false;
            this.preco = 0;
            this.indexOut = 0;
            this.indexIn = 0;
        }

        /// <summary>
        /// Example: fotoMercadoria "a.png" gives the configured base URL followed by "/a.png".
        /// </summary>
        public string GetLinkImagem()
        {
            string linkBase = Configuracoes.Configuracoes.urlBaseStorageSite;
            return linkBase + "/" + fotoMercadoria;
        }

    }
}
