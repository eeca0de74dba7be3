/*
 * Shows this machine's sales records in a read-only grid that can be filtered by goods and by an
 * inclusive date range. The constructor loads the records with GetDataWithName and the goods list
 * with Mercadorias.getAllDataDB, then builds the layout. Each filter change reloads the records
 * from the database, filters them in memory and rebinds the grid through carregandoDados. Column
 * headers and visibility are set by column position once binding completes.
 */
using MV_V1.DataBase;
using MV_V1.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;
using MV_V1.View.Layouts;

namespace MV_V1.View.Admin
{
    public class FormRelatorios : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        protected string nivelAcesso;
        /// <summary>
        /// Replaced by a fresh, filtered list on every filter change, so it never holds a narrowed
        /// result from an earlier filter.
        /// </summary>
        protected List<Relatorio_de_vendas> listaRelatorios;
        protected List<Mercadorias> listaMercadorias;
        public string titulo = "Relatórios";
        public List<Control> controles = new List<Control>();
        protected DateTimePicker dataInicial = new DateTimePicker();
        protected DateTimePicker dataFinal = new DateTimePicker();
        protected ComboBox cmbboxMercadorias = new ComboBox();
        protected Panel panelPrincipal = new Panel();
        protected DataGridView dataGrid = new DataGridView();
        private IContainer components = null;

        public FormRelatorios(MaquinaDeVenda mv, string nivelAcesso)
        {
            InitializeComponent();
            // maquinaDeVenda is assigned before carregarListaRelatorios because that call reads
            // maquinaDeVenda.id.
            maquinaDeVenda = mv;
            BackColor = Color.FromArgb(38, 181, 126);
            WindowState = FormWindowState.Maximized;
            this.nivelAcesso = nivelAcesso;
            // Both lists must be loaded before montandoLayout: the grid binds listaRelatorios and
            // the combo box is filled from listaMercadorias.
            carregarListaRelatorios();
            listaMercadorias = Mercadorias.getAllDataDB();

            panelPrincipal.Name = "PainelPrincipal";
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, false);
            Controls.Add(layoutPadrao.layoutPadrao());
        }

        public void montandoLayout()
        {
            panelPrincipal.BackColor = Color.FromArgb(65, 224, 163);
            panelPrincipal.Dock = DockStyle.Fill;
            panelPrincipal.Controls.Add(carregarConteudo());

            Panel panelBtnVoltar = new Panel();
            panelBtnVoltar.Dock = DockStyle.Bottom;
            Button btnVoltar = Botoes.botaoPadrao();
            btnVoltar.Text = "← Voltar";
            btnVoltar.ForeColor = Color.White;
            btnVoltar.BackColor = Color.FromArgb(234, 9, 61);
            btnVoltar.Dock = DockStyle.Left;
            btnVoltar.Size = new Size(200, btnVoltar.Height);
            btnVoltar.Click += voltarForm;

            //======= filtrar datas ========
            TableLayoutPanel tablePanelDatasMercadoria = LayoutTablePanel.tableLayout(3, 1);
            tablePanelDatasMercadoria.Dock = DockStyle.Fill;
            // A DateTimePicker starts at the current date, so the first filter change limits
            // results to today unless the dates are moved.
            dataInicial.Format = DateTimePickerFormat.Custom;
            dataInicial.CustomFormat = "dd/MM/yyyy";
            dataInicial.Dock = DockStyle.Fill;
            dataInicial.Font = new Font(dataInicial.Font.FontFamily, 28);
            dataInicial.CalendarMonthBackground = Color.FromArgb(65, 224, 163);
            dataInicial.CalendarForeColor = Color.White;

            Panel panelDataInicial = new Panel();
            panelDataInicial.Dock = DockStyle.Fill;
            Label labelDataInicial = Labels.label("Filtrar Data Inicial", DockStyle.Top, 14);
            labelDataInicial.ForeColor = Color.White;
            panelDataInicial.Controls.Add(dataInicial);
            panelDataInicial.Controls.Add(labelDataInicial);

            dataFinal.Format = DateTimePickerFormat.Custom;
            dataFinal.CustomFormat = "dd/MM/yyyy";
            dataFinal.Dock = DockStyle.Fill;
            dataFinal.Font = new Font(dataFinal.Font.FontFamily, 28);
            dataFinal.CalendarMonthBackground = Color.FromArgb(65, 224, 163);
            dataFinal.CalendarForeColor = Color.White;

            Panel panelDataFinal = new Panel();
            panelDataFinal.Dock = DockStyle.Fill;
            Label labelDataFinal = Labels.label("Filtrar Data Final", DockStyle.Top, 14);
            labelDataFinal.ForeColor = Color.White;
            panelDataFinal.Controls.Add(dataFinal);
            panelDataFinal.Controls.Add(labelDataFinal);

            cmbboxMercadorias.Dock = DockStyle.Fill;
            // DropDownList makes the box pick-only, so SelectedItem is null or one of the added
            // goods names.
            cmbboxMercadorias.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbboxMercadorias.Font = new Font(Fonte.fonte, 28);

            foreach (Mercadorias mercadoria in listaMercadorias)
            {
                cmbboxMercadorias.Items.Add(mercadoria.mercadoria);
            }
            // Handlers are attached after the items are added, so filling the list does not reload
            // data. All three controls share one handler, so each filter change applies all the
            // filters together.
            cmbboxMercadorias.SelectedValueChanged += selecionarFiltroData;
            dataInicial.ValueChanged += selecionarFiltroData;
            dataFinal.ValueChanged += selecionarFiltroData;

            Panel panelMercadorias = new Panel();
            panelMercadorias.Dock = DockStyle.Fill;
            Label labelMercadorias = Labels.label("Filtrar Mercadoria", DockStyle.Top, 14);
            labelMercadorias.ForeColor = Color.White;
            panelMercadorias.Controls.Add(cmbboxMercadorias);
            panelMercadorias.Controls.Add(labelMercadorias);

            tablePanelDatasMercadoria.Controls.Add(panelMercadorias, 0, 0);

            tablePanelDatasMercadoria.Controls.Add(panelDataInicial, 1, 0);
            tablePanelDatasMercadoria.Controls.Add(panelDataFinal, 2, 0);

            // The filter row sits in the same bottom panel as the Voltar button, not in the grid
            // area.
            panelBtnVoltar.Controls.Add(tablePanelDatasMercadoria);
            //======= /filtrar datas ========

            panelBtnVoltar.Controls.Add(btnVoltar);

            controles.Add(panelPrincipal);
            controles.Add(panelBtnVoltar);
        }

        public void carregarListaRelatorios()
        {
            listaRelatorios = Relatorio_de_vendas.GetDataWithName(maquinaDeVenda.id, 100, true);
        }

        private void selecionarFiltroMercadoria(object sender, EventArgs e)
        {
            carregarListaRelatorios();

            if (cmbboxMercadorias.SelectedItem != null)
            {
                // Keeps only rows whose mercadoria equals the selected item. The grid is rebound
                // only when something is selected.
                listaRelatorios = listaRelatorios.Where(r => r.mercadoria.Equals(cmbboxMercadorias.SelectedItem)).ToList();
                carregandoDados();
            }
        }

        private void selecionarFiltroData(object sender, EventArgs e)
        {
            carregarListaRelatorios();
            // Both ends compare dates only and are inclusive. Example: choosing a goods item
            // without touching the pickers shows only today's sales of it. If the start date is
            // after the end date, the list comes back empty.
            listaRelatorios = listaRelatorios.Where(r => r.data.Date >= dataInicial.Value.Date && r.data.Date <= dataFinal.Value.Date
                && (cmbboxMercadorias.SelectedItem == null || r.mercadoria.Equals(cmbboxMercadorias.SelectedItem))).ToList();
            carregandoDados();
        }

        private Control carregarConteudo()
        {
            TableLayoutPanel tablePrincipal = LayoutTablePanel.tableLayout(1, 1);
            tablePrincipal.Dock = DockStyle.Fill;

            // Binds the grid before it is placed into the table, so the first view shows the full
            // loaded list without any filter.
            carregandoDados();

            tablePrincipal.Controls.Add(dataGrid, 0, 0);

            return tablePrincipal;
        }

        public void carregandoDados()
        {
            dataGrid.Dock = DockStyle.Fill;
            dataGrid.ReadOnly = true;
            dataGrid.AutoGenerateColumns = true;
            dataGrid.AutoSize = true;
            // Assigning a new list object rebinds the grid, and AutoGenerateColumns builds one
            // column per public property of Relatorio_de_vendas.
            dataGrid.DataSource = listaRelatorios;
            dataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;

            dataGrid.Font = new Font(Fonte.fonte, 16, FontStyle.Italic);
            dataGrid.DefaultCellStyle.BackColor = Color.FromArgb(65, 224, 163);
            dataGrid.DefaultCellStyle.ForeColor = Color.White;
            dataGrid.BorderStyle = BorderStyle.None;
            dataGrid.RowHeadersVisible = false;
            dataGrid.ScrollBars = ScrollBars.Vertical;

            // The handler addresses columns 0 to 9 by position. It depends on Relatorio_de_vendas
            // exposing at least ten properties in this order, and reordering them would put these
            // headers on the wrong data.
            dataGrid.DataBindingComplete += (s, e) =>
            {
                dataGrid.Columns[0].HeaderText = "ID";
                dataGrid.Columns[0].Visible = false;  // Ocultar a primeira coluna (ID do objeto)

                dataGrid.Columns[1].HeaderText = "ID Máquina";
                dataGrid.Columns[1].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[1].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[1].Visible = false;

                dataGrid.Columns[2].HeaderText = "ID Mercadoria";
                dataGrid.Columns[2].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[2].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[2].Visible = false;

                dataGrid.Columns[3].HeaderText = "Quantidade";
                dataGrid.Columns[3].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[3].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                dataGrid.Columns[4].HeaderText = $"Preço (R$)";
                dataGrid.Columns[4].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[4].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                dataGrid.Columns[5].HeaderText = $"Data";
                dataGrid.Columns[5].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[5].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

                dataGrid.Columns[6].HeaderText = $"Valor Locador";
                dataGrid.Columns[6].Visible = false;

                // Columns 7 and 8 get no header because they are hidden.
                dataGrid.Columns[7].Visible = false;
                dataGrid.Columns[8].Visible = false;

                dataGrid.Columns[9].HeaderText = "Mercadoria";
                dataGrid.Columns[9].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                dataGrid.Columns[9].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            };
        }

        private void voltarForm(object sender, EventArgs e)
        {
            // The loading dialog is modal and is disposed right after it closes, before the admin
            // home form opens.
            DialogCarregando dialogCarregando = new DialogCarregando(300);
            dialogCarregando.ShowDialog();
            dialogCarregando.Dispose();

            Application.DoEvents();

            FormHomeAdmin formHomeAdmin = new FormHomeAdmin(maquinaDeVenda, nivelAcesso);
            formHomeAdmin.Show();

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor runs this first and then sets the colour, maximized state and content.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Name = "FormRelatorios";
            this.Text = "FormRelatorios";
            this.ResumeLayout(false);
        }
    }
}
