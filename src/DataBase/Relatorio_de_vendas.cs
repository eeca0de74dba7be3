/*
 * Writes and reads sales entries in public.relatorio_de_vendas. InsertData stores one sale stamped
 * with the local time from Configuracoes.DateTimeNowDBFormat and with valor_locador set to 0.
 * GetData returns a product's latest or earliest n rows with only mercadoria_id filled.
 * GetDataWithName joins mercadorias so that the mercadoria name is also filled, and the two
 * readers use different constructors to match their columns. Every method opens its own connection
 * from the shared connection string and wraps any failure in a new Exception carrying the original
 * message.
 */
using MV_V1.Configuracoes;
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;

namespace MV_V1.DataBase
{
    public class Relatorio_de_vendas
    {
        public long id { get; set; }
        public long produto_id { get; set; }
        public long mercadoria_id { get; set; }
        public int quantidade { get; set; }
        public float preco_pago { get; set; }
        public DateTime data { get; set; }
        public float valor_locador { get; set; }
        public DateTime created_at { get; set; }
        public DateTime updated_at { get; set; }
        /// <summary>
        /// Filled only by the join in GetDataWithName; objects built by GetData leave it null.
        /// </summary>
        public string mercadoria { get; set; }

        /// <summary>
        /// Used by GetData; the valor_alocado argument is stored in valor_locador, and mercadoria
        /// stays null.
        /// </summary>
        public Relatorio_de_vendas(long id, long produto_id, long mercadoria_id, int quantidade, float preco_pago, DateTime data, float valor_alocado, DateTime created_at, DateTime updated_at)
        {
            this.id = id;
            this.produto_id = produto_id;
            this.mercadoria_id = mercadoria_id;
            this.quantidade = quantidade;
            this.preco_pago = preco_pago;
            this.data = data;
            this.valor_locador = valor_alocado;
            this.created_at = created_at;
            this.updated_at = updated_at;
        }

        /// <summary>
        /// Takes the item name third and mercadoria_id last, matching the column order of the join
        /// in GetDataWithName.
        /// </summary>
        public Relatorio_de_vendas(long id, long produto_id, string mercadoria, int quantidade, float preco_pago, DateTime data, float valor_alocado, DateTime created_at, DateTime updated_at, long mercadoria_id)
        {
            this.id = id;
            this.produto_id = produto_id;
            this.mercadoria = mercadoria;
            this.quantidade = quantidade;
            this.preco_pago = preco_pago;
            this.data = data;
            this.valor_locador = valor_alocado;
            this.created_at = created_at;
            this.updated_at = updated_at;
            this.mercadoria_id = mercadoria_id;
        }

        /// <summary>
        /// Inserts one sale row; valor_locador is written as 0, and data, created_at and updated_at
        /// all receive the same timestamp.
        /// </summary>
        public static void InsertData(long produto_id, long mercadoria_id, int quantidade, float preco_pago)
        {
            try
            {
                string connectionstring = Configuracoes.Configuracoes.databaseConn;

                using var databaseConnection = new NpgsqlConnection(connectionstring);
                databaseConnection.Open();

                // Taken once so the three timestamp columns match exactly; it is placed into the
                // SQL text as a quoted literal rather than bound as a parameter.
                string Datetime = Configuracoes.Configuracoes.DateTimeNowDBFormat();

                if (databaseConnection.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }
                NpgsqlCommand query = new NpgsqlCommand("INSERT INTO public.relatorio_de_vendas(\r\nproduto_id, mercadoria_id, quantidade, preco_pago, data, valor_locador, created_at, updated_at)\r\n" +
                    $"Values (@produto_id, @mercadoria_id, @quantidade, @preco_pago, '{Datetime}', 0, '{Datetime}', '{Datetime}')", databaseConnection);
                query.Parameters.AddWithValue("produto_id", produto_id);
                query.Parameters.AddWithValue("mercadoria_id", mercadoria_id);
                query.Parameters.AddWithValue("quantidade", quantidade);
                query.Parameters.AddWithValue("preco_pago", preco_pago);
                // The INSERT takes effect when the command executes; the returned reader is never
                // read.
                NpgsqlDataReader datareader = query.ExecuteReader(System.Data.CommandBehavior.Default);
                databaseConnection.Close();
            }
            catch (Exception e)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (RELATORIO DE VENDAS - InsertDados)\n" + e.Message);
            }
        }

        /// <summary>
        /// Returns at most n_linhas sales of produto_id, newest data first unless asc is true; for
        /// example, n_linhas 5 with asc false gives the five most recent sales.
        /// </summary>
        public static List<Relatorio_de_vendas> GetDataWithName(long produto_id, int n_linhas, bool asc)
        {
            try
            {
                string connectionstring = Configuracoes.Configuracoes.databaseConn;

                using var databaseConnection = new NpgsqlConnection(connectionstring);
                List<Relatorio_de_vendas> r = new List<Relatorio_de_vendas>();

                // Only the fixed words asc or desc reach the SQL text, while produto_id and the
                // LIMIT are bound as parameters.
                string order = "desc";
                if (asc) order = "asc";

                databaseConnection.Open();

                if (databaseConnection.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }
                // The INNER JOIN drops any sale whose mercadoria_id has no matching
                // mercadorias.id, so n_linhas counts only joined rows.
                NpgsqlCommand query = new NpgsqlCommand("SELECT relatorio_de_vendas.id, produto_id, mercadoria, quantidade, preco_pago, data, valor_locador, relatorio_de_vendas.created_at, relatorio_de_vendas.updated_at, relatorio_de_vendas.mercadoria_id\r\nFROM relatorio_de_vendas\r\nINNER JOIN mercadorias ON relatorio_de_vendas.mercadoria_id = public.mercadorias.id\r\n" +
                                    $"WHERE produto_id = @produto_id order by data {order} LIMIT @n_linhas", databaseConnection);
                query.Parameters.AddWithValue("produto_id", produto_id);
                // With n_linhas 0 the list comes back empty; PostgreSQL rejects a negative LIMIT,
                // which surfaces as the wrapped exception.
                query.Parameters.AddWithValue("n_linhas", n_linhas);
                NpgsqlDataReader datareader = query.ExecuteReader(System.Data.CommandBehavior.Default);

                while (datareader.Read())
                {
                    long id = (long)datareader[0];
                    long produto_Id = (long)datareader[1];
                    string mercadoria = (string)datareader[2];
                    // Unboxing needs exact types: quantidade must be integer and preco_pago must
                    // be real, because numeric or double precision values would throw
                    // InvalidCastException.
                    int quantidade = (int)datareader[3];
                    float preco_pago = (float)datareader[4];
                    DateTime data = (DateTime)datareader[5];
                    float valor_locador = (float)datareader[6];
                    DateTime created_at = (DateTime)datareader[7];
                    DateTime updated_at = (DateTime)datareader[8];
                    long mercadoria_id = (long)datareader[9];

                    Relatorio_de_vendas rel = new Relatorio_de_vendas(id, produto_Id, mercadoria, quantidade, preco_pago, data, valor_locador, created_at, updated_at, mercadoria_id);
                    r.Add(rel);
                }
                // List order follows ORDER BY data; rows with equal data have no defined relative
                // order.
                databaseConnection.Close();
                return r;
            }
            catch (Exception e)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (RELATORIO DE VENDAS - GetData)\n" + e.Message);
            }
        }

        /// <summary>
        /// Same selection as GetDataWithName but without the join, so sales are returned even when
        /// the item is absent from mercadorias, and mercadoria stays null.
        /// </summary>
        public static List<Relatorio_de_vendas> GetData(long produto_id, int n_linhas, bool asc)
        {
            try
            {
                string connectionstring = Configuracoes.Configuracoes.databaseConn;

                using var databaseConnection = new NpgsqlConnection(connectionstring);
                List<Relatorio_de_vendas> r = new List<Relatorio_de_vendas>();

                string order = "desc";
                if (asc) order = "asc";

                databaseConnection.Open();

                if (databaseConnection.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }
                NpgsqlCommand query = new NpgsqlCommand("SELECT id, produto_id, mercadoria_id, quantidade, preco_pago, data, valor_locador, created_at, updated_at\r\nFROM public.relatorio_de_vendas\r\n" +
                                    $"WHERE produto_id = @produto_id ORDER BY data {order} LIMIT @n_linhas", databaseConnection);
                query.Parameters.AddWithValue("produto_id", produto_id);
                query.Parameters.AddWithValue("n_linhas", n_linhas);
                NpgsqlDataReader datareader = query.ExecuteReader(System.Data.CommandBehavior.Default);

                while (datareader.Read())
                {
                    long id = (long)datareader[0];
                    long produto_Id = (long)datareader[1];
                    long mercadoria_Id = (long)datareader[2];
                    int quantidade = (int)datareader[3];
                    float preco_pago = (float)datareader[4];
                    DateTime data = (DateTime)datareader[5];
                    float valor_locador = (float)datareader[6];
                    DateTime created_at = (DateTime)datareader[7];
                    DateTime updated_at = (DateTime)datareader[8];

                    // Nine-argument overload, taking mercadoria_id third, as in the SELECT above.
                    Relatorio_de_vendas rel = new Relatorio_de_vendas(id, produto_Id, mercadoria_Id, quantidade, preco_pago, data, valor_locador, created_at, updated_at);
                    r.Add(rel);
                }
                databaseConnection.Close();
                return r;
            }
            catch (Exception e)
            {
                throw new Exception("Falha em buscar os dados do Banco de Dados (RELATORIO DE VENDAS - GetData)\n" + e.Message);
            }
        }
    }
}
