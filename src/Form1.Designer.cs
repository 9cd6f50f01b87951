using System.Collections.Specialized;
using System.Management;
using System.Windows.Forms;
using System.Drawing;

namespace SELVILOR
{
    partial class Form1
    {
        private void InitializeComponent()
        {
            this._panelContainer = new System.Windows.Forms.Panel();
            this._panelFooter = new System.Windows.Forms.Panel();
            this._btnClear = new System.Windows.Forms.Button();
            this._btnCollect = new System.Windows.Forms.Button();
            this._btnCopy = new System.Windows.Forms.Button();
            this._panelHeader = new System.Windows.Forms.Panel();
            this._tabResult = new System.Windows.Forms.TabControl();
            this._panelContainer.SuspendLayout();
            this._panelFooter.SuspendLayout();
            this.SuspendLayout();

            //_panelContainer
            this._panelContainer.BackColor = System.Drawing.Color.Aqua;
            this._panelContainer.Controls.Add(this._tabResult);
            this._panelContainer.Controls.Add(this._panelFooter);
            this._panelContainer.Controls.Add(this._panelHeader);
            this._panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelContainer.Location = new System.Drawing.Point(0, 0);
            this._panelContainer.Name = "_panelContainer";
            this._panelContainer.Size = new System.Drawing.Size(600, 459);
            this._panelContainer.TabIndex = 1;

            //_panelFooter
            this._panelFooter.BackColor = System.Drawing.Color.DarkBlue;
            this._panelFooter.Controls.Add(this._btnCollect);
            this._panelFooter.Controls.Add(this._btnClear);
            this._panelFooter.Controls.Add(this._btnCopy);
            this._panelFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._panelFooter.Location = new System.Drawing.Point(0, 423);
            this._panelFooter.Name = "_panelFooter";
            this._panelFooter.Size = new System.Drawing.Size(600, 36);
            this._panelFooter.TabIndex = 1;

            // _btnClear
            this._btnClear.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnClear.ForeColor = System.Drawing.Color.Black;
            this._btnClear.Location = new System.Drawing.Point(409, 8);
            this._btnClear.Name = "_btnClear";
            this._btnClear.Size = new System.Drawing.Size(75, 24);
            this._btnClear.TabIndex = 0;
            this._btnClear.Text = "Clear List";
            this._btnClear.UseVisualStyleBackColor = true;
            this._btnClear.Click += new System.EventHandler(this._btnClear_Click);

            //_btnCollect
            this._btnCollect.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnCollect.ForeColor = System.Drawing.Color.Black;
            this._btnCollect.Location = new System.Drawing.Point(12, 8);
            this._btnCollect.Name = "_btnCollect";
            this._btnCollect.Size = new System.Drawing.Size(146, 24);
            this._btnCollect.TabIndex = 0;
            this._btnCollect.Text = "Collect Hardware Data";
            this._btnCollect.UseVisualStyleBackColor = true;
            this._btnCollect.Click += new System.EventHandler(this._btnCollect_Click);

            //_btnCopy
            this._btnCopy.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._btnCopy.ForeColor = System.Drawing.Color.Black;
            this._btnCopy.Location = new System.Drawing.Point(514, 8);
            this._btnCopy.Name = "_btnCopy";
            this._btnCopy.Size = new System.Drawing.Size(75, 24);
            this._btnCopy.TabIndex = 0;
            this._btnCopy.Text = "Copy Data";
            this._btnCopy.UseVisualStyleBackColor = true;
            this._btnCopy.Click += new System.EventHandler(this._btnCopy_Click);

            //_panelHeader
            this._panelHeader.BackColor = System.Drawing.Color.RoyalBlue;
            this._panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelHeader.Location = new System.Drawing.Point(0, 0);
            this._panelHeader.Name = "_panelHeader";
            this._panelHeader.Size = new System.Drawing.Size(600, 36);
            this._panelHeader.TabIndex = 0;

            //_tabResult
            this._tabResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabResult.Location = new System.Drawing.Point(0, 36);
            this._tabResult.Name = "_tabResult";
            this._tabResult.SelectedIndex = 0;
            this._tabResult.Size = new System.Drawing.Size(600, 387);
            this._tabResult.TabIndex = 2;

            //Form1
            this.ClientSize = new System.Drawing.Size(600, 459);
            this.Controls.Add(this._panelContainer);
            this.Name = "Form1";
            this.Text = "Hardware Profiler v1.0";
            this._panelContainer.ResumeLayout(false);
            this._panelFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #region Private

        private NameValueCollection _nvcMaster;
        private Panel _panelHeader;
        private Panel _panelFooter;
        private Panel _panelContainer;
        private Button _btnClear;
        private Button _btnCollect;
        private Button _btnCopy;
        private TabControl _tabResult;

        private System.Collections.Specialized.NameValueCollection GetWin32ComputerSystem()
        {
            _nvcMaster = new NameValueCollection();

            SystemMainboard systemMainboard = new SystemMainboard();
            System.Collections.ArrayList er = systemMainboard.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemProcessor systemProcessor = new SystemProcessor();
            er = systemProcessor.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemMemory systemMemory = new SystemMemory();
            er = systemMemory.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemVideo systemVideo = new SystemVideo();
            er = systemVideo.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemSound systemSound = new SystemSound();
            er = systemSound.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemCooling systemCooling = new SystemCooling();
            er = systemCooling.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            NameValueCollection nvcStorageProtocol = new NameValueCollection();
            SystemControllers systemControllers = new SystemControllers();
            er = systemControllers.Get(_nvcMaster, nvcStorageProtocol);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemMisc systemMisc = new SystemMisc();
            er = systemMisc.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            SystemMonitor systemMonitor = new SystemMonitor();
            er = systemMonitor.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            NetworkAdapter networkAdapter = new NetworkAdapter();
            er = networkAdapter.Get(_nvcMaster);
            if (er.Count > 0) CommonProps.ErrorReport(_nvcMaster, er);

            return _nvcMaster;
        }

        #endregion
    }
}
