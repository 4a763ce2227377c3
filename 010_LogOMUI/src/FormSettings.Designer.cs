using System.Drawing;
using System.Windows.Forms;
using GalvoTra.BE;

namespace LogOMUI
{
    /// <summary>
    /// The settings window's controls: the WCF/TCP service page (service name, port, TCP flag,
    /// status, start/stop) of the running profile.
    /// </summary>
    public sealed partial class FormSettings
    {
        private UserConfiguration aua;
        private Label bag;
        private Button bah;
        private Button bai;
        private NumericUpDown baj;
        private TextBox bak;
        private CheckBox ban;
        private Label baq;
        private Button checkButton;
        private Button refreshButton;

        public FormSettings()
        {
            aua = GalvoTra.Storage.Storage.TheUserConfiguration;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            bag = new Label { Location = new Point(12, 12), AutoSize = true };
            bak = new TextBox { Location = new Point(120, 40), Width = 160 };
            baj = new NumericUpDown { Location = new Point(120, 68), Width = 80, Maximum = 65535 };
            ban = new CheckBox { Location = new Point(120, 96), AutoSize = true, Text = "TCP" };
            baq = new Label { Location = new Point(12, 128), Size = new Size(100, 23), TextAlign = ContentAlignment.MiddleCenter };
            bai = new Button { Location = new Point(120, 128), Text = "Start" };
            bah = new Button { Location = new Point(200, 128), Text = "Stop" };
            checkButton = new Button { Location = new Point(120, 160), Text = "Status" };
            refreshButton = new Button { Location = new Point(200, 160), Text = "Refresh" };
            Controls.Add(bag);
            Controls.Add(new Label { Location = new Point(12, 43), AutoSize = true, Text = "Service name" });
            Controls.Add(bak);
            Controls.Add(new Label { Location = new Point(12, 71), AutoSize = true, Text = "Port" });
            Controls.Add(baj);
            Controls.Add(ban);
            Controls.Add(baq);
            Controls.Add(bai);
            Controls.Add(bah);
            Controls.Add(checkButton);
            Controls.Add(refreshButton);
            bai.Click += StartServices;
            bah.Click += StopServices;
            checkButton.Click += CheckStatus;
            refreshButton.Click += RefreshUrl;
            Load += CheckStatus;
            ClientSize = new Size(300, 200);
            Text = "Settings";
        }
    }
}
