/*
 * Reads and changes rows of public.mercadorias_por_produtos, which tie a produto_id to a
 * mercadoria_id with a stock quantity, a price and a linha/coluna position. Every static method
 * opens its own NpgsqlConnection from Configuracoes.Configuracoes.databaseConn and runs one
 * parameterised statement. Some methods key rows by the row id column and others by produto_id, or
 * by produto_id with mercadoria_id, so the parameter names do not always say which column is
 * matched. Each failure is rethrown as a plain Exception that carries the original message. Write
 * methods run their statement through ExecuteReader and never read the reader.
 */
using MV_V1.Configuracoes;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MV_V1.DataBase
{
    public class Mercadorias_por_produto
    {
        public long id;
        public long produto_id;
        public long mercadoria_id;
        public int quantidade_atual_da_mercadoria;
        public float preco;
        public int linha;
        public int coluna;
        public DateTime created_at;
        public DateTime updated_at;

        /// <summary>
        /// construtor vazio
        /// </summary>
        public Mercadorias_por_produto()
        { }

        public Mercadorias_por_produto(long id, long produto_id, long mercadoria_id, int quantidade_atual_da_mercadoria, float preco, int linha, int coluna, DateTime created_at, DateTime updated_at)
        {
            this.id = id;
            this.produto_id = produto_id;
            this.mercadoria_id = mercadoria_id;
            this.quantidade_atual_da_mercadoria = quantidade_atual_da_mercadoria;
            this.preco = preco;
            this.linha = linha;
            this.coluna = coluna;
            this.created_at = created_at;
            this.updated_at = updated_at;
        }

        /// <summary>
        /// Get data from Mercadorias_por_produtos by product id
        /// </summary>
        /// <param name="produtoID"></param>
        public static List<Mercadorias_por_produto> getDataDB(long produtoID)
        {
            try
            {
                // An unknown produtoID gives an empty list, not an error.
                List<Mercadorias_por_produto> result = new List<Mercadorias_por_produto>();
                Mercadorias_por_produto mercadoria;

                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, produto_id, mercadoria_id, quantidade_atual_da_mercadoria, preco, linha, coluna, created_at, updated_at
	FROM public.mercadorias_por_produtos
WHERE produto_id = @produto_id", conn);
                cmd.Parameters.AddWithValue("produto_id", produtoID);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);


                while (dr.Read())
                {
                    // Positional casts tie this line to the SELECT column order. The casts require
                    // quantidade, linha and coluna to be stored as integer and preco as real. A
                    // NULL in any column throws, and the exception is wrapped by the catch below.
                    mercadoria = new Mercadorias_por_produto((long)dr[0], (long)dr[1], (long)dr[2], (int)dr[3], (float)dr[4], (int)dr[5], (int)dr[6], (DateTime)dr[7], (DateTime)dr[8]);
                    result.Add(mercadoria);
                }

                conn.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIAS POR PRODUTO)\n" + ex.Message);
            }
        }

        /// <summary>
        /// Metodo get quantidade por ID
        /// </summary>
        public static int getQuantidadeDB(long id)
        {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);
                // Stays 0 when no row has this id, so a missing row and an empty stock look the
                // same to the caller.
                int result = 0;

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT quantidade_atual_da_mercadoria
	FROM public.mercadorias_por_produtos
WHERE id = @id", conn);
                cmd.Parameters.AddWithValue("id", id);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);


                // If several rows matched, the last one read would win.
                while (dr.Read())
                {
                    result = (int)dr[0];
                }

                conn.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIA POR PRODUTO - getQuantidadeDB)\n" + ex.Message);
            }
        }

        /// <summary>
        /// BAtera no BD a quantidade do item
        /// </summary>
        /// <param name="produtoID"></param>
        /// <param name="quantidade"></param>
        public static void SendQuantidadeDB(long produtoID, int quantidade) {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // Sets an absolute value rather than adding to the current one, so callers pass
                // the final quantity.
                NpgsqlCommand cmd = new NpgsqlCommand(@"UPDATE public.mercadorias_por_produtos
SET quantidade_atual_da_mercadoria = @quantidade
WHERE id = @id", conn);
                cmd.Parameters.AddWithValue("quantidade", quantidade);
                // produtoID is matched against the id column, not produto_id.
                cmd.Parameters.AddWithValue("id", produtoID);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);
                conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Nao foi possivel atualizar a quantidade do item no Banco de dados (MERCADORIA POR PRODUTO - SendQuantidadeDB)\n" + ex.Message);
            }
        }

        /// <summary>
        /// Find items in produtosPorMaquina
        /// </summary>
        /// <param name="ids_maquina"></param>
        /// <param name="id_produto"></param>
        public static List<int> getListQuantidadeDB(List<long> ids_maquina, long id_produto)
        {
            try
            {
                // ids and results are filled in step, so index i in both lists describes the same
                // database row.
                List<long> ids = new List<long>();
                List<int> results = new List<int>();
                List<int> resultsOrder = new List<int>();
                bool isData;


                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                //Get results from DataBase
                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // Rows are selected by produto_id, but they are matched to the caller's list by
                // their id column further down.
                NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, quantidade_atual_da_mercadoria
	FROM public.mercadorias_por_produtos
WHERE produto_id = @produto_id", conn);
                cmd.Parameters.AddWithValue("produto_id", id_produto);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);

                while (dr.Read())
                {
                    ids.Add((long)dr[0]);
                    results.Add((int)dr[1]);
                }

                conn.Close();

                //Order Results
                for (int idPedido = 0; idPedido < ids_maquina.Count; idPedido++)
                {
                    // Example: ids_maquina [5, 9] with database rows (id 9, quantity 3) and (id 7,
                    // quantity 1) gives [0, 3]. The output always has one entry per requested id,
                    // in request order. A requested id that repeats gets its value again, and rows
                    // nobody asked for are dropped.
                    isData = false;
                    for (int id_maquina = 0; id_maquina < ids.Count; id_maquina++)
                    {
                        if (ids_maquina[idPedido] == ids[id_maquina]) {
                            isData = true;
                            resultsOrder.Add(results[id_maquina]);
                            break;
                        }
                    }
                    // An id with no row for this produto is reported as quantity 0.
                    if (!isData) {
                        resultsOrder.Add(0);
                    }
                }

                return resultsOrder;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIAS POR PRODUTO)\n" + ex.Message);
            }
        }

        /// <summary>
        /// Delete Item by ID
        /// </summary>
        public static void DeleteItemDB(long id_maquina)
        {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // Removes at most the rows whose id equals id_maquina. An id with no matching row
                // deletes nothing and raises no error.
                NpgsqlCommand cmd = new NpgsqlCommand(@"DELETE FROM public.mercadorias_por_produtos
WHERE id = @id", conn);
                cmd.Parameters.AddWithValue("id", id_maquina);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);

                conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIA POR PRODUTO - DeleteItemDB)\n" + ex.Message);
            }
        }


        /// <summary>
        /// Cadastra Item na maquina
        /// </summary>
        public static void CadastrarItemDB(long id_produto, long id_mercadoria, int quantidade, float preco, int linha, int coluna)
        {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                // The timestamp text is fetched once and bound to both created_at and updated_at,
                // so the two start equal.
                string dateFormat = Configuracoes.Configuracoes.DateTimeNowDBFormat();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // id is not listed, so its column default supplies it. The method returns nothing
                // about the new row.
                NpgsqlCommand cmd = new NpgsqlCommand(@"INSERT INTO public.mercadorias_por_produtos
(produto_id, mercadoria_id, quantidade_atual_da_mercadoria, preco, linha, coluna, created_at, updated_at)"+
@"VALUES (@produto_id, @mercadoria_id, @quantidade, @preco, @linha, @coluna, @data, @data)", conn);
                cmd.Parameters.AddWithValue("produto_id", id_produto);
                cmd.Parameters.AddWithValue("mercadoria_id", id_mercadoria);
                cmd.Parameters.AddWithValue("quantidade", quantidade);
                cmd.Parameters.AddWithValue("preco", preco);
                cmd.Parameters.AddWithValue("linha", linha);
                cmd.Parameters.AddWithValue("coluna", coluna);
                // NpgsqlDbType.Unknown sends the string untyped, which lets PostgreSQL convert it
                // to the timestamp columns itself.
                cmd.Parameters.Add(new NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Unknown) { Value = dateFormat });
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);
                conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIA POR PRODUTO - CadastrarItemDB)\n" + ex.Message);
            }
        }

        /// <summary>
        /// Altera no BD o preco do item
        /// </summary>
        /// <param name="id_produto"></param>
        /// <param name="id_mercadoria"></param>
        /// <param name="preco"></param>
        public static void SendPrecoDB(long id_produto, long id_mercadoria, float preco)
        {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // Matches on the produto_id and mercadoria_id pair, so every row sharing that pair
                // gets the new price, whatever its linha or coluna.
                NpgsqlCommand cmd = new NpgsqlCommand(@"UPDATE public.mercadorias_por_produtos" +
                    @"
SET preco = @preco
" +
@"WHERE produto_id = @produto_id and mercadoria_id = @mercadoria_id", conn);
                cmd.Parameters.AddWithValue("preco", preco);
                cmd.Parameters.AddWithValue("produto_id", id_produto);
                cmd.Parameters.AddWithValue("mercadoria_id", id_mercadoria);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);
                conn.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Nao foi possivel atualizar a quantidade do item no Banco de dados (MERCADORIA POR PRODUTO - SendPrecoDB)\n" + ex.Message);
            }
        }

        /// <summary>
        /// Metodo get preco por ID
        /// </summary>
        public static float getPrecoDB(long id)
        {
            try
            {
                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);
                // Stays 0 when no row has this id.
                float result = 0;

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT preco
	FROM public.mercadorias_por_produtos
WHERE id = @id", conn);
                cmd.Parameters.AddWithValue("id", id);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);


                while (dr.Read())
                {
                    // The cast requires preco to be stored as real. A double precision or numeric
                    // column would throw here.
                    result = (float)dr[0];
                }

                conn.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIA POR PRODUTO - getPrecoDB)\n" + ex.Message);
            }
        }
    }
}
