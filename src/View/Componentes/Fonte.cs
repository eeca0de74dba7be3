/*
 * Holds, in a static field, the font family name that the shared builders read.
 */
using MV_V1.Configuracoes;

namespace MV_V1.View.Componentes
{
    public class Fonte
    {
        public static string fonte = "Rubik";
    }
}
