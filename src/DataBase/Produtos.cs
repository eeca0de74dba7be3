/*
 * Maps rows of public.produtos in PostgreSQL, read through Npgsql, onto objects of this class. The
 * connection string comes from Configuracoes. Each query's reader columns are cast by position
 * into the fourteen-argument constructor and then copied into the target object. attDB refreshes
 * the current instance for one fixed name, while CreateByDB builds a new instance for a name the
 * caller gives. In both, when several rows match, the last row read wins, and when none match, the
 * fields keep their earlier or default values.
 */
using MV_V1.Configuracoes;
using Npgsql;
using System;
using System.Data;
using System.Windows.Forms;


namespace MV_V1.DataBase
{
    public class Produtos
    {
        public long id;
        public string nome;
        public string local;
        public bool conexao_wifi;
        public string descricao;
        public string estado;
        public long user_id;
        public string serial_number;
        public long empresa_id;
        public long tipos_de_produtos_id;
        public long locador_id;
        public DateTime created_at;
        public DateTime updated_at;
        public string configuracoes;

        /// <summary>
        /// Argument order matches the SELECT column order in attDB and CreateByDB, which pass
        /// reader columns by index.
        /// </summary>
        public Produtos(long id, string nome, string local, bool conexao_wifi, string descricao, string estado, long user_id, string serial_number, long empresa_id, long tipos_de_produtos_id, long locador_id, DateTime created_at, DateTime updated_at, string configuracoes)
        {
            this.id = id;
            this.nome = nome;
            this.local = local;
            this.conexao_wifi = conexao_wifi;
            this.descricao = descricao;
            this.estado = estado;
            this.user_id = user_id;
            this.serial_number = serial_number;
            this.empresa_id = empresa_id;
            this.tipos_de_produtos_id = tipos_de_produtos_id;
            this.locador_id = locador_id;
            this.created_at = created_at;
            this.updated_at = updated_at;
            this.configuracoes = configuracoes;
        }

        /// <summary>
        /// Shallow copy of all fourteen fields; CreateByDB uses it to hold the last row read.
        /// </summary>
        public Produtos(Produtos produto)
        {
            this.id = produto.id;
            this.nome = produto.nome;
            this.local = produto.local;
            this.conexao_wifi = produto.conexao_wifi;
            this.descricao = produto.descricao;
            this.estado = produto.estado;
            this.user_id = produto.user_id;
            this.serial_number = produto.serial_number;
            this.empresa_id = produto.empresa_id;
            this.tipos_de_produtos_id = produto.tipos_de_produtos_id;
            this.locador_id = produto.locador_id;
            this.created_at = produto.created_at;
            this.updated_at = produto.updated_at;
            this.configuracoes = produto.configuracoes;
        }

        /// <summary>
        /// Leaves every field at its default (0, null, false, DateTime.MinValue); CreateByDB
        /// returns such an object when no row matches.
        /// </summary>
        public Produtos()
        {

        }
 
        /// <summary>
        /// Overwrites this instance in place with the row named 'MaquinaDeVendas1'; with no match
        /// the fields stay as they were, and errors are not caught here.
        /// </summary>
        public void attDB() // Funcão que acessa o banco de dados e le informações do mesmo
        {
            string connectionstring = Configuracoes.Configuracoes.databaseConn;

            using var databaseConnection = new NpgsqlConnection(connectionstring);
            databaseConnection.Open();

            if (databaseConnection.State != System.Data.ConnectionState.Open)
            {
                MessageBox.Show("Conexao ao Banco de Dados com Problema");
            }
            NpgsqlCommand query = new NpgsqlCommand($"SELECT id, nome, local, conexao_wifi, descricao, estado, user_id, serial_number, empresa_id, tipos_de_produtos_id, locador_id, created_at, updated_at, configuracoes\r\n\tFROM public.produtos\r\nWHERE nome = 'MaquinaDeVendas1'", databaseConnection);
            NpgsqlDataReader datareader = query.ExecuteReader(System.Data.CommandBehavior.Default);
            while (datareader.Read())
            {
                // Casts unbox by exact type: the id columns must be bigint, and a NULL in any
                // column arrives as DBNull, which makes its cast throw InvalidCastException.
                Produtos p = new Produtos((long)datareader[0], (string)datareader[1], (string)datareader[2], (bool)datareader[3], (string)datareader[4], (string)datareader[5], (long)datareader[6], (string)datareader[7], (long)datareader[8], (long)datareader[9], (long)datareader[10], (DateTime)datareader[11], (DateTime)datareader[12], (string)datareader[13]);

                this.id = p.id;
                this.nome          = p.nome;
                this.local         = p.local;
                this.conexao_wifi  = p.conexao_wifi;
                this.descricao     = p.descricao;
                this.estado        = p.estado;
                this.user_id       = p.user_id;
                this.serial_number = p.serial_number;
                this.empresa_id    = p.empresa_id;
                this.tipos_de_produtos_id = p.tipos_de_produtos_id;
                this.locador_id    = p.locador_id;
                this.created_at    = p.created_at;
                this.updated_at    = p.updated_at;
                this.configuracoes = p.configuracoes;
            }
            databaseConnection.Close();
        }
        
        /// <summary>
        /// Returns a new object filled from the row whose nome equals MV; a null MV is sent as an
        /// empty string.
        /// </summary>
        public static Produtos CreateByDB(string MV)
        {
            try
            {
                Produtos produto = new Produtos();
                string connectionstring = Configuracoes.Configuracoes.databaseConn;

                using var databaseConnection = new NpgsqlConnection(connectionstring);
                databaseConnection.Open();

                if (databaseConnection.State != System.Data.ConnectionState.Open)
                {
                    throw new Exception("Erro em conexao com o Banco de Dados!");
                }
                NpgsqlCommand query = new NpgsqlCommand("SELECT id, nome, local, conexao_wifi, descricao, estado, user_id, serial_number, empresa_id, tipos_de_produtos_id, locador_id, created_at, updated_at, configuracoes\r\n\tFROM public.produtos\r\nWHERE nome = @nome", databaseConnection);
                // Binding MV as a parameter keeps it out of the SQL text, so quotes in a name are
                // matched literally.
                query.Parameters.AddWithValue("nome", MV ?? "");
                NpgsqlDataReader datareader = query.ExecuteReader(System.Data.CommandBehavior.Default);
                // Each row replaces produto with a fresh copy, so the last row read is returned;
                // with no ORDER BY, which row comes last among duplicates is not defined.
                while (datareader.Read())
                {
                    Produtos p = new Produtos((long)datareader[0], (string)datareader[1], (string)datareader[2], (bool)datareader[3], (string)datareader[4], (string)datareader[5], (long)datareader[6], (string)datareader[7], (long)datareader[8], (long)datareader[9], (long)datareader[10], (DateTime)datareader[11], (DateTime)datareader[12], (string)datareader[13]);

                    produto = new Produtos(p);
                }
                databaseConnection.Close();
                return produto;
            }
            catch (Exception e)
            {
                // Only the inner message is kept; the original exception type and stack trace are
                // not attached.
                throw new Exception("Falha em buscar os dados do Banco de Dados (PRODUTOS)\n" + e.Message);
            }
        }

    }

}
