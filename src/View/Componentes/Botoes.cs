/*
 * Builds preconfigured WinForms buttons. Each factory creates a new flat, borderless Button on
 * every call, so callers get separate instances they can restyle and place. The icon buttons load
 * their image from the configured icon folder when they are built. The close button and the hover
 * helper use event handlers that capture a form or a colour in a closure.
 */
using MV_V1.Configuracoes;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Componentes
{
    public class Botoes
    {
        public static Button botaoPadrao()
        {
            Button botaoPadrao = new Button();
            botaoPadrao.FlatStyle = FlatStyle.Flat;
            // Alpha 0 makes the border colour fully transparent, and with BorderSize 0 as well, no
            // outline is drawn in flat style.
            botaoPadrao.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            botaoPadrao.FlatAppearance.BorderSize = 0;
            botaoPadrao.Font = new Font(Fonte.fonte, 20, FontStyle.Bold | FontStyle.Italic);
            return botaoPadrao;
        }

        public static Button botaoAdicionar()
        {
            Button botaoAdicionar = new Button();
            botaoAdicionar.Dock = DockStyle.Fill;
            botaoAdicionar.FlatStyle = FlatStyle.Flat;
            botaoAdicionar.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            botaoAdicionar.FlatAppearance.BorderSize = 0;
            // Image.FromFile throws if the icon file is missing, so a wrong icon folder fails
            // here, at the moment the button is built.
            botaoAdicionar.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/plus.png");
            botaoAdicionar.BackgroundImageLayout = ImageLayout.Zoom;
            return botaoAdicionar;
        }

        public static Button botaoRemover()
        {
            Button botaoRemover = new Button();
            botaoRemover.Dock = DockStyle.Fill;
            botaoRemover.FlatStyle = FlatStyle.Flat;
            botaoRemover.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            botaoRemover.FlatAppearance.BorderSize = 0;
            botaoRemover.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/minus.png");
            botaoRemover.BackgroundImageLayout = ImageLayout.Zoom;
            return botaoRemover;
        }

        public static Button botaoFechar(Form form)
        {
            Button botaoFechar = new Button();
            botaoFechar.Name = "btnFechar";
            botaoFechar.Dock = DockStyle.Right;
            botaoFechar.Click += fecharForm(form);
            botaoFechar.FlatStyle = FlatStyle.Flat;
            botaoFechar.FlatAppearance.BorderColor = Color.FromArgb(0, 255, 255, 255);
            botaoFechar.FlatAppearance.BorderSize = 0;
            // Transparent hover and press colours keep the flat button from flashing a highlight
            // behind its icon.
            botaoFechar.FlatAppearance.MouseOverBackColor = Color.Transparent;
            botaoFechar.FlatAppearance.MouseDownBackColor = Color.Transparent;
            botaoFechar.BackgroundImage = Image.FromFile(Configuracoes.Configuracoes.pathIcones + "/close.png");
            botaoFechar.BackgroundImageLayout = ImageLayout.Zoom;
            return botaoFechar;
        }

        /// <summary>
        /// The handler casts sender to Button, so it must be attached only to a Button's events.
        /// There it sets that button's BackColor to the captured colour.
        /// </summary>
        public static EventHandler botaoHoverTransparente(Color cor)
        {
            return new EventHandler((sender, e) =>
            {
                Button btn = (Button)sender;
                btn.BackColor = cor;
            });
        }

        private static EventHandler fecharForm(Form form)
        {
            return new EventHandler((sender, e) =>
            {
                form.Close();
            });
        }
    }
}
