/*
 * Assembles the standard page frame for a form and makes that form borderless. The frame is a
 * filling panel made of an 80-pixel header with the title and an optional close button, a content
 * area holding the caller's controls, and an empty 50-pixel footer. The constructor only stores
 * the settings. layoutPadrao builds fresh panels on each call, and the caller must add the
 * returned panel to its form.
 */
using MV_V1.View.Componentes;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Layouts
{
    public class LayoutPadrao
    {
        public Form formAtual;
        public string titulo;
        public bool btnFechar;
        public List<Control> controlesConteudo;

        public LayoutPadrao(Form form, string tituloDoForm, List<Control> controles, bool btnFecharVisivel)
        {
            formAtual = form;
            titulo = tituloDoForm;
            controlesConteudo = controles;
            btnFechar = btnFecharVisivel;
        }

        public Panel layoutPadrao()
        {
            formAtual.FormBorderStyle = FormBorderStyle.None;
            Panel panelPrincipal = new Panel();
            panelPrincipal.Dock = DockStyle.Fill;

            Panel panelCabecalho = this.panelCabecalho();
            Panel panelConteudo = this.panelConteudo();
            Panel panelRodape = this.panelRodape();

            // WinForms docks controls in reverse order of addition. Adding the Fill panel first
            // lets the header and footer take their edges before the content fills what remains.
            panelPrincipal.Controls.Add(panelConteudo);
            panelPrincipal.Controls.Add(panelRodape);
            panelPrincipal.Controls.Add(panelCabecalho);

            return panelPrincipal;
        }

        public Panel panelCabecalho()
        {
            Panel panelCabecalho = new Panel();
            panelCabecalho.Dock = DockStyle.Top;
            panelCabecalho.Size = new Size(panelCabecalho.Width, 80);
            panelCabecalho.Padding = new Padding(3, 3, 3, 3);
            panelCabecalho.BackColor = Color.Transparent;

            if (btnFechar)
            {
                // The close button receives formAtual, so clicking it closes this page.
                panelCabecalho.Controls.Add(Botoes.botaoFechar(this.formAtual));
            }

            Label labelTitulo = Labels.label(titulo, DockStyle.Fill, 28);
            labelTitulo.ForeColor = Color.White;
            panelCabecalho.Controls.Add(labelTitulo);

            return panelCabecalho;
        }

        public Panel panelConteudo()
        {
            Panel panelConteudo = new Panel();
            panelConteudo.Dock = DockStyle.Fill;
            panelConteudo.Padding = new Padding(3, 3, 3, 3);
            panelConteudo.BackColor = Color.Transparent;
            if (controlesConteudo.Count > 0)
            {
                foreach (Control controle in controlesConteudo)
                {
                    // Each control from the caller's list is reparented into the content panel and
                    // keeps its own Dock setting; an empty list leaves the area blank.
                    panelConteudo.Controls.Add(controle);
                }
            }

            return panelConteudo;
        }

        public Panel panelRodape()
        {
            Panel panelRodape = new Panel();
            panelRodape.Dock = DockStyle.Bottom;
            panelRodape.Size = new Size(panelRodape.Width, 50);
            panelRodape.Padding = new Padding(3, 3, 3, 3);
            panelRodape.BackColor = Color.Transparent;
            return panelRodape;
        }
    }
}
