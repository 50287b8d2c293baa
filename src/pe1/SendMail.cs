/*
 * Send-as-e-mail dialog that collects the sender, the receivers, the copies and the subject, and
 * exposes them through public fields once it closes with OK. Several addresses in one field are
 * separated by ';' or ','.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pe1
{
	public class SendMail : System.Windows.Forms.Form
	{
		public RTB MyParent;
		public string from = "";
		public string to = "";
		public string cc = "";
		public string bcc = "";
		public string subject = "";
		private TextBox[] boxes = new TextBox[5];
		private Button Send;
		private Button Cancel;

		public SendMail(RTB parent)
		{
			MyParent = parent;
			InitializeComponent();
			StartPosition = FormStartPosition.Manual;
			// Placed like Find: centred horizontally on the parent, bottom edge at its middle.
			this.Left = MyParent.Left + MyParent.Width / 2 - this.Width / 2;
			this.Top = MyParent.Top + MyParent.Height / 2 - this.Height;
		}

		private void InitializeComponent()
		{
			string[] labels = { "ئەۋەتكۈچى:", "تاپشۇرۇۋالغۇچى:", "كۆچۈرمە (Cc):", "يوشۇرۇن كۆچۈرمە (Bcc):", "تېما:" };
			for (int i = 0; i < labels.Length; i++)
			{
				Label label = new Label();
				label.Location = new Point(4, 10 + i * 36);
				label.Size = new Size(180, 28);
				label.Text = labels[i];
				label.TextAlign = ContentAlignment.MiddleLeft;
				boxes[i] = new TextBox();
				boxes[i].Location = new Point(188, 8 + i * 36);
				boxes[i].Size = new Size(306, 28);
				// Addresses are Latin and read left to right; the subject is Uyghur.
				boxes[i].RightToLeft = i < 4 ? RightToLeft.No : RightToLeft.Yes;
				this.Controls.Add(label);
				this.Controls.Add(boxes[i]);
			}
			this.Send = new Button();
			this.Send.Location = new Point(8, 190);
			this.Send.Size = new Size(96, 32);
			this.Send.Text = "ئەۋەتىش";
			this.Send.Click += new EventHandler(this.Send_Click);
			this.Cancel = new Button();
			this.Cancel.Location = new Point(122, 190);
			this.Cancel.Size = new Size(96, 32);
			this.Cancel.Text = "چېكىنىش";
			this.Cancel.DialogResult = DialogResult.Cancel;
			this.Controls.Add(this.Send);
			this.Controls.Add(this.Cancel);
			this.AcceptButton = this.Send;
			this.CancelButton = this.Cancel;
			this.ClientSize = new Size(504, 232);
			this.Font = new Font("UKIJ Tuz Tom", 12F);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendMail";
			this.RightToLeft = RightToLeft.Yes;
			this.RightToLeftLayout = true;
			this.Text = "ئېلخەت ئەۋەتىش";
		}

		private void Send_Click(object sender, System.EventArgs e)
		{
			from = boxes[0].Text;
			to = boxes[1].Text;
			cc = boxes[2].Text;
			bcc = boxes[3].Text;
			subject = boxes[4].Text;
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
