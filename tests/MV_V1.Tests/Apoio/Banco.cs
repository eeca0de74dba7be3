using MV_V1.Model;
using Npgsql;
using System;
using System.Collections.Generic;
using System.IO;

namespace MV_V1.Tests.Apoio
{
    /// <summary>
    /// Refaz o banco do seed antes de cada teste e inicia as maquinas do seed como o programa
    /// (NomeMV.txt, InicializaMaquinaBancoDeDados, InicializaMercadorias); fecha-as no fim.
    /// </summary>
    public abstract class TesteComBanco : IDisposable
    {
        private static readonly string pathDataPadrao = Configuracoes.Configuracoes.pathData;
        private readonly List<MaquinaDeVenda> maquinas = new List<MaquinaDeVenda>();

        protected TesteComBanco()
        {
            Executar(File.ReadAllText(Arquivo("db", "schema.sql")));
        }

        public static string Arquivo(params string[] partes)
        {
            DirectoryInfo pasta = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(pasta.FullName, "db", "schema.sql"))) pasta = pasta.Parent;
            return Path.Combine(pasta.FullName, Path.Combine(partes));
        }

        public static object Executar(string sql, params object[] valores)
        {
            using (NpgsqlConnection conn = new NpgsqlConnection(Configuracoes.Configuracoes.databaseConn))
            {
                conn.Open();
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                for (int i = 0; i < valores.Length; i++) cmd.Parameters.AddWithValue("p" + i, valores[i]);
                return cmd.ExecuteScalar();
            }
        }

        public static void NomeDaMaquina(string nome)
        {
            string pasta = Path.Combine(Path.GetTempPath(), "mv_v1_testes");
            Directory.CreateDirectory(pasta);
            File.WriteAllText(Path.Combine(pasta, "NomeMV.txt"), nome);
            Configuracoes.Configuracoes.pathData = pasta;
        }

        protected MaquinaDeVenda Iniciar(string nome = "MV_Demo")
        {
            NomeDaMaquina(nome);
            MaquinaDeVenda mv = new MaquinaDeVenda();
            Registrar(mv);
            mv.InicializaMaquinaBancoDeDados();
            mv.InicializaMercadorias(false);
            return mv;
        }

        protected void Registrar(MaquinaDeVenda mv)
        {
            maquinas.Add(mv);
        }

        public void Dispose()
        {
            foreach (MaquinaDeVenda mv in maquinas)
            {
                mv.refrigerador?.CloseManagement();
                if (mv.IO_Remoto != null) mv.finalizaMaquinaDeVenda();
            }
            Configuracoes.Configuracoes.pathData = pathDataPadrao;
        }
    }
}
