namespace WindowsFormsApplication2
{
  partial class TurnsEditor
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
      this.openStartpos = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.saveButton = new System.Windows.Forms.Button();
      this.linkLabel1 = new System.Windows.Forms.LinkLabel();
      this.openSavegame = new System.Windows.Forms.Button();
      this.label2 = new System.Windows.Forms.Label();
      this.turns = new System.Windows.Forms.TextBox();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.message = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // openStartpos
      // 
      this.openStartpos.Location = new System.Drawing.Point(12, 39);
      this.openStartpos.Name = "openStartpos";
      this.openStartpos.Size = new System.Drawing.Size(100, 23);
      this.openStartpos.TabIndex = 0;
      this.openStartpos.Text = "Open startpos.esf";
      this.openStartpos.UseVisualStyleBackColor = true;
      this.openStartpos.Click += new System.EventHandler(this.openStartpos_Click);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(45, 100);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(75, 13);
      this.label1.TabIndex = 2;
      this.label1.Text = "Turns per year";
      // 
      // saveButton
      // 
      this.saveButton.Enabled = false;
      this.saveButton.Location = new System.Drawing.Point(126, 148);
      this.saveButton.Name = "saveButton";
      this.saveButton.Size = new System.Drawing.Size(100, 23);
      this.saveButton.TabIndex = 3;
      this.saveButton.Text = "Save";
      this.saveButton.UseVisualStyleBackColor = true;
      this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
      // 
      // linkLabel1
      // 
      this.linkLabel1.AutoSize = true;
      this.linkLabel1.Location = new System.Drawing.Point(110, 242);
      this.linkLabel1.Name = "linkLabel1";
      this.linkLabel1.Size = new System.Drawing.Size(70, 13);
      this.linkLabel1.TabIndex = 4;
      this.linkLabel1.TabStop = true;
      this.linkLabel1.Text = "mod author";
      this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
      // 
      // openSavegame
      // 
      this.openSavegame.Location = new System.Drawing.Point(172, 39);
      this.openSavegame.Name = "openSavegame";
      this.openSavegame.Size = new System.Drawing.Size(100, 23);
      this.openSavegame.TabIndex = 5;
      this.openSavegame.Text = "Open savegame";
      this.openSavegame.UseVisualStyleBackColor = true;
      this.openSavegame.Click += new System.EventHandler(this.openSavegame_Click);
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(118, 44);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(47, 13);
      this.label2.TabIndex = 6;
      this.label2.Text = "<- OR ->";
      // 
      // turns
      // 
      this.turns.Enabled = false;
      this.turns.Location = new System.Drawing.Point(126, 97);
      this.turns.Name = "turns";
      this.turns.Size = new System.Drawing.Size(100, 20);
      this.turns.TabIndex = 7;
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "openFileDialog1";
      // 
      // message
      // 
      this.message.Location = new System.Drawing.Point(123, 198);
      this.message.Name = "message";
      this.message.Size = new System.Drawing.Size(149, 23);
      this.message.TabIndex = 8;
      // 
      // TurnsEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(284, 264);
      this.Controls.Add(this.message);
      this.Controls.Add(this.turns);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.openSavegame);
      this.Controls.Add(this.linkLabel1);
      this.Controls.Add(this.saveButton);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.openStartpos);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "TurnsEditor";
      this.ShowIcon = false;
      this.Text = "Empire: Total War - Turns editor";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button openStartpos;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button saveButton;
    private System.Windows.Forms.LinkLabel linkLabel1;
    private System.Windows.Forms.Button openSavegame;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox turns;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.Label message;
  }
}
