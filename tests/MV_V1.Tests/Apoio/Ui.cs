using MV_V1.View.Componentes.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace MV_V1.Tests.Apoio
{
    /// <summary>
    /// Roda as telas dos testes numa so thread de interface, como o programa, fecha os dialogos
    /// que elas abrem (guardando as mensagens) e entrega a cada teste a tela que ele espera.
    /// </summary>
    public static class Ui
    {
        private static readonly BlockingCollection<Action> fila = new BlockingCollection<Action>();
        private static readonly List<Tuple<Type, Action<Form>, HashSet<Form>>> aoAbrir = new List<Tuple<Type, Action<Form>, HashSet<Form>>>();
        private static Exception erroNaTela;
        public static readonly List<string> Mensagens = new List<string>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                foreach (Action acao in fila.GetConsumingEnumerable()) acao();
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Rodar(Action teste)
        {
            Exception erro = null;
            ManualResetEventSlim pronto = new ManualResetEventSlim();
            fila.Add(() =>
            {
                Mensagens.Clear();
                System.Windows.Forms.Timer vigia = NovoVigia();
                try { teste(); }
                catch (Exception e) { erro = e; }
                finally
                {
                    vigia.Dispose();
                    aoAbrir.Clear();
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) { form.Close(); form.Dispose(); }
                    pronto.Set();
                }
            });
            if (!pronto.Wait(TimeSpan.FromMinutes(3))) throw new TimeoutException("A tela nao respondeu");
            erro = erro ?? erroNaTela;
            erroNaTela = null;
            if (erro != null) ExceptionDispatchInfo.Capture(erro).Throw();
        }

        /// <summary>
        /// Quando uma tela T abrir (tambem dentro de um ShowDialog), roda a acao com ela
        /// </summary>
        public static void AoAbrir<T>(Action<T> acao) where T : Form
        {
            aoAbrir.Add(Tuple.Create(typeof(T), (Action<Form>)(f => acao((T)f)), new HashSet<Form>(Application.OpenForms.Cast<Form>())));
        }

        public static T Aberta<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().Last(f => f.Visible);
        }

        public static void Esperar(Func<bool> condicao, int ms = 15000)
        {
            DateTime limite = DateTime.Now.AddMilliseconds(ms);
            while (!condicao())
            {
                if (DateTime.Now > limite) throw new TimeoutException("Condicao nao atingida em " + ms + " ms");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static IEnumerable<Control> Todos(Control raiz)
        {
            foreach (Control c in raiz.Controls)
            {
                yield return c;
                foreach (Control filho in Todos(c)) yield return filho;
            }
        }

        public static T Achar<T>(Control raiz, Func<T, bool> filtro) where T : Control
        {
            return Todos(raiz).OfType<T>().First(filtro);
        }

        public static Button Botao(Control raiz, string texto)
        {
            return Achar<Button>(raiz, b => b.Text == texto || b.Name == texto);
        }

        public static List<string> Textos(Control raiz)
        {
            return Todos(raiz).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
        }

        public static void Clicar(Control controle)
        {
            if (controle is Button botao)
            {
                botao.PerformClick();
                return;
            }
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controle, new object[] { EventArgs.Empty });
        }

        private static System.Windows.Forms.Timer NovoVigia()
        {
            System.Windows.Forms.Timer vigia = new System.Windows.Forms.Timer();
            vigia.Interval = 100;
            vigia.Tick += (s, e) => Vigiar();
            vigia.Start();
            return vigia;
        }

        private static void Vigiar()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
            {
                if (form is DialogErro || form is DialogSucesso || form.GetType().Name == "MessageBoxForm")
                {
                    string texto = form is DialogErro || form is DialogSucesso
                        ? Achar<TextBox>(form, t => true).Text
                        : (string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
                    Mensagens.Add(form.GetType().Name + ": " + texto.Replace(Environment.NewLine, " "));
                    form.Close();
                    continue;
                }
                Tuple<Type, Action<Form>, HashSet<Form>> pendente = aoAbrir.FirstOrDefault(p => p.Item1.IsInstanceOfType(form) && !p.Item3.Contains(form));
                if (pendente != null)
                {
                    aoAbrir.Remove(pendente);
                    System.Windows.Forms.Timer vigia = NovoVigia();
                    try { pendente.Item2(form); }
                    catch (Exception e) { erroNaTela = erroNaTela ?? e; form.Close(); }
                    finally { vigia.Dispose(); }
                }
            }
        }
    }
}
