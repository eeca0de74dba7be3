/*
 * Builds a maintenance screen with one card per machine position, arranged as altura rows by
 * largura columns. Each card has a motor on/off button, a calibrate button and a disabled status
 * button whose colour comes from IO_Remoto.inputs at CalculaAutomaticoIndex(i, j). The click
 * handlers call CalibrarMotor or ManutMotor on maquinaDeVenda. While they run or a motor is on,
 * they switch buttons in the shared botoesDeControle list on and off, finding them by name. A
 * one-second timer counts idle seconds, and any click on the form or its controls resets the
 * count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MV_V1.Model;
using MV_V1.View.Layouts;
using MV_V1.View.Componentes;
using MV_V1.View.Componentes.Dialogs;

namespace MV_V1.View.Admin
{
    public class FormManutencao : Form
    {
        public MaquinaDeVenda maquinaDeVenda;
        protected string nivelAcesso;
        protected TableLayoutPanel TLP_entradas_e_saidas;
        public string titulo = "Manutenção";
        public List<Control> controles = new List<Control>();
        /// <summary>
        /// Idle seconds counted by timerAtividade. It is reset to 0 by any click handled by
        /// clickNaTela.
        /// </summary>
        private int contadorTimer = 0;
        protected Timer timerProtetorDeTela = new Timer();
        /// <summary>
        /// Holds three buttons per card, added in the order status, on/off, calibrate. Handlers
        /// re-enable every button whose name does not start with "status_", so status buttons stay
        /// disabled.
        /// </summary>
        protected List<Button> botoesDeControle = new List<Button>();
        protected bool calibrar = false;
        /// <summary>
        /// Shared by every card, so only one motor is treated as on at a time. While it is true,
        /// the next click on an on/off button runs the turn-off branch.
        /// </summary>
        protected bool motor = false;
        private IContainer components = null;

        public FormManutencao(MaquinaDeVenda mv, string nivelAcesso)
        {
            InitializeComponent();
            maquinaDeVenda = mv;
            BackColor = Color.FromArgb(38, 181, 126);
            WindowState = FormWindowState.Maximized;
            Click += clickNaTela;
            FormClosing += formClosing;

            // A Windows Forms timer ticks on the UI thread, so timerAtividade and the click
            // handlers never run at the same time.
            timerProtetorDeTela.Enabled = true;
            timerProtetorDeTela.Interval = 1000;
            timerProtetorDeTela.Tick += timerAtividade;

            // Must exist before montandoLayout, because painelEntradasSaidas places every card
            // into this table.
            TLP_entradas_e_saidas = LayoutTablePanel.tableLayout(maquinaDeVenda.largura, maquinaDeVenda.altura);
            montandoLayout();
            LayoutPadrao layoutPadrao = new LayoutPadrao(this, titulo, controles, false);
            Controls.Add(layoutPadrao.layoutPadrao());
            // Runs after the whole layout is added, so every nested control resets the idle
            // counter on click. Controls created later would not get this handler.
            foreach (Control control in GetAll(this)) { control.Click += clickNaTela; }
            this.nivelAcesso = nivelAcesso;
        }

        private void formClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the idle timer so it cannot show its message after the form has closed.
            timerProtetorDeTela.Enabled = false;
            timerProtetorDeTela.Stop();
        }

        public IEnumerable<Control> GetAll(Control control)
        {
            var controls = control.Controls.Cast<Control>();
            // Recurses depth-first and returns deeper descendants before the direct children. The
            // control passed in is not part of the result.
            return controls.SelectMany(ctrl => GetAll(ctrl)).Concat(controls);
        }

        private void timerAtividade(object sender, EventArgs e)
        {
            contadorTimer++;
            // The check uses ==, so only the tick that reaches exactly 60 shows the box, about one
            // minute after the last click.
            if (contadorTimer == 60)
            {
                MessageBox.Show("ATIVAR PROTEÇÃO DE TELA");
                contadorTimer = 0;
            }
        }

        private void clickNaTela(object sender, EventArgs e)
        {
            contadorTimer = 0;
        }

        public void montandoLayout()
        {
            Panel conteudo = new Panel();
            conteudo.BackColor = Color.FromArgb(65, 224, 163);
            conteudo.Dock = DockStyle.Fill;
            conteudo.Controls.Add(carregarConteudo());

            Panel panelBtnVoltar = new Panel();
            panelBtnVoltar.Dock = DockStyle.Bottom;
            Button btnVoltar = Botoes.botaoPadrao();
            btnVoltar.Text = "← Voltar";
            btnVoltar.ForeColor = Color.White;
            btnVoltar.BackColor = Color.FromArgb(234, 9, 61);
            btnVoltar.Dock = DockStyle.Left;
            btnVoltar.Size = new Size(200, btnVoltar.Height);
            btnVoltar.Click += voltarForm;
            panelBtnVoltar.Controls.Add(btnVoltar);

            controles.Add(conteudo);
            controles.Add(panelBtnVoltar);
        }

        private Control carregarConteudo()
        {
            // Only cell (0, 0) of this table is filled, with the inputs-and-outputs panel.
            TableLayoutPanel principal = LayoutTablePanel.tableLayout(2, 1);
            Button btnResfriar = Botoes.botaoPadrao();
            btnResfriar.Text = "RESFRIAR";
            btnResfriar.BackColor = Color.FromArgb(194, 231, 255);
            btnResfriar.Font = new Font(Fonte.fonte, 24);

            Button btnAquecer = Botoes.botaoPadrao();
            btnAquecer.Text = "AQUECER";
            btnAquecer.ForeColor = Color.White;
            btnAquecer.BackColor = Color.FromArgb(234, 9, 61);
            btnAquecer.Font = new Font(Fonte.fonte, 24);

            principal.Controls.Add(painelEntradasSaidas(), 0, 0);
            return principal;
        }

        public Panel painelEntradasSaidas()
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.BackColor = Color.FromArgb(38, 181, 126);

            Label lblTituloEntradasSaidas = Labels.label("Entradas e Saídas", DockStyle.Top, 20);
            lblTituloEntradasSaidas.Size = new Size(panel.Width, 50);
            lblTituloEntradasSaidas.ForeColor = Color.White;

            // i walks rows up to altura and j walks columns up to largura. Example: altura 2 and
            // largura 3 give six cards, named card_0_0 through card_1_2.
            for (int i = 0; i < maquinaDeVenda.altura; i++)
            {
                for (int j = 0; j < maquinaDeVenda.largura; j++)
                {
                    Panel painel = new Panel();
                    // The _i_j suffix in each name lets the handlers find a card's buttons in
                    // botoesDeControle by name.
                    painel.Name = $"card_{i}_{j}";
                    painel.BackColor = Color.FromArgb(65, 224, 163);

                    TableLayoutPanel table = LayoutTablePanel.tableLayout(1, 3);
                    table.Size = new Size(200, 200);

                    Button btnCalibrarMotor = Botoes.botaoPadrao();
                    btnCalibrarMotor.Dock = DockStyle.Fill;
                    btnCalibrarMotor.Name = $"btn_calibrar_{i}_{j}";
                    btnCalibrarMotor.Text = "Calibrar Motor";
                    btnCalibrarMotor.Font = new Font(Fonte.fonte, 10);
                    btnCalibrarMotor.ForeColor = Color.White;
                    btnCalibrarMotor.BackColor = Color.FromArgb(27, 117, 208);
                    // i and j are passed by value into calibrarMotor and mudarEstado, so each
                    // handler keeps its own card's coordinates rather than the loop's final
                    // values.
                    btnCalibrarMotor.Click += calibrarMotor(i, j);

                    Button ligar_deslig_motor = Botoes.botaoPadrao();
                    ligar_deslig_motor.Name = $"btn_lig_deslig_{i}_{j}";
                    ligar_deslig_motor.Text = "Lig./Deslig. Motor";
                    ligar_deslig_motor.Dock = DockStyle.Fill;
                    ligar_deslig_motor.Font = new Font(Fonte.fonte, 10);
                    ligar_deslig_motor.ForeColor = Color.White;
                    ligar_deslig_motor.BackColor = Color.FromArgb(51, 234, 143);
                    ligar_deslig_motor.Click += mudarEstado(i, j);

                    Panel panelStatus = new Panel();
                    panelStatus.Dock = DockStyle.Fill;

                    Label lbl = Labels.label("Status:", DockStyle.Fill, 16);
                    lbl.ForeColor = Color.White;
                    lbl.TextAlign = ContentAlignment.MiddleCenter;

                    Button status = Botoes.botaoPadrao();
                    status.Name = $"status_{i}_{j}";
                    status.Dock = DockStyle.Right;
                    status.ForeColor = Color.White;
                    status.Size = new Size(30, status.Height);
                    // The colour is read once, while the screen is built. It later changes only
                    // when mudarEstado repaints it.
                    if (maquinaDeVenda.IO_Remoto.inputs[maquinaDeVenda.CalculaAutomaticoIndex(i, j)])
                    {
                        status.BackColor = Color.FromArgb(65, 224, 163);
                    }
                    else
                    {
                        status.BackColor = Color.FromArgb(234, 9, 61);
                    }
                    status.Enabled = false;
                    panelStatus.Controls.Add(status);
                    panelStatus.Controls.Add(lbl);

                    this.botoesDeControle.Add(status);
                    this.botoesDeControle.Add(ligar_deslig_motor);
                    this.botoesDeControle.Add(btnCalibrarMotor);

                    table.Controls.Add(ligar_deslig_motor, 0, 0);
                    table.Controls.Add(btnCalibrarMotor, 0, 1);
                    table.Controls.Add(panelStatus, 0, 2);

                    painel.Controls.Add(table);

                    // The table takes column before row, so card (i, j) goes to column j, row i.
                    TLP_entradas_e_saidas.Controls.Add(painel, j, i);
                }
            }
            panel.Controls.Add(TLP_entradas_e_saidas);
            panel.Controls.Add(lblTituloEntradasSaidas);

            return panel;
        }

        private EventHandler calibrarMotor(int i, int j)
        {
            return (sender, e) =>
            {
                // All buttons are disabled during the call, which runs on the UI thread. The
                // finally block re-enables them whether CalibrarMotor succeeds or throws.
                if (!calibrar)
                {
                    try
                    {
                        foreach (Button control in botoesDeControle)
                        {
                            control.Enabled = false;
                        }
                        maquinaDeVenda.CalibrarMotor(i, j);
                        foreach (Button control in botoesDeControle)
                        {
                            control.Enabled = !control.Name.StartsWith("status_");
                        }
                    }
                    catch (Exception err)
                    {
                        DialogErro dialog = new DialogErro("ERRO", err.Message);
                        dialog.ShowDialog();
                    }
                    finally
                    {
                        foreach (Button control in botoesDeControle)
                        {
                            control.Enabled = !control.Name.StartsWith("status_");
                        }
                    }
                }
                else
                {
                    foreach (Button control in botoesDeControle)
                    {
                        control.Enabled = !control.Name.StartsWith("status_");
                    }
                }
            };
        }

        private EventHandler mudarEstado(int i, int j)
        {
            return (sender, e) =>
            {
                // Turn-on branch. If ManutMotor throws, motor stays false and no button changes.
                if (!motor)
                {
                    try
                    {
                        maquinaDeVenda.ManutMotor(i, j, !motor);
                        foreach (Button control in botoesDeControle)
                        {
                            // Every button whose name does not contain this card's on/off name is
                            // disabled. That leaves the clicked button as the only way to turn the
                            // motor off.
                            if (!control.Name.Contains($"btn_lig_deslig_{i}_{j}"))
                            {
                                control.Enabled = false;
                            }
                            if (control.Name.Equals($"status_{i}_{j}"))
                            {
                                control.BackColor = Color.FromArgb(38, 181, 126);
                            }
                        }
                        motor = true;
                    }
                    catch (Exception)
                    {
                        DialogErro dialog = new DialogErro("ERRO", "ERRO AO LIGAR MOTOR");
                        dialog.ShowDialog();
                    }
                }
                else
                {
                    try
                    {
                        // !motor is false here, so this asks ManutMotor to turn the motor off.
                        // motor is reset only after the call returns without throwing.
                        maquinaDeVenda.ManutMotor(i, j, !motor);
                        motor = false;
                        foreach (Button control in botoesDeControle)
                        {
                            control.Enabled = !control.Name.StartsWith("status_");
                            if (control.Name.Equals($"status_{i}_{j}"))
                            {
                                // Returns the card's status button to the same red used at build
                                // time for an inactive input.
                                control.BackColor = Color.FromArgb(234, 9, 61);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        DialogErro dialog = new DialogErro("ERRO", "ERRO AO DESLIGAR MOTOR");
                        dialog.ShowDialog();
                    }
                }
            };
        }

        private Control painelStatus()
        {
            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.BackColor = Color.FromArgb(38, 181, 126);

            // Status and error are read once, when the panel is built, and never refreshed.
            Label lblStatus = Labels.label("Status: " + maquinaDeVenda.IO_Remoto.status, DockStyle.Fill, 20);
            lblStatus.Size = new Size(panel.Width, 50);
            lblStatus.ForeColor = Color.White;

            Label lblError = Labels.label($"Erro: {maquinaDeVenda.IO_Remoto.error}", DockStyle.Fill, 20);
            lblError.Size = new Size(panel.Width, 50);
            lblError.ForeColor = Color.White;

            Button btnReinicarPrograma = Botoes.botaoPadrao();
            btnReinicarPrograma.Text = "REINICIAR PROGRAMA";
            btnReinicarPrograma.Dock = DockStyle.Fill;
            btnReinicarPrograma.BackColor = Color.FromArgb(255, 241, 0);
            btnReinicarPrograma.Font = new Font(Fonte.fonte, 24, FontStyle.Bold);
            btnReinicarPrograma.Click += (sender, e) =>
            {
                try
                {
                    timerProtetorDeTela.Enabled = false;
                    timerProtetorDeTela.Stop();
                    // The idle timer is stopped first so it cannot fire during shutdown. The
                    // finally block closes the form even if finalizaMaquinaDeVenda throws and its
                    // error is shown.
                    maquinaDeVenda.finalizaMaquinaDeVenda();
                }
                catch (Exception error)
                {
                    MessageBox.Show($"{error}");
                }
                finally
                {
                    Close();
                }
            };

            TableLayoutPanel table = LayoutTablePanel.tableLayout(1, 3);
            table.Controls.Add(lblStatus, 0, 0);
            table.Controls.Add(lblError, 0, 1);
            table.Controls.Add(btnReinicarPrograma, 0, 2);

            panel.Controls.Add(table);

            return panel;
        }

        private void voltarForm(object sender, EventArgs e)
        {
            // ShowDialog blocks until the loading dialog closes. Only then is the admin home form
            // opened and this one closed.
            DialogCarregando dialogCarregando = new DialogCarregando(300);
            dialogCarregando.ShowDialog();

            Application.DoEvents();

            FormHomeAdmin form = new FormHomeAdmin(maquinaDeVenda, nivelAcesso);
            form.Show();

            Close();
        }

        /// <summary>
        /// Releases components when disposing, then hands off to the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The constructor runs this first and then overrides the colour and window state.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(800, 450);
            this.Name = "FormManutencao";
            this.Text = "FormManutencao";
            this.ResumeLayout(false);
        }
    }
}
