/*
 * Keeps a process-wide static list of forms. Each call to the initializer appends a new order,
 * login and admin form, so repeated calls add duplicates, and the admin form gets nivelacesso's
 * value at the time of the call.
 */
using MV_V1.Model;
using MV_V1.View.Admin;
using MV_V1.View.Usuario;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MV_V1.View.Componentes
{
    public static class Telas
    {
        public static List<Form> telas = new List<Form>();
        public static string nivelacesso = "";

        public static void iniciarlizarTelas(MaquinaDeVenda mv)
        {
            telas.Add(new FormCriarPedido(mv));
            telas.Add(new FormLogin(mv));
            telas.Add(new FormHomeAdmin(mv, nivelacesso));
        }

        public static List<Form> getTelas()
        {
            return telas;
        }
    }
}
