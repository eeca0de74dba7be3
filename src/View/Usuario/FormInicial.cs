/*
 * Shows a blank white start form. About 500 ms later, a single timer tick shows a loading dialog,
 * opens the ordering form with the same machine object and hides this form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Usuario
{
    public partial class FormInicial : Form
    {
        public MV_V1.Model.MaquinaDeVenda maquinaDeVenda;
        public System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public FormInicial(MV_V1.Model.MaquinaDeVenda mv)
        {
            InitializeComponent();
            timer.Enabled = true;
            timer.Tick += redirect;
            timer.Interval = 500;
            this.BackColor = Color.White;
            maquinaDeVenda = mv;

        }

        private void redirect(object sender, EventArgs e)
        {
            // Disabled first so the redirect runs only once, even though the timer repeats.
            timer.Enabled = false;
            MV_V1.View.Componentes.Dialogs.DialogCarregando dialogCarregando = new MV_V1.View.Componentes.Dialogs.DialogCarregando(300);
            dialogCarregando.ShowDialog();
            Application.DoEvents();
            FormCriarPedido formCriarPedido = new FormCriarPedido(maquinaDeVenda);
            formCriarPedido.Show();
            this.Hide();

        }

    }
}
