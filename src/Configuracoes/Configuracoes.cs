/*
 * Holds process-wide settings computed once when the class is first used: a database connection
 * string and a storage base URL, each read from an environment variable with a built-in fallback,
 * plus folder paths under the working directory, screen-size helpers and a local-time formatter.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MV_V1.Configuracoes
{
    public static class Configuracoes
    {
        /// <summary>
        /// Read only once, when the class initializes, so setting MV_DATABASE_CONN later in the
        /// process has no effect.
        /// </summary>
        public static string databaseConn = Environment.GetEnvironmentVariable("MV_DATABASE_CONN") ?? "Host=203.0.113.10;Username=postgres;Password=<DB_PASSWORD>;Database=db_site_totem";
        public static string urlBaseStorageSite = Environment.GetEnvironmentVariable("MV_URL_STORAGE") ?? "https://vending-site.example/storage";


        public static string DateTimeNowDBFormat()
        {
            DateTime dt = System.DateTime.Now;
            // Uses the local clock with no zero padding, so hour 9 and minute 5 come out as "9:5".
            return string.Format("{0}-{1}-{2} {3}:{4}:{5}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static int obterAlturaTela()
        {
            return Screen.PrimaryScreen.Bounds.Height;
        }
        public static int obterLarguraTela()
        {
            return Screen.PrimaryScreen.Bounds.Width;
        }


        /// <summary>
        /// Resolved against the working directory at class initialization, so launching from
        /// another folder moves all three paths.
        /// </summary>
        public static string pathIcones = Path.Combine(Directory.GetCurrentDirectory(), "Resources", "Icones");
        public static string pathImagens = Path.Combine(Directory.GetCurrentDirectory(), "Resources", "Imagens");
        public static string pathData = Path.Combine(Directory.GetCurrentDirectory(), "Data");

        public static string ObterPathNomeMV()
        {
            return Path.Combine(pathData, "NomeMV.txt");
        } 
    }
}
