/*
 * Starts the application. It sets the thread culture's decimal separator to "." so number text is
 * formatted and parsed with a dot, loads the vending machine from its database and goods, and then
 * opens FormInicial with it. Any exception from setup or from the running form is shown in a
 * message box, after which the program ends.
 */
using MV_V1.Model;
using MV_V1.View.Usuario;
using System;
using System.Threading;
using System.Windows.Forms;

namespace MV_V1
{
  static class Program
  {
    /// <summary>
    /// Ponto de entrada principal para o aplicativo.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
      customCulture.NumberFormat.NumberDecimalSeparator = ".";
      System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;

      try
      {
                        MaquinaDeVenda maquinaDeVenda;
        maquinaDeVenda = new MaquinaDeVenda();
                maquinaDeVenda.InicializaMaquinaBancoDeDados();
        maquinaDeVenda.InicializaMercadorias(false);
                Application.Run(new FormInicial(maquinaDeVenda));
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message);
      }

    }
    }
}
