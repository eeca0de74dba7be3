/*
 * Creates a filling TableLayoutPanel whose columns and rows share the space through equal
 * percentage styles.
 */
using System.Windows.Forms;

namespace MV_V1.View.Layouts
{
    public class LayoutTablePanel
    {
        public static TableLayoutPanel tableLayout(int colunas, int linhas)
        {
            TableLayoutPanel tableLayout = new TableLayoutPanel();

            tableLayout.ColumnCount = colunas;
            tableLayout.RowCount = linhas;
            tableLayout.Dock = DockStyle.Fill;

            if(linhas == 0)
            {
                linhas = 1;
            }

            if (colunas == 0)
            {
                colunas = 1;
            }

            // The integer division happens before the conversion to float, so 3 columns give 33
            // each rather than 33.33. A count of zero is treated as one, giving one 100% style
            // while ColumnCount or RowCount stays zero.
            float porcentagemColuna = 100 / colunas;
            float porcentagemLinha = 100 / linhas;

            for (int i = 0; i < colunas; i++)
            {
                tableLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, porcentagemColuna));
            }

            for (int i = 0; i < linhas; i++)
            {
                tableLayout.RowStyles.Add(new RowStyle(SizeType.Percent, porcentagemLinha));
            }

            return tableLayout;
        }
    }
}
