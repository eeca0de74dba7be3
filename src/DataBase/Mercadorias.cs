/*
 * Loads rows of the public.mercadorias table into Mercadorias objects through Npgsql, using the
 * connection string in Configuracoes.Configuracoes.databaseConn. getDataByIdDB runs one
 * parameterised query per requested id, and getAllDataDB reads the whole table in one query. Both
 * build each object with the five-argument constructor and rethrow any failure as a plain
 * Exception whose message names the method and carries the original message.
 */
using MV_V1.Configuracoes;
using Npgsql;
using System;
using System.Collections.Generic;

namespace MV_V1.DataBase
{
    public class Mercadorias
    {
        public long Id;
        public string mercadoria;
        public string foto_mercadoria;
        public int linha;
        public int coluna;
        public DateTime created_at;
        public DateTime updated_at;


        /// <summary>
        /// Construtor para programa de aumento do estoque
        /// </summary>
        public Mercadorias()
        {
        }

        /// <summary>
        /// construtor com os dados da mercadoria
        /// </summary>
        public Mercadorias(long id, string mercadoria, string foto_mercadoria, DateTime created_at, DateTime updated_at)
        {
            Id = id;
            this.mercadoria = mercadoria;
            this.foto_mercadoria = foto_mercadoria;
            this.created_at = created_at;
            this.updated_at = updated_at;
        }

        /// <summary>
        /// busca dados por id 
        /// </summary>
        /// <param name="id_mercadoria_maquina"></param>
        public static List<Mercadorias> getDataByIdDB(List<long> id_mercadoria_maquina)
        {
            try
            {
                List<Mercadorias> result = new List<Mercadorias>();
                Mercadorias mercadoria;

                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);
                // An empty id list returns an empty list without opening the connection. An id
                // with no matching row adds nothing, so the result can be shorter than the input.
                // A repeated id is queried again and adds its row again.
                foreach (long id in id_mercadoria_maquina)
                {
                    // The same connection is reopened for every id. The Close at the end of each
                    // pass is what allows this Open, because opening an already open connection
                    // throws.
                    conn.Open();
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        throw new Exception("Erro em conexao com o Banco de Dados!");
                    }

                    NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, mercadoria, foto_mercadoria, created_at, updated_at
	FROM public.mercadorias
WHERE id = @id", conn);
                    cmd.Parameters.AddWithValue("id", id);
                    NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);
                    while (dr.Read())
                    {
                        // Columns are read by position in SELECT order. id must come back as
                        // bigint and both dates as timestamps for the casts to work. A NULL
                        // mercadoria or foto_mercadoria becomes an empty string through
                        // DBNull.ToString.
                        mercadoria = new Mercadorias((long)dr[0], dr[1].ToString(), dr[2].ToString(), (DateTime)dr[3], (DateTime)dr[4]);
                        result.Add(mercadoria);
                    }
                    conn.Close();
                }
                return result;
            }
            catch (Exception ex)
            {
                // Connection, query and cast errors all end here. Only the original message
                // survives, appended after a newline.
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIAS - GeDataByIdDB)\n" + ex.Message);
            }
        }

        /// <summary>
        /// busca todos os dados pra testar o aumentar o estoque
        /// </summary>
        public static List<Mercadorias> getAllDataDB()
        {
            try
            {
                List<Mercadorias> result = new List<Mercadorias>();
                Mercadorias mercadoria;

                string strCon = Configuracoes.Configuracoes.databaseConn;
                using NpgsqlConnection conn = new NpgsqlConnection(strCon);

                conn.Open();
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }

                // There is no WHERE or ORDER BY, so every row comes back in whatever order
                // PostgreSQL returns it.
                NpgsqlCommand cmd = new NpgsqlCommand(@"SELECT id, mercadoria, foto_mercadoria, created_at, updated_at
	FROM public.mercadorias", conn);
                NpgsqlDataReader dr = cmd.ExecuteReader(System.Data.CommandBehavior.Default);

                while (dr.Read())
                {
                    mercadoria = new Mercadorias((long)dr[0], dr[1].ToString(), dr[2].ToString(), (DateTime)dr[3], (DateTime)dr[4]);
                    result.Add(mercadoria);
                }

                conn.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (MERCADORIAS - GetAllDataDB)\n" + ex.Message);
            }
        }

        
    }
}
