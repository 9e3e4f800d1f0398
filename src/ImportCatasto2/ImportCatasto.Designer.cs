namespace ImportCatasto2
{
    partial class ImportCatasto
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblDatabase = new System.Windows.Forms.Label();
            this.txtDatabase = new System.Windows.Forms.TextBox();
            this.btnDatabase = new System.Windows.Forms.Button();
            this.lblTerreni = new System.Windows.Forms.Label();
            this.txtTerreni = new System.Windows.Forms.TextBox();
            this.btnTerreni = new System.Windows.Forms.Button();
            this.lblFabbricati = new System.Windows.Forms.Label();
            this.txtFabbricati = new System.Windows.Forms.TextBox();
            this.btnFabbricati = new System.Windows.Forms.Button();
            this.chkTrentino = new System.Windows.Forms.CheckBox();
            this.lblCifreFoglio = new System.Windows.Forms.Label();
            this.numCifreFoglio = new System.Windows.Forms.NumericUpDown();
            this.lblNomeApplicazione = new System.Windows.Forms.Label();
            this.txtNomeApplicazione = new System.Windows.Forms.TextBox();
            this.lblCodiceClasse = new System.Windows.Forms.Label();
            this.txtCodiceClasse = new System.Windows.Forms.TextBox();
            this.lblNomeTabella = new System.Windows.Forms.Label();
            this.txtNomeTabella = new System.Windows.Forms.TextBox();
            this.lblMessaggio = new System.Windows.Forms.Label();
            this.btnImporta = new System.Windows.Forms.Button();
            this.btnAnnulla = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numCifreFoglio)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(12, 15);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Text = "Database (.mdb)";
            // 
            // txtDatabase
            // 
            this.txtDatabase.Location = new System.Drawing.Point(170, 12);
            this.txtDatabase.Name = "txtDatabase";
            this.txtDatabase.Size = new System.Drawing.Size(280, 20);
            // 
            // btnDatabase
            // 
            this.btnDatabase.Location = new System.Drawing.Point(456, 11);
            this.btnDatabase.Name = "btnDatabase";
            this.btnDatabase.Size = new System.Drawing.Size(30, 23);
            this.btnDatabase.Text = "...";
            this.btnDatabase.Click += new System.EventHandler(this.btnDatabase_Click);
            // 
            // lblTerreni
            // 
            this.lblTerreni.AutoSize = true;
            this.lblTerreni.Location = new System.Drawing.Point(12, 44);
            this.lblTerreni.Name = "lblTerreni";
            this.lblTerreni.Text = "File terreni (.ter, .par)";
            // 
            // txtTerreni
            // 
            this.txtTerreni.Location = new System.Drawing.Point(170, 41);
            this.txtTerreni.Name = "txtTerreni";
            this.txtTerreni.Size = new System.Drawing.Size(280, 20);
            // 
            // btnTerreni
            // 
            this.btnTerreni.Location = new System.Drawing.Point(456, 40);
            this.btnTerreni.Name = "btnTerreni";
            this.btnTerreni.Size = new System.Drawing.Size(30, 23);
            this.btnTerreni.Text = "...";
            this.btnTerreni.Click += new System.EventHandler(this.btnTerreni_Click);
            // 
            // lblFabbricati
            // 
            this.lblFabbricati.AutoSize = true;
            this.lblFabbricati.Location = new System.Drawing.Point(12, 73);
            this.lblFabbricati.Name = "lblFabbricati";
            this.lblFabbricati.Text = "File fabbricati (.fab)";
            // 
            // txtFabbricati
            // 
            this.txtFabbricati.Location = new System.Drawing.Point(170, 70);
            this.txtFabbricati.Name = "txtFabbricati";
            this.txtFabbricati.Size = new System.Drawing.Size(280, 20);
            // 
            // btnFabbricati
            // 
            this.btnFabbricati.Location = new System.Drawing.Point(456, 69);
            this.btnFabbricati.Name = "btnFabbricati";
            this.btnFabbricati.Size = new System.Drawing.Size(30, 23);
            this.btnFabbricati.Text = "...";
            this.btnFabbricati.Click += new System.EventHandler(this.btnFabbricati_Click);
            // 
            // chkTrentino
            // 
            this.chkTrentino.AutoSize = true;
            this.chkTrentino.Location = new System.Drawing.Point(170, 99);
            this.chkTrentino.Name = "chkTrentino";
            this.chkTrentino.Text = "Trentino (file .par)";
            // 
            // lblCifreFoglio
            // 
            this.lblCifreFoglio.AutoSize = true;
            this.lblCifreFoglio.Location = new System.Drawing.Point(12, 128);
            this.lblCifreFoglio.Name = "lblCifreFoglio";
            this.lblCifreFoglio.Text = "Cifre del foglio";
            // 
            // numCifreFoglio
            // 
            this.numCifreFoglio.Location = new System.Drawing.Point(170, 125);
            this.numCifreFoglio.Name = "numCifreFoglio";
            this.numCifreFoglio.Size = new System.Drawing.Size(60, 20);
            this.numCifreFoglio.Value = new decimal(4);
            // 
            // lblNomeApplicazione
            // 
            this.lblNomeApplicazione.AutoSize = true;
            this.lblNomeApplicazione.Location = new System.Drawing.Point(12, 157);
            this.lblNomeApplicazione.Name = "lblNomeApplicazione";
            this.lblNomeApplicazione.Text = "Nome applicazione";
            // 
            // txtNomeApplicazione
            // 
            this.txtNomeApplicazione.Location = new System.Drawing.Point(170, 154);
            this.txtNomeApplicazione.Name = "txtNomeApplicazione";
            this.txtNomeApplicazione.Size = new System.Drawing.Size(280, 20);
            // 
            // lblCodiceClasse
            // 
            this.lblCodiceClasse.AutoSize = true;
            this.lblCodiceClasse.Location = new System.Drawing.Point(12, 186);
            this.lblCodiceClasse.Name = "lblCodiceClasse";
            this.lblCodiceClasse.Text = "Codice classe";
            // 
            // txtCodiceClasse
            // 
            this.txtCodiceClasse.Location = new System.Drawing.Point(170, 183);
            this.txtCodiceClasse.Name = "txtCodiceClasse";
            this.txtCodiceClasse.Size = new System.Drawing.Size(280, 20);
            // 
            // lblNomeTabella
            // 
            this.lblNomeTabella.AutoSize = true;
            this.lblNomeTabella.Location = new System.Drawing.Point(12, 215);
            this.lblNomeTabella.Name = "lblNomeTabella";
            this.lblNomeTabella.Text = "Nome tabella";
            // 
            // txtNomeTabella
            // 
            this.txtNomeTabella.Location = new System.Drawing.Point(170, 212);
            this.txtNomeTabella.Name = "txtNomeTabella";
            this.txtNomeTabella.Size = new System.Drawing.Size(280, 20);
            // 
            // lblMessaggio
            // 
            this.lblMessaggio.Location = new System.Drawing.Point(12, 241);
            this.lblMessaggio.Name = "lblMessaggio";
            this.lblMessaggio.Size = new System.Drawing.Size(474, 26);
            // 
            // btnImporta
            // 
            this.btnImporta.Location = new System.Drawing.Point(330, 270);
            this.btnImporta.Name = "btnImporta";
            this.btnImporta.Size = new System.Drawing.Size(75, 23);
            this.btnImporta.Text = "Importa";
            this.btnImporta.Click += new System.EventHandler(this.btnImporta_Click);
            // 
            // btnAnnulla
            // 
            this.btnAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnnulla.Location = new System.Drawing.Point(411, 270);
            this.btnAnnulla.Name = "btnAnnulla";
            this.btnAnnulla.Size = new System.Drawing.Size(75, 23);
            this.btnAnnulla.Text = "Annulla";
            // 
            // ImportCatasto
            // 
            this.CancelButton = this.btnAnnulla;
            this.ClientSize = new System.Drawing.Size(498, 305);
            this.Controls.Add(this.lblDatabase);
            this.Controls.Add(this.txtDatabase);
            this.Controls.Add(this.btnDatabase);
            this.Controls.Add(this.lblTerreni);
            this.Controls.Add(this.txtTerreni);
            this.Controls.Add(this.btnTerreni);
            this.Controls.Add(this.lblFabbricati);
            this.Controls.Add(this.txtFabbricati);
            this.Controls.Add(this.btnFabbricati);
            this.Controls.Add(this.chkTrentino);
            this.Controls.Add(this.lblCifreFoglio);
            this.Controls.Add(this.numCifreFoglio);
            this.Controls.Add(this.lblNomeApplicazione);
            this.Controls.Add(this.txtNomeApplicazione);
            this.Controls.Add(this.lblCodiceClasse);
            this.Controls.Add(this.txtCodiceClasse);
            this.Controls.Add(this.lblNomeTabella);
            this.Controls.Add(this.txtNomeTabella);
            this.Controls.Add(this.lblMessaggio);
            this.Controls.Add(this.btnImporta);
            this.Controls.Add(this.btnAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportCatasto";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Importazione dati catastali";
            ((System.ComponentModel.ISupportInitialize)(this.numCifreFoglio)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.TextBox txtDatabase;
        private System.Windows.Forms.Button btnDatabase;
        private System.Windows.Forms.Label lblTerreni;
        private System.Windows.Forms.TextBox txtTerreni;
        private System.Windows.Forms.Button btnTerreni;
        private System.Windows.Forms.Label lblFabbricati;
        private System.Windows.Forms.TextBox txtFabbricati;
        private System.Windows.Forms.Button btnFabbricati;
        private System.Windows.Forms.CheckBox chkTrentino;
        private System.Windows.Forms.Label lblCifreFoglio;
        private System.Windows.Forms.NumericUpDown numCifreFoglio;
        private System.Windows.Forms.Label lblNomeApplicazione;
        private System.Windows.Forms.TextBox txtNomeApplicazione;
        private System.Windows.Forms.Label lblCodiceClasse;
        private System.Windows.Forms.TextBox txtCodiceClasse;
        private System.Windows.Forms.Label lblNomeTabella;
        private System.Windows.Forms.TextBox txtNomeTabella;
        private System.Windows.Forms.Label lblMessaggio;
        private System.Windows.Forms.Button btnImporta;
        private System.Windows.Forms.Button btnAnnulla;
    }
}
