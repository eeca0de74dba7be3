/*
 * Lets a user place vending machine orders and drive the machine's hardware through the
 * MaquinaDeVenda passed to the constructor. Orders come in two ways. The four quantity spinners
 * are gathered into parallel name and count lists, which verificaPedido checks before Pedido runs.
 * The image buttons, built at startup from numbered .jpg files, each order one unit of their item
 * directly. Other buttons toggle the first remote output and start motor calibration, and closing
 * the form shuts down the remote I/O management.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using MV_V1.Model;
using System.IO;
using Newtonsoft.Json;


namespace MV_V1
{
    public class Form1 : Form
    {
        public bool[] inputs;
        public MaquinaDeVenda maquinaDeVenda;

        private CheckBox IN_0;
        private CheckBox IN_1;
        private CheckBox IN_2;
        private CheckBox IN_3;
        private CheckBox IN_4;
        private CheckBox IN_5;
        private CheckBox IN_6;
        private CheckBox IN_7;
        private Button Item5;
        private NumericUpDown RBDefNumeric;
        private Label PepsiLabel;
        private NumericUpDown CocaColaNumeric;
        private Label CocaColaLabel;
        private NumericUpDown RBLightNumeric;
        private Label FantaLabel;
        private Button ConfirmButton;
        private NumericUpDown RBWinterNumeric;
        private Label RBWinter;
        private Button calibrarButton;
        private FlowLayoutPanel flowLayoutPanel1;
        public string urlBaseStorage = "https://vendas.example/storage";
        /// <summary>
        /// Built from the process's current directory when the form is constructed, so the images
        /// folder is found relative to where the program was started.
        /// </summary>
        private string pathImagens = Directory.GetCurrentDirectory() + @"\images";
        public bool saida1Stat = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because it creates flowLayoutPanel1, and the machine
        /// must be stored before InicializarBotoes, which looks items up through it.
        /// </summary>
        public Form1(MaquinaDeVenda maquinaDeVenda)
        {
            InitializeComponent();
            this.maquinaDeVenda = maquinaDeVenda;
            InicializarBotoes();
        }
        private void Item5_Click(object sender, EventArgs e)
        {
            // Flips the first remote output on each click, so repeated clicks alternate it on and
            // off.
            this.maquinaDeVenda.IO_Remoto.outputs[0] = !this.maquinaDeVenda.IO_Remoto.outputs[0];
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.maquinaDeVenda.IO_Remoto.closeManagement();
        }

        private void ConfirmButton_Click(object sender, EventArgs e)
        {
             // nomes and numeros are parallel lists where entry i of each describes one product.
             // For example, Coca-Cola at 2 and RedBull Light at 1 give [Coca-Cola, RedBull Light]
             // and [2, 1], while spinners left at zero are skipped.
             List<string> nomes = new List<string>();
             List<int> numeros = new List<int>();
             if (CocaColaNumeric.Value > 0)
             {
                nomes.Add("Coca-Cola");
                numeros.Add((int)CocaColaNumeric.Value);
             }
             if (RBDefNumeric.Value > 0)
             {
                nomes.Add("RedBull");
                numeros.Add((int)RBDefNumeric.Value);
             }
             if (RBLightNumeric.Value > 0)
             {
                nomes.Add("RedBull Light");
                numeros.Add((int)RBLightNumeric.Value);
             }
             if (RBWinterNumeric.Value > 0)
             {
                nomes.Add("RedBull Winter");
                numeros.Add((int)RBWinterNumeric.Value);
             }
             for (int i = 0; i < nomes.Count; i++)
             {
                 Console.WriteLine(nomes[i] + " NUMERO " + numeros[i]);
             }
            // An empty order never reaches the machine. Otherwise verificaPedido gates Pedido, and
            // the three messages separate a rejected order from one that failed while being
            // carried out.
            if(nomes.Count<1)
            {
                MessageBox.Show("PEDIDO VAZIO");
            }
            else if ( maquinaDeVenda.verificaPedido(nomes, numeros))
            { 
                if(maquinaDeVenda.Pedido(nomes, numeros))
                {
                    MessageBox.Show("CONCLUIDO");
                } 
                else
                {
                    MessageBox.Show("PROBLEMAS");
                }
            }
            else 
            {
                MessageBox.Show("ERRO NO PEDIDO");
            }
        }

        private void calibrarButton_Click(object sender, EventArgs e)
        {
            maquinaDeVenda.CalibrarMotores();
        }

        private void InicializarBotoes()
        {
            // Each .jpg file name must be an item ID: images\12.jpg is stripped to 12 and looked
            // up with getItemByID(12). A name that is not a number makes Convert.ToUInt64 throw
            // out of the constructor.
            string[] fileEntries = Directory.GetFiles(pathImagens, "*.jpg");
            foreach (string filePath in fileEntries)
            {
                string extractedNumber = filePath.Replace(pathImagens + @"\", "");
                extractedNumber = extractedNumber.Replace(".jpg", "");
                Item item = maquinaDeVenda.getItemByID((long)Convert.ToUInt64(extractedNumber));
                // Name holds item.nome because eventoClickBotoes reads it back as the product name
                // to order.
                Button newButton = new Button()
                { 
                    Name = item.nome,
                    Size = new System.Drawing.Size(100, 140),
                    BackgroundImage = Image.FromFile(filePath),
                    BackgroundImageLayout = ImageLayout.Stretch,
                    Tag = filePath,
                };
                newButton.Click += new EventHandler(eventoClickBotoes);
                flowLayoutPanel1.Controls.Add(newButton);
            }
        }

        /// <summary>
        /// Orders exactly one unit of the product whose name is stored on the clicked button.
        /// </summary>
        public void eventoClickBotoes(object sender, EventArgs e)
        {
            Button currentButton = (Button)sender;
            String name = currentButton.Name;

            List<string> nomes = new List<string>();
            List<int> numeros = new List<int>();
            nomes.Add(name);
            numeros.Add(1);
            maquinaDeVenda.Pedido(nomes, numeros);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.IN_0 = new System.Windows.Forms.CheckBox();
            this.IN_1 = new System.Windows.Forms.CheckBox();
            this.IN_2 = new System.Windows.Forms.CheckBox();
            this.IN_3 = new System.Windows.Forms.CheckBox();
            this.IN_4 = new System.Windows.Forms.CheckBox();
            this.IN_5 = new System.Windows.Forms.CheckBox();
            this.IN_6 = new System.Windows.Forms.CheckBox();
            this.IN_7 = new System.Windows.Forms.CheckBox();
            this.Item5 = new System.Windows.Forms.Button();
            this.RBDefNumeric = new System.Windows.Forms.NumericUpDown();
            this.PepsiLabel = new System.Windows.Forms.Label();
            this.CocaColaNumeric = new System.Windows.Forms.NumericUpDown();
            this.CocaColaLabel = new System.Windows.Forms.Label();
            this.RBLightNumeric = new System.Windows.Forms.NumericUpDown();
            this.FantaLabel = new System.Windows.Forms.Label();
            this.ConfirmButton = new System.Windows.Forms.Button();
            this.RBWinterNumeric = new System.Windows.Forms.NumericUpDown();
            this.RBWinter = new System.Windows.Forms.Label();
            this.calibrarButton = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.RBDefNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CocaColaNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RBLightNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RBWinterNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // IN_0
            // 
            this.IN_0.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_0.AutoSize = true;
            this.IN_0.BackColor = System.Drawing.SystemColors.Control;
            this.IN_0.FlatAppearance.BorderSize = 0;
            this.IN_0.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_0.Location = new System.Drawing.Point(734, 64);
            this.IN_0.Name = "IN_0";
            this.IN_0.Size = new System.Drawing.Size(23, 23);
            this.IN_0.TabIndex = 1;
            this.IN_0.Text = "0";
            this.IN_0.UseVisualStyleBackColor = false;
            // 
            // IN_1
            // 
            this.IN_1.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_1.AutoSize = true;
            this.IN_1.FlatAppearance.BorderSize = 0;
            this.IN_1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_1.Location = new System.Drawing.Point(734, 87);
            this.IN_1.Name = "IN_1";
            this.IN_1.Size = new System.Drawing.Size(23, 23);
            this.IN_1.TabIndex = 2;
            this.IN_1.Text = "1";
            this.IN_1.UseVisualStyleBackColor = true;
            // 
            // IN_2
            // 
            this.IN_2.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_2.AutoSize = true;
            this.IN_2.FlatAppearance.BorderSize = 0;
            this.IN_2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_2.Location = new System.Drawing.Point(734, 110);
            this.IN_2.Name = "IN_2";
            this.IN_2.Size = new System.Drawing.Size(23, 23);
            this.IN_2.TabIndex = 3;
            this.IN_2.Text = "2";
            this.IN_2.UseVisualStyleBackColor = true;
            // 
            // IN_3
            // 
            this.IN_3.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_3.AutoSize = true;
            this.IN_3.FlatAppearance.BorderSize = 0;
            this.IN_3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_3.Location = new System.Drawing.Point(734, 133);
            this.IN_3.Name = "IN_3";
            this.IN_3.Size = new System.Drawing.Size(23, 23);
            this.IN_3.TabIndex = 4;
            this.IN_3.Text = "3";
            this.IN_3.UseVisualStyleBackColor = true;
            // 
            // IN_4
            // 
            this.IN_4.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_4.AutoSize = true;
            this.IN_4.FlatAppearance.BorderSize = 0;
            this.IN_4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_4.Location = new System.Drawing.Point(734, 156);
            this.IN_4.Name = "IN_4";
            this.IN_4.Size = new System.Drawing.Size(23, 23);
            this.IN_4.TabIndex = 5;
            this.IN_4.Text = "4";
            this.IN_4.UseVisualStyleBackColor = true;
            // 
            // IN_5
            // 
            this.IN_5.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_5.AutoSize = true;
            this.IN_5.FlatAppearance.BorderSize = 0;
            this.IN_5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_5.Location = new System.Drawing.Point(734, 179);
            this.IN_5.Name = "IN_5";
            this.IN_5.Size = new System.Drawing.Size(23, 23);
            this.IN_5.TabIndex = 6;
            this.IN_5.Text = "5";
            this.IN_5.UseVisualStyleBackColor = true;
            // 
            // IN_6
            // 
            this.IN_6.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_6.AutoSize = true;
            this.IN_6.FlatAppearance.BorderSize = 0;
            this.IN_6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_6.Location = new System.Drawing.Point(734, 202);
            this.IN_6.Name = "IN_6";
            this.IN_6.Size = new System.Drawing.Size(23, 23);
            this.IN_6.TabIndex = 1;
            this.IN_6.Text = "6";
            this.IN_6.UseVisualStyleBackColor = true;
            // 
            // IN_7
            // 
            this.IN_7.Appearance = System.Windows.Forms.Appearance.Button;
            this.IN_7.AutoSize = true;
            this.IN_7.FlatAppearance.BorderSize = 0;
            this.IN_7.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.IN_7.Location = new System.Drawing.Point(734, 225);
            this.IN_7.Name = "IN_7";
            this.IN_7.Size = new System.Drawing.Size(23, 23);
            this.IN_7.TabIndex = 1;
            this.IN_7.Text = "7";
            this.IN_7.UseVisualStyleBackColor = true;
            // 
            // Item5
            // 
            this.Item5.Location = new System.Drawing.Point(710, 12);
            this.Item5.Name = "Item5";
            this.Item5.Size = new System.Drawing.Size(78, 46);
            this.Item5.TabIndex = 0;
            this.Item5.Text = "ITEM5";
            this.Item5.UseVisualStyleBackColor = true;
            this.Item5.Click += new System.EventHandler(this.Item5_Click);
            // 
            // RBDefNumeric
            // 
            this.RBDefNumeric.Location = new System.Drawing.Point(211, 84);
            this.RBDefNumeric.Name = "RBDefNumeric";
            this.RBDefNumeric.Size = new System.Drawing.Size(97, 20);
            this.RBDefNumeric.TabIndex = 8;
            // 
            // PepsiLabel
            // 
            this.PepsiLabel.AutoSize = true;
            this.PepsiLabel.Location = new System.Drawing.Point(218, 68);
            this.PepsiLabel.Name = "PepsiLabel";
            this.PepsiLabel.Size = new System.Drawing.Size(81, 13);
            this.PepsiLabel.TabIndex = 9;
            this.PepsiLabel.Text = "RedBull Default";
            // 
            // CocaColaNumeric
            // 
            this.CocaColaNumeric.Location = new System.Drawing.Point(87, 84);
            this.CocaColaNumeric.Name = "CocaColaNumeric";
            this.CocaColaNumeric.Size = new System.Drawing.Size(97, 20);
            this.CocaColaNumeric.TabIndex = 8;
            // 
            // CocaColaLabel
            // 
            this.CocaColaLabel.AutoSize = true;
            this.CocaColaLabel.Location = new System.Drawing.Point(104, 68);
            this.CocaColaLabel.Name = "CocaColaLabel";
            this.CocaColaLabel.Size = new System.Drawing.Size(67, 13);
            this.CocaColaLabel.TabIndex = 9;
            this.CocaColaLabel.Text = "COCA-COLA";
            // 
            // RBLightNumeric
            // 
            this.RBLightNumeric.Location = new System.Drawing.Point(346, 84);
            this.RBLightNumeric.Name = "RBLightNumeric";
            this.RBLightNumeric.Size = new System.Drawing.Size(97, 20);
            this.RBLightNumeric.TabIndex = 8;
            // 
            // FantaLabel
            // 
            this.FantaLabel.AutoSize = true;
            this.FantaLabel.Location = new System.Drawing.Point(357, 68);
            this.FantaLabel.Name = "FantaLabel";
            this.FantaLabel.Size = new System.Drawing.Size(70, 13);
            this.FantaLabel.TabIndex = 9;
            this.FantaLabel.Text = "RedBull Light";
            // 
            // ConfirmButton
            // 
            this.ConfirmButton.Location = new System.Drawing.Point(710, 375);
            this.ConfirmButton.Name = "ConfirmButton";
            this.ConfirmButton.Size = new System.Drawing.Size(75, 23);
            this.ConfirmButton.TabIndex = 10;
            this.ConfirmButton.Text = "CONFIRMAR";
            this.ConfirmButton.UseVisualStyleBackColor = true;
            this.ConfirmButton.Click += new System.EventHandler(this.ConfirmButton_Click);
            // 
            // RBWinterNumeric
            // 
            this.RBWinterNumeric.Location = new System.Drawing.Point(469, 84);
            this.RBWinterNumeric.Name = "RBWinterNumeric";
            this.RBWinterNumeric.Size = new System.Drawing.Size(97, 20);
            this.RBWinterNumeric.TabIndex = 8;
            // 
            // RBWinter
            // 
            this.RBWinter.AutoSize = true;
            this.RBWinter.Location = new System.Drawing.Point(477, 68);
            this.RBWinter.Name = "RBWinter";
            this.RBWinter.Size = new System.Drawing.Size(78, 13);
            this.RBWinter.TabIndex = 9;
            this.RBWinter.Text = "RedBull Winter";
            // 
            // calibrarButton
            // 
            this.calibrarButton.Location = new System.Drawing.Point(710, 271);
            this.calibrarButton.Name = "calibrarButton";
            this.calibrarButton.Size = new System.Drawing.Size(78, 46);
            this.calibrarButton.TabIndex = 0;
            this.calibrarButton.Text = "Calibrar";
            this.calibrarButton.UseVisualStyleBackColor = true;
            this.calibrarButton.Click += new System.EventHandler(this.calibrarButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(87, 123);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(527, 327);
            this.flowLayoutPanel1.TabIndex = 11;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.ConfirmButton);
            this.Controls.Add(this.RBWinter);
            this.Controls.Add(this.FantaLabel);
            this.Controls.Add(this.RBWinterNumeric);
            this.Controls.Add(this.RBLightNumeric);
            this.Controls.Add(this.CocaColaLabel);
            this.Controls.Add(this.CocaColaNumeric);
            this.Controls.Add(this.PepsiLabel);
            this.Controls.Add(this.RBDefNumeric);
            this.Controls.Add(this.IN_7);
            this.Controls.Add(this.IN_6);
            this.Controls.Add(this.IN_5);
            this.Controls.Add(this.IN_4);
            this.Controls.Add(this.IN_3);
            this.Controls.Add(this.IN_2);
            this.Controls.Add(this.IN_1);
            this.Controls.Add(this.IN_0);
            this.Controls.Add(this.calibrarButton);
            this.Controls.Add(this.Item5);
            this.Name = "Form1";
            this.Text = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.RBDefNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CocaColaNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RBLightNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RBWinterNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
