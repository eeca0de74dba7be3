/*
 * Creates a centred label in the shared font family with the given text, dock style and point
 * size; callers adjust its size and colour afterwards.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MV_V1.View.Componentes
{
    public class Labels
    {
        public static Label label(string texto, DockStyle tipoDock, int tamanhoDaFonte)
        {
            Label lblLabel = new Label();
            lblLabel.Text = texto;
            lblLabel.Dock = tipoDock;
            lblLabel.Font = new Font(Fonte.fonte, tamanhoDaFonte);
            lblLabel.TextAlign = ContentAlignment.MiddleCenter;
            return lblLabel;
        }
    }
}
