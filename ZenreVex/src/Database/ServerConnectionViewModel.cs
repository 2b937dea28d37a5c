/*
 * Holds a server connection's host, port, user and password for binding and tests them through
 * ConnectCommand. The command runs TryConnect on a worker task, which copies the fields into a
 * model with GetModel, then opens and disposes a connection. Success sets IsConnected and raises
 * Connected. An exception instead clears IsConnected and shows its message in ErrorMsg.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;

namespace ZenreVex.Database
{
	public class ServerConnectionViewModel : ViewModelBase<ServerConnection>
	{
		#region Fields

		/// <summary>
		/// Starting as an empty delegate lets the event be invoked without a null check when nobody
		/// subscribed.
		/// </summary>
		private Action ConnectedEvent = delegate { };

		private bool isConnected;

		private string errorMsg;

		private string host;

		private int port;

		private string userName;

		private string password;

		private bool isConnecting;

		#endregion

		#region Properties

		public bool IsConnected
		{
			get => this.isConnected;
			set
			{
				this.isConnected = value;
				this.RaisePropertyChanged(nameof(this.IsConnected));
			}
		}

		public string ErrorMsg
		{
			get => this.errorMsg;
			set
			{
				this.errorMsg = value;
				this.RaisePropertyChanged(nameof(this.ErrorMsg));
			}
		}

		public string Host
		{
			get => this.host;
			set
			{
				this.host = value;
				this.RaisePropertyChanged(nameof(this.Host));
			}
		}

		public int Port
		{
			get => this.port;
			set
			{
				this.port = value;
				this.RaisePropertyChanged(nameof(this.Port));
			}
		}

		public string Username
		{
			get => this.userName;
			set
			{
				this.userName = value;
				this.RaisePropertyChanged(nameof(this.Username));
			}
		}

		public string Password
		{
			get => this.password;
			set
			{
				this.password = value;
				this.RaisePropertyChanged(nameof(this.Password));
			}
		}

		public bool IsConnecting
		{
			get => this.isConnecting;
			set
			{
				this.isConnecting = value;
				this.RaisePropertyChanged(nameof(this.IsConnecting));
			}
		}

		/// <summary>
		/// Each read builds a new RelayCommand.
		/// </summary>
		public ICommand ConnectCommand => new RelayCommand(this.ConnectButtonDoWork, this.ConnectButtonAllowDo);

		#endregion

		public event Action Connected
		{
			add => this.ConnectedEvent += value;
			remove => this.ConnectedEvent -= value;
		}

		public ServerConnectionViewModel(ServerConnection model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		public override void SetModel(ServerConnection model)
		{
			this.Host = model.Host;
			this.Port = model.Port;
			this.Username = model.User;
			this.Password = model.Password;
		}

		public override ServerConnection GetModel(ServerConnection model)
		{
			model.Host = this.Host;
			model.Port = this.Port;
			model.User = this.Username;
			model.Password = this.Password;
			return model;
		}

		private async void ConnectButtonDoWork()
		{
			try
			{
				this.IsConnecting = true;
				// TryConnect either returns true or throws, so a failed connection always ends in
				// the catch block, never as a false result here.
				this.IsConnected = await Task.Factory.StartNew(this.TryConnect);
				this.IsConnecting = false;
				this.ErrorMsg = null;

				if (this.IsConnected)
				{
					// Raised only after IsConnecting is reset and ErrorMsg cleared, so handlers
					// see the final state.
					this.ConnectedEvent();
				}
			}
			catch (Exception ex)
			{
				this.IsConnected = false;
				this.IsConnecting = false;
				this.ErrorMsg = ex.Message;
			}
		}

		public bool TryConnect()
		{
			// The connection is opened only as a test and disposed at once.
			using (this.GetModel().Open()) { }

			return true;
		}

		#region Methods

		private bool ConnectButtonAllowDo()
		{
			// Port 0 counts as unset, so the command stays disabled until a non-zero port and
			// non-blank host, user and password are given.
			return !string.IsNullOrWhiteSpace(this.Host) && !string.IsNullOrWhiteSpace(this.Username) 
				&& !string.IsNullOrWhiteSpace(this.Password) && this.Port != 0;
		}

		#endregion
	}
}
